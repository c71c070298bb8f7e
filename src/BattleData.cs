using UnityEngine;

/// <summary>
/// バトルの際に使用するデータクラス
/// </summary>
public class BattleData {
	/// <summary>
	/// どの試合に使用したかを確認する。
	/// </summary>
	public int nowAreaID;

	/// <summary>
	/// トレーニングする時のデータ
	/// </summary>
	public TrainingData trainingData;

	/// <summary>
	/// イベント通常トレーニングのイベントID
	/// </summary>
	public int nowEventID;

	/// <summary>
	/// 友達戦のイベントID
	/// </summary>
	public int friendBattleID;

	/// <summary>
	/// 全国大会のイベントID
	/// </summary>
	public int conventionBattleID;

	/// <summary>
	/// 応援してくれる相手のデータクラス
	/// </summary>
	public CheerPlayerData cheerPlayerData = new CheerPlayerData();

	/// <summary>
	/// 通常TLかスペシャルTLかを判定する。
	/// </summary>
	public bool isNormal = true;
		
	/// <summary>
	/// BGMのID
	/// </summary>
	public SurfDef.BGM bgmID = SurfDef.BGM.BGM_BATTLE;

	/// <summary>
	/// 友達戦用のデータクラス
	/// </summary>
	public struct BattleFriendData {
		/// <summary>
		/// 対戦相手のデータ
		/// </summary>
		public FriendDef.FriendData friendData;

		/// <summary>
		/// 対戦相手の名前
		/// </summary>
		public string playerName;

		/// <summary>
		/// リーダーの子のデータクラス
		/// </summary>
		public CharaData leaderChara;

		/// <summary>
		/// リーダーの子のつけている記憶のデータ
		/// </summary>
		public MemoryData mainMemoryData;

		/// <summary>
		/// ガシャポイント
		/// </summary>
		public int gashaPoint;

		/// <summary>
		/// フレンドかどうかを判定する。
		/// </summary>
		public bool isFriend;
	}

	/// <summary>
	/// 応援する人のデータクラス
	/// </summary>
	public struct CheerPlayerData {

		/// <summary>
		/// プレイヤーid
		/// </summary>
		public int id;

		/// <summary>
		/// 名前
		/// </summary>
		public string name;

		/// <summary>
		/// ランク
		/// </summary>
		public int rank;

		/// <summary>
		/// ログイン日
		/// </summary>
		public System.DateTime login;

		/// <summary>
		/// 応援力
		/// </summary>
		public int cheerPower;

		/// <summary>
		/// フレンド登録できるかどうか
		/// </summary>
		public bool friendEnable;

		/// <summary>
		/// リーダーの子のデータクラス。
		/// </summary>
		public CharaData charaData;

		/// <summary>
		/// ガシャポイント
		/// </summary>
		public int gashaPoint;
	}

}

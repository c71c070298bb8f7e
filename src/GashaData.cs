using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガシャ情報
/// </summary>
[Serializable]
public class GashaData {

	/// <summary>
	/// タブ情報
	/// </summary>
	public class TabType {
		/// <summary>
		/// タブ名
		/// </summary>
		public string tabName;
	}
	
	/// <summary>
	/// ガシャTabType
	/// </summary>
	public static Dictionary<int, TabType> tabTypes = new Dictionary<int, TabType>();
	
	/// <summary>
	/// ガシャIdの新規フラグ
	/// </summary>
	public static List<int> newGashaIds = new List<int>();
	
	/// <summary>
	/// 抽選情報
	/// </summary>
	public class Lot {
		/// <summary>
		/// おまけ報酬獲得時表示するポップアップのタイトル
		/// </summary>
		public const string REWARD_POPUP_TITLE = "おまけ報酬獲得";

		/// <summary>
		/// おまけ報酬獲得時表示するポップアップのテキスト
		/// </summary>
		public const string REWARD_POPUP_TEXT  = "プレゼントBOXに送られました";

		/// <summary>
		/// スクラッチ結果画面で報酬獲得時に表示するポップアップの、表示位置
		/// </summary>
		public static Vector3 REWARD_POPUP_POS = new Vector3( 0.0f, 200.0f, 0);

		/// <summary>
		/// Lot名称
		/// </summary>
		public string lotName;

		/// <summary>
		/// ガシャグループマスターID
		/// </summary>
		public int gashaId;
		
		/// <summary>
		/// LotId
		/// </summary>
		public int gashaLotId;

		/// <summary>
		/// ガシャボタン画像ID
		/// </summary>
		public int appealImgId;
		
		/// <summary>
		/// 確約レア度
		/// </summary>
		public int oncePromiseRarity;

		/// <summary>
		/// 10連ガシャ時のみ「確定１枚ガシャ」を行う処理を適用するかどうか
		/// </summary>
		public bool oncePromiseRollPickupFlag;

		/// <summary>
		/// 値段
		/// </summary>
		public int price;

		/// <summary>
		/// セール種別
		/// </summary>
		public SALE_TYPE saleType;

		/// <summary>
		/// セール値段
		/// </summary>
		public int salePrice;

		/// <summary>
		/// 引いた回数
		/// </summary>
		public int pullCount;

		/// <summary>
		/// セールが終了したかどうか
		/// </summary>
		public bool saleEndFlag;

		/// <summary>
		/// セール終了日
		/// </summary>
		public DateTime saleEndDate;

		/// <summary>
		/// 報酬の種別
		/// </summary>
		public GashaData.Lot.RewardType rewardType;
		
		/// <summary>
		/// 出力アイテムID
		/// </summary>
		public int rewardItemId;
		
		/// <summary>
		/// itemの名前
		/// </summary>
		public string rewardItemName;

		/// <summary>
		/// 記憶の名前
		/// </summary>
		public string rewardMemoryName;

		/// <summary>
		/// 記憶のレア度
		/// </summary>
		public int rewardMemoryRarity;

		/// <summary>
		/// 記憶の方向
		/// </summary>
		public MemoryDef.MemoryDirection rewardMemoryDirection;
		
		/// <summary>
		/// 出力アイテム個数
		/// </summary>
		public int rewardNum;
		
		/// <summary>
		/// <para> アクションアイテムID</para>
		/// <para> テキストでは「おまけ報酬獲得」</para>
		/// <para> メッセージは「プレゼントＢＯＸに送られました」 </para>
		/// </summary>
		public int itemID;
		
		/// <summary>
		/// 当たり時に表示されるイメージのサイズ
		/// </summary>
		public float donpishaSize;

		/// <summary>
		/// 外れ時に表示されるイメージのサイズ
		/// </summary>
		public float niceSize;

		/// <summary>
		/// タブ情報
		/// </summary>
		public int tabType;
		
		/// <summary>
		/// Rarity数リスト
		/// </summary>
		public Dictionary<int, int> rarityRates = new Dictionary<int, int>();
		
		/// <summary>
		/// Rarity下限
		/// </summary>
		public int lowRarity = Int32.MaxValue;
		
		/// <summary>
		/// スクラッチ報酬順リスト
		/// </summary>
		public Dictionary<int, ScratchReward> scratchRewardList = new Dictionary<int, ScratchReward>();
		
		/// <summary>
		/// スクラッチ表示場所
		/// </summary>
		public Dictionary<int, bool> scratchPosList = new Dictionary<int, bool>();

		/// <summary>
		/// lowRarity starts at Int32.MaxValue so that the first rarity compared always becomes the
		/// lower bound.
		/// </summary>
		public Lot() {
		}

		/// <summary>
		/// 現在の値段を返す
		/// </summary>
		/// <returns>int:値段 </returns>
		public int GetNowPrice() {
			// FIRST_ONLY and DAILY charge the sale price until saleEndFlag is set. FOREVER always
			// charges the sale price.
			switch ( this.saleType) {
				case GashaData.Lot.SALE_TYPE.NONE:
					return this.price;
				case GashaData.Lot.SALE_TYPE.FIRST_ONLY:
					if ( this.saleEndFlag == true ) {
						return this.price;
					} else {
						return this.salePrice;
					}
				case GashaData.Lot.SALE_TYPE.FOREVER:
					return this.salePrice;
				case GashaData.Lot.SALE_TYPE.DAILY:
					if ( this.saleEndFlag == true ) {
						return this.price;
					} else {
						return this.salePrice;
					}
			}
			// STEPUP and any unknown type fall back to the regular price.
			return this.price;
		}

		/// <summary>
		/// 種別
		/// </summary>
		public enum SALE_TYPE {
			/// <summary>
			/// The numbers are explicit so server values map directly onto this enum.
			/// </summary>
			NONE		= 0,
			FIRST_ONLY	= 1,
			FOREVER		= 2,
			STEPUP		= 3,
			DAILY		= 4,
		}

		/// <summary>
		/// ガシャ報酬クラス。
		/// </summary>
		public class ScratchReward {

			/// <summary>
			/// 獲得したかどうか。
			/// </summary>
			public bool getFlag;

			/// <summary>
			/// 報酬ID。
			/// </summary>
			public int rewardId;

			/// <summary>
			/// 報酬種別。
			/// </summary>
			public GashaData.Lot.RewardType rewardType;
			
			/// <summary>
			/// 獲得したアイテムID
			/// </summary>
			public int rewardItemId;
			
			/// <summary>
			/// 獲得したアイテム数
			/// </summary>
			public int rewardNum;
			
			/// <summary>
			/// 獲得したアイテムのレア度
			/// </summary>
			public int rewardRarity;
		}

		/// <summary>
		/// 報酬のアイテム種別
		/// </summary>
		public enum RewardType
		{
			/// <summary>
			/// アイテム
			/// </summary>
			ITEM = 1,
			/// <summary>
			/// 記憶
			/// </summary>
			MEMORY = 2,
		}
	}

	/// <summary>
	/// ガシャグループマスターID
	/// </summary>
	public int gashaId;

	/// <summary>
	/// イベントID
	/// </summary>
	public int eventId;

	/// <summary>
	/// タイトル画像ID
	/// </summary>
	public int titleImgId;
	
	/// <summary>
	/// ガシャのタイトル
	/// </summary>
	public string gashaName;

	/// <summary>
	/// ガシャの説明文
	/// </summary>
	public string gashaContent;

	/// <summary>
	/// バッジ画像ID
	/// </summary>
	public int badgeImgId;

	/// <summary>
	/// ガシャボタン画像ID
	/// </summary>
	public int appealImgId;

	/// <summary>
	/// 背景画像ID
	/// </summary>
	public int backImgId;

	/// <summary>
	/// 初回ガシャ用画像ID
	/// </summary>
	public int firstRollImgId;
	
	/// <summary>
	/// ステップループフラグ 
	/// true or false で判定
	/// </summary>
	public bool stepLoopFlag;

	/// <summary>
	/// レイアウトタイプ
	/// switch文でレイアウトに使用する画像アセット名を出力
	/// </summary>
	public int layoutType;
	
	/// <summary>
	/// ポップアップ文言
	/// </summary>
	public string popupText;

	/// <summary>
	/// ポップアップボタンの名称
	/// </summary>
	public string popupBtnText;

	/// <summary>
	/// ポップアップ画像ID
	/// </summary>
	public int popupImgId;

	/// <summary>
	/// ポップアップ画像のキャプション
	/// </summary>
	public string popupImgCaption;

	/// <summary>
	/// ポップアップ画像のテキストキャプション
	/// </summary>
	public string popupTextCapiton;

	/// <summary>
	/// 単発ガシャにのみ、天井誘導用文章を表示する。
	/// </summary>
	public string memoryRateAttentionText;

	/// <summary>
	/// ガシャポイントのアイテムID
	/// </summary>
	public int itemID;
	
	/// <summary>
	/// ガシャグループ実行開始日時
	/// </summary>
	public DateTime startDate;

	/// <summary>
	/// ガシャグループ実行終了日時
	/// </summary>
	public DateTime endDate;

	/// <summary>
	/// 一回限りのガシャかどうか
	/// </summary>
	public bool onceFlag;
	
	/// <summary>
	/// EventTraining
	/// </summary>
	public EventTrainingData eventTrainingGashaData;

	/// <summary>
	/// 最大積算ガシャポイント値
	/// </summary>
	public int maxPileupPoint;
	
	/// <summary>
	/// タブ情報
	/// </summary>
	public int tabType;

	/// <summary>
	/// 抽選１のリスト。
	/// </summary>
	public List<GashaDef.GashaOutMemoryData> memoyList = new List<GashaDef.GashaOutMemoryData>();
	
	/// <summary>
	/// ピックアップ記憶リスト
	/// 注意。抽選１の記憶リストにない場合、ピックアップとして登録してはならない。
	/// </summary>
	public List<GashaDef.GashaOutMemoryData> pickUpMemoryList = new List<GashaDef.GashaOutMemoryData>();
	
	/// <summary>
	/// ロール演出ピックアップ記憶リスト
	/// </summary>
	public List<GashaDef.GashaOutMemoryData> rollPickUpMemoryList = new List<GashaDef.GashaOutMemoryData>();

	/// <summary>
	/// 抽選リストのリスト。キーはガシャレーンID
	/// </summary>
	public Dictionary<int,List<Lot>> lotList = new Dictionary<int, List<Lot>>();
	
	/// <summary>
	/// ガシャグループ実行回数
	/// </summary>
	public Dictionary<int,int> lotNum = new Dictionary<int, int>();

	/// <summary>
	/// 積算ポイントの名称
	/// </summary>
	public string pileupPointName = "強化訓練ガシャポイント";

	/// <summary>
	/// 積算ガシャデータ。
	/// キーはid。
	/// </summary>
	public Dictionary<long,List<GashaDef.PileupGaugeData>> pileupDataList = new Dictionary<long, List<GashaDef.PileupGaugeData>>();

	/// <summary>
	/// スクラッチ待ちのLotIDリスト
	/// </summary>
	public List<int> scratchWaitLotIdList = new List<int>();

	/// <summary>
	/// 今回のガシャ結果から、１つ抽選情報を返す
	/// </summary>
	/// <param name="LotId">Lot id</param>
	/// <returns>抽選情報</returns>
	public GashaData.Lot GetNowLot(int LotId) {
		// Throws KeyNotFoundException if LotId is missing from lotList or lotNum.
		List<GashaData.Lot> lotList = this.lotList[LotId];
		// A looping step gacha wraps around. For example, 3 lots with a count of 4 give index 1.
		int lotNum = this.stepLoopFlag ? this.lotNum[LotId] % lotList.Count : this.lotNum[LotId];

		// A non-looping gacha that has run past its last step keeps returning the final lot.
		return ( lotList.Count > lotNum ) ? this.lotList[LotId][lotNum] : this.lotList[LotId][lotList.Count - 1];
	}

}


/// <summary>
/// ガシャ演出のデータを管理するクラス
/// </summary>
public class GashaEffectData  {

	/// <summary>
	/// 翼エフェクト/ ８Ｒ以下 Ｓ確
	/// </summary>
	public bool wingEffect1;

	/// <summary>
	/// 報酬演出狙える人 ８Ｒ以下　Ｓ確以外
	/// </summary>
	public bool wingEffect2;
}

/*
 * Holds a player's profile, currencies, AP, league and guild state, and item counts. The stone
 * helpers combine or overwrite the paid and free stone fields. The item helpers work on the item
 * count dictionary of AppMgr.userData rather than on the instance they are called on, so setting,
 * using and looking up items share one store. Counts are stored as given: AddItem replaces a
 * count, and UseItem subtracts only when enough is held.
 */
using System;
using System.Collections.Generic;

public class UserData
{
	/// <summary>ユーザーID.</summary>
	public int userID;

	/// <summary>現在のレベル経験値.</summary>
	public int lvExpNow;

	/// <summary>今までのステータス値.</summary>
	public int totalExp;

	/// <summary>現在のランクの最低経験値.</summary>
	public int lvExpMin;

	/// <summary>ユーザー名.</summary>
	public string userName = "たかし";

	/// <summary>チーム名.</summary>
	public string teamName = "チーム1";

	/// <summary>総合ステータス値.</summary>
	public int totalPower = 13300;

	/// <summary>ユーザーのランク.</summary>
	public int rank = 10;

	/// <summary>次のランクアップ必要経験値.</summary>
	public int lvExpMax = 100;

	/// <summary>ユーザーの現在AP.</summary>
	public int apNow = 100;

	/// <summary>ユーザーの最大AP.</summary>
	public int apMax = 100;

	/// <summary>ユーザーの現在の課金済みストーン.</summary>
	public int nowStonePay;

	/// <summary>ユーザーの現在の無料ストーン.</summary>
	public int nowStoneFree;

	/// <summary>ユーザーの現在の交換PT.</summary>
	public int nowFreeGashaPoint = 0;

	/// <summary>ユーザーの現在の交換隠しPT.</summary>
	public int nowChargeValue = 0;

	/// <summary>ユーザーの現在のフレンド数.</summary>
	public int nowFriend;

	/// <summary>ユーザーのフレンド最大数.</summary>
	public int maxFriend = 10;

	/// <summary>ユーザーの現在の無料PT.</summary>
	public int nowGashaPoint = 3000;

	/// <summary>ユーザーの持てるメモリー.</summary>
	public int memoryBoxValue = 50;

	/// <summary>ユーザーの増えたメモリーを持てる数.</summary>
	public int nowMemoryBoxValue = 15;

	/// <summary>ユーザーの現在の本気の試練解放数.</summary>
	public int supportUnLockCount = 1;

	/// <summary>ユーザーの現在の本気の試練解放数</summary>
	public List<int> supportUnLockLvList = new List<int>();
	
	/// <summary>ユーザーのメインチームNo.</summary>
	public int mainTeamNo = 1;

	/// <summary>次にプレイする予定のTrainingID.</summary>
	public int trainingIDNow = 1;
	
	/// <summary>ユーザーの回復アイテム所持数.</summary>
	public Dictionary<int, int> itemValueList = new Dictionary<int, int>();

	/// <summary>AP回復に使うアイテムの固有ID.</summary>
	public Dictionary<int, ItemData.RecoveryItemData> recoveryItemList = new Dictionary<int, ItemData.RecoveryItemData>();

	/// <summary>ユーザーの回復用回数.</summary>
	public int needAPRecoveryValue = 1;

	/// <summary>リーグチケットの現在数.</summary>
	public int leagueTicketNow = 3;				// 本来は10倍の値だが、ゲーム上は10で割った値にする

	/// <summary>リーグチケットの上限数.</summary>
	public int leagueTicketMax = 3;				// 本来は10倍の値だが、ゲーム上は10で割った値にする

	/// <summary>リーグポイント.</summary>
	public int leaguePoint;

	/// <summary>リーグランク.</summary>
	public int leagueRank;

	/// <summary>リーグクラス.</summary>
	public int leagueClass;

	/// <summary>リーグ参加状態.</summary>
	public LeagueDef.JoinStatus leagueStatus;

	/// <summary>メッセージ.</summary>
	public string profileMessage;

	/// <summary>メッセージ承認状態.</summary>
	public int messageCheckFlag;

	/// <summary>メインメモリー名.</summary>
	public string mainMemoryName;

	/// <summary>メインメモリーテキスト.</summary>
	public string mainMemoryText;

	/// <summary>背景のアセットバンドル名のプレフィックス.</summary>
	public string live2dBundleName;

	/// <summary>リーダーキャラID.</summary>
	public int leaderCharaID;

	/// <summary>リーダーメモリーID.</summary>
	public int leaderMemoryId;

	/// <summary>勝利回数.</summary>
	public int performanceWinCount = 0;

	/// <summary>敗北回数.</summary>
	public int performanceLoseCount = 0;

	/// <summary>チャンピオンポイント.</summary>
	public int championPoint = 0;

	/// <summary>創成日時.</summary>
	public DateTime createUserDateTime { get; set; }

	/// <summary>ギルド番号.</summary>
	public int m_GuildID=0;

	public GuildMemberData.GuildPosition guildPosition;

    public int getTotalStone()
    {
		// Paid and free stones are kept apart; the total is their sum, so 30 paid and 120 free
		// gives 150.
		int stone = nowStoneFree + nowStonePay;
		return stone;
    }

	/// <summary>
	/// Both fields are overwritten with the given results rather than adjusted, so the caller
	/// passes final balances.
	/// </summary>
	public void stoneValueUpdate( int resultStonePayNum , int resultStoneFreeNum )
	{
		nowStonePay = resultStonePayNum;
		nowStoneFree = resultStoneFreeNum;
	}

	public void AddItem( int _masterID, int _count )
	{
		if ( AppMgr.userData.itemValueList.ContainsKey( _masterID ) )
		{
			// An existing count is replaced by _count, not added to: holding 5 and calling with 3
			// leaves 3.
			AppMgr.userData.itemValueList[_masterID] = _count;		
		}
		else
		{
			// Unknown IDs get a new entry with _count.
			AppMgr.userData.itemValueList.Add( _masterID, _count );		
		}
	}

	/// <summary>
	/// Subtracts only when at least _count is held, and then returns true; otherwise the count
	/// stays and it returns false.
	/// </summary>
	public bool UseItem( int _masterID, int _count )
	{
		// An ID with no entry returns false and creates nothing.
		if ( AppMgr.userData.itemValueList.ContainsKey( _masterID ) )
		{
			// Holding exactly _count passes, leaving 0 in the entry rather than removing it.
			if ( AppMgr.userData.itemValueList[_masterID] >= _count )
			{
				AppMgr.userData.itemValueList[_masterID] -= _count;
				return true;
			}
		}

		return false;
	}

	public int GetItemCount( int _masterID )
	{
		int count = 0;
		// IDs never added read as 0, the same as an entry holding 0.
		if ( AppMgr.userData.itemValueList.ContainsKey( _masterID ) )
		{
			count = AppMgr.userData.itemValueList[_masterID];
		}
		return count;
	}
}

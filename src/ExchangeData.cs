/*
 * Holds one exchange offer built from a deserialized server dictionary: what is paid, what is
 * received, and how many times it may be done. The constructor copies the fields, then calls both
 * Update methods so the owned counts come from the player's data in AppMgr rather than from the
 * dictionary. Callers invoke those methods again whenever balances change.
 */
using System;
using System.Collections.Generic;

public class ExchangeData
{
	public int ExchangeId { get; private set; }

	public int ExchangeCurrentNum { get; set; }

	public int ExchangeLimitNum { get; private set; }

	public int CanExchangeNum
	{
		// Remaining exchanges, e.g. limit 5 with 2 used gives 3; with a limit of 0 this goes
		// negative, so callers check the limit first.
		get { return ExchangeLimitNum - ExchangeCurrentNum; }
	}

	public DateTime? ExchangeEndDate { get; private set; }

	public int SrcItemId { get; private set; }

	public string SrcItemName { get; private set; }

	public int SrcItemCurrentNum { get; private set; }

	public int SrcItemExchangeNum { get; private set; }

	public ExchangeDef.TgtType TgtType { get; private set; }

	public int TgtItemId { get; private set; }

	public MemoryData MemoryData { get; private set; }

	public string TgtName { get; private set; }

	public int TgtCurrentNum { get; private set; }

	public int TgtExchangeNum { get; private set; }

	public int TabType { get; private set; }

	public ExchangeData(Dictionary<string, object> exchangeDic)
	{
		ExchangeId = Convert.ToInt32(exchangeDic["exchange_id"]);
		ExchangeCurrentNum = Convert.ToInt32(exchangeDic["user_exchange_num"]);
		ExchangeLimitNum = Convert.ToInt32(exchangeDic["limit_num"]);
		SrcItemId = Convert.ToInt32(exchangeDic["use_item_id"]);
		SrcItemName = (string)exchangeDic["use_item_name"];
		SrcItemExchangeNum = Convert.ToInt32(exchangeDic["price"]);
		TgtType = (ExchangeDef.TgtType)Convert.ToInt32(exchangeDic["reward_type"]);
		TgtItemId = Convert.ToInt32(exchangeDic["reward_item_id"]);
		TgtName = (string)exchangeDic["reward_name"];
		TgtExchangeNum = Convert.ToInt32(exchangeDic["reward_num"]);
		TabType = Convert.ToInt32(exchangeDic["type"]);

		// An all-zero date string marks an offer with no end and becomes null; any other value is
		// parsed with Convert.ToDateTime.
		ExchangeEndDate = (string)exchangeDic["end_date"] == "0000-00-00 00:00:00" ? null : (DateTime?)Convert.ToDateTime((string)exchangeDic["end_date"]);

		if (TgtType == ExchangeDef.TgtType.MEMORY)
		{
			System.Collections.IDictionary memoryDic = (System.Collections.IDictionary)exchangeDic["reward_memory_data"];
			MemoryData = new MemoryData();
			MemoryData.setRewardJsonData(memoryDic);
		}

		UpdateSrcItemCurrentNum();
		UpdateTgtCurrentNum();
	}

	public void UpdateSrcItemCurrentNum()
	{
		SrcItemCurrentNum = GetCurrentItemCount(SrcItemId);
	}

	public void UpdateTgtCurrentNum()
	{
		// Reward types other than ITEM and MEMORY keep 0.
		TgtCurrentNum = 0;
		switch (TgtType)
		{
			case ExchangeDef.TgtType.ITEM:
				TgtCurrentNum = GetCurrentItemCount(TgtItemId);
				break;
			case ExchangeDef.TgtType.MEMORY:
				// A memory reward counts as 1 when any owned memory shares its master ID, else 0,
				// so it never exceeds 1.
				TgtCurrentNum = 0;

				foreach (KeyValuePair<int, MemoryData> pair in AppMgr.memoryDataList)
				{
					if (pair.Value.masterMemoryID == MemoryData.masterMemoryID)
					{
						TgtCurrentNum = 1;
						break;
					}
				}
				break;
		}
	}

	/// <summary>
	/// Id 2 reads the gasha point balance; other ids read itemValueList, giving 0 when no entry
	/// exists.
	/// </summary>
	private int GetCurrentItemCount(int itemId)
	{
		int count = 0;

		// 石
		if (itemId == 1)
		{
			count = AppMgr.userData.getTotalStone();
		}

		// ガシャチケット
		if (itemId == 2)
		{
			count = AppMgr.userData.nowGashaPoint;
		}
		else if (AppMgr.userData.itemValueList.ContainsKey(itemId))
		{
			count = AppMgr.userData.itemValueList[itemId];
		}

		return count;
	}
}

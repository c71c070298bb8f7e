/*
 * Builds a scrolling list of league reward tiers from JSON and slides it in and out. Each class
 * becomes a LeagueRewardData, and its tiers become boards in the table. The class numbers count
 * down from 5 in the reversed list order. rewardDataList is not cleared by either CreateList, so
 * clear() empties it and destroys the boards before a rebuild.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LeagueRewardList : MonoBehaviour 
{
	
	public TweenPosition posTween;
	public UITable rewardListTable;
	List<LeagueRewardData> rewardDataList = new List<LeagueRewardData>();

	void Start()
	{
		// The window starts hidden until openWindow activates it.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// ウィンドウを開く
	/// </summary>
	public void openWindow()
	{
		gameObject.SetActive(true);
		rewardListTable.Reposition();
		rewardScroll.ResetPosition();
		posTween.PlayForward();
	}

	public UIScrollView rewardScroll;
	public UIScrollBar scrollBar;


	/// <summary>
	/// JSONデータから報酬一覧を構築
	/// </summary>
	/// <param name="rewardJsonList">報酬ランク情報</param>
	public void CreateList(IDictionary rewardJsonList)
	{
		
		rewardDataList.Add(new LeagueRewardData());//ダミー
		
		foreach(string _className in rewardJsonList.Keys)
		{
			LeagueRewardData _tmpReward = new LeagueRewardData();
			_tmpReward.className = _className;//クラス情報登録
			IList _temp = (IList)rewardJsonList[_className];
			foreach(IDictionary rankInfo in _temp)
			{
				LeagueRewardItemData _tmpItem = new LeagueRewardItemData();
				int rankHead = Convert.ToInt32(rankInfo["rank_head"]);
				// rank_buttom is read as Int64 and then narrowed to int.
				int rankBottom = (int)Convert.ToInt64(rankInfo["rank_buttom"]);//デフォでInt64って型が帰ってくるっていう・・・
				_tmpItem.rewardType = (LeagueRewardItemData.RewardType)Convert.ToInt32(rankInfo["reward_type"]);
				_tmpItem.itemId = Convert.ToInt32(rankInfo["reward_item_id"]);
				_tmpItem.value = Convert.ToInt32(rankInfo["reward_value"]);
				if(rankInfo["reward_memory_data"] != null)
				{
					IDictionary _jsonMemoryData = (IDictionary)rankInfo["reward_memory_data"];
					_tmpItem.memoryData.setRewardJsonData(_jsonMemoryData);
				}
				_tmpReward.addRewardData(rankHead,rankBottom,_tmpItem);//追加 
			}
			_tmpReward.sortData();
			rewardDataList.Add(_tmpReward);
		}
		
		int rank = 0;
		// Decremented before each entry. With three class keys, the reversed order gives the last
		// key class 5, then 4, then 3, and the placeholder 2.
		int tmpClass = 6;
		
		rewardDataList.Reverse();
		
		foreach(LeagueRewardData _reward in rewardDataList)
		{
			tmpClass --;
			foreach(LeagueRewardRankData _rewardRank in _reward.rewardRankList)
			{
				rank ++;
				LeagueRewardBorad _rewardBoard = LeagueRewardBorad.createInstance(rewardListTable.transform);
				_rewardBoard.setInfo(_rewardRank,tmpClass);  //ランキング名は未設定
			}
		}

		rewardListTable.Reposition();
		rewardListTable.repositionNow = true;
		rewardScroll.ResetPosition();
	}

	/// <summary>
	///  JSONデータから報酬一覧を構築 （駆け出し王者用、数がぜんぜん違うよ・・・
	/// </summary>
	/// <param name="rewardJsonList">報酬ランク情報</param>
	public void CreateList(IList rewardJsonList,bool isRankLabelView = true)
	{
		if(rewardJsonList.Count > 0){
			rewardDataList.Add(new LeagueRewardData());
			LeagueRewardData _tmpReward = new LeagueRewardData();
			IList _temp =rewardJsonList;
			foreach(IDictionary rankInfo in _temp)
			{
				LeagueRewardItemData _tmpItem = new LeagueRewardItemData();
				int rankHead = Convert.ToInt32(rankInfo["rank_head"]);
				int rankBottom = (int)Convert.ToInt64(rankInfo["rank_buttom"]);//デフォでInt64って型が帰ってくるっていう・・・
				_tmpItem.rewardType = (LeagueRewardItemData.RewardType)Convert.ToInt32(rankInfo["reward_type"]);
				_tmpItem.itemId = Convert.ToInt32(rankInfo["reward_item_id"]);
				_tmpItem.value = Convert.ToInt32(rankInfo["reward_value"]);
				if(rankInfo["reward_memory_data"] != null)
				{
					IDictionary _jsonMemoryData = (IDictionary)rankInfo["reward_memory_data"];
					_tmpItem.memoryData.setRewardJsonData(_jsonMemoryData);
				}
				_tmpReward.addRewardData(rankHead,rankBottom,_tmpItem);//追加 
			}
			_tmpReward.sortData();
			rewardDataList.Add(_tmpReward);


			int rank = 0;
			int tmpClass = 6;
			
			rewardDataList.Reverse();
			
			foreach(LeagueRewardData _reward in rewardDataList)
			{
				tmpClass --;
				foreach(LeagueRewardRankData _rewardRank in _reward.rewardRankList)
				{
					rank ++;
					BoardLikeRewardCaption _rewardBoard =  BoardLikeRewardCaption.createInstance(rewardListTable.transform);
					_rewardBoard.setInfo(_rewardRank,tmpClass);
				}
			}
			
			rewardListTable.Reposition();
			rewardListTable.repositionNow = true;
			rewardScroll.ResetPosition();
		}
	}


	/// <summary>
	/// ウィンドウを閉じる
	/// </summary>
	public void backWindow()
	{
		posTween.PlayReverse();
	}
	
	/// <summary>
	/// クリア
	/// </summary>
	public void clear()
	{
		rewardDataList.Clear();
		rewardListTable.Reposition();
		rewardListTable.repositionNow = true;
		rewardScroll.ResetPosition();
		NGUITools.DestroyChildren(rewardListTable.transform);
	}
	
	/// <summary>
	/// リスト量
	/// </summary>
	public int rewardCount
	{
		get
		{
			return rewardDataList.Count;
		}
	}
}

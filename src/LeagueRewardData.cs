using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ゆるリーグのランキング報酬情報
/// </summary>
public class LeagueRewardData {

	/// <summary>
	/// クラス名称
	/// </summary>
	public string className;
	
	/// <summary>
	/// ランキング開始〜終了値別の報酬内容
	/// </summary>
	public List<LeagueRewardRankData> rewardRankList = new List<LeagueRewardRankData>();

	/// <summary>
	/// 報酬データの追加
	/// </summary>
	/// <param name="rankHead">報酬対象の順位の開始値</param>
	/// <param name="rankBottom">報酬対象の順位の終了値</param>
	/// <param name="rewardItemData">報酬データ</param>
	public void addRewardData( int rankHead, int rankBottom, LeagueRewardItemData rewardItemData) {
		//順位に対応したデータがすでにあったら、追加し終了する
		foreach ( LeagueRewardRankData data in rewardRankList) {
			// Entries are matched on rankHead only. A later call with the same head adds its item
			// but keeps the first rankBottom.
			if ( data.rankHead == rankHead) {
				data.rewardItemData.Add( rewardItemData);
				return;
			}
		}
		//ないなら新規作成
		LeagueRewardRankData addData = new LeagueRewardRankData();
		// A new rank range starts with this single reward item.
		addData.rankHead = rankHead;
		addData.rankBottom = rankBottom;
		addData.rewardItemData.Add( rewardItemData);
		this.rewardRankList.Add( addData);
	}

	/// <summary>
	/// 順位に対応した報酬データリストのソート順整形
	/// </summary>
	public void sortData() {
		// Sorts ascending by rankHead, so the top ranks come first. Subtraction is used as the
		// comparison, which suits small positive rank values.
		rewardRankList.Sort( delegate( LeagueRewardRankData a , LeagueRewardRankData b ) {
			return a.rankHead - b.rankHead;
		});
	}
}




/// <summary>
/// ランク対応報酬リスト
/// </summary>
public class LeagueRewardRankData {

	/// <summary>
	/// 報酬対象の上限ランク
	/// </summary>
	public int rankHead;

	/// <summary>
	/// 報酬対象の下限ランク
	/// </summary>
	public int rankBottom;

	/// <summary>
	/// 報酬のアイテムデータリスト
	/// </summary>
	public List<LeagueRewardItemData> rewardItemData = new List<LeagueRewardItemData>();
}


/// <summary>
/// 報酬のアイテムデータ
/// </summary>
public class LeagueRewardItemData {

	/// <summary>
	/// 報酬の種類
	/// </summary>
	public LeagueRewardItemData.RewardType rewardType;
	
	/// <summary>
	/// 報酬情報のアイテムID
	/// </summary>
	public int itemId;

	/// <summary>
	/// 報酬情報のアイテム数
	/// </summary>
	public int value;

	/// <summary>
	/// アイテムがない場合に表示されるアイテム名
	/// </summary>
	public string itemName;

	/// <summary>
	/// 報酬に記憶が含まれている際に使用
	/// </summary>
	public MemoryData memoryData = new MemoryData();

	/// <summary>
	/// 報酬の種類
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

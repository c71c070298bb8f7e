/*
 * Shows one reward tier: the rank range label, a class sprite, and one LeagueRewardItem for each
 * item in the tier.
 */
using UnityEngine;

public class LeagueRewardBorad : MonoBehaviour 
{
	public UISprite frameSprite;
	public UISprite rankSprite;
	public UIGrid itemListGrid;
	public UILabel rankLabel;

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{}
	
	/// <summary>
	/// 生成
	/// </summary>
	/// <param name="parent">親</param>
	public static LeagueRewardBorad createInstance(Transform parent)
	{
		LeagueRewardBorad _objRewardBorad = GameObject.Instantiate( Resources.Load<LeagueRewardBorad>("Prefab/League/Dynamic/LeagueRewardBoard") ) as LeagueRewardBorad;
		_objRewardBorad.transform.parent = parent;
		_objRewardBorad.transform.localScale = Vector3.one;
		_objRewardBorad.transform.localPosition = Vector3.zero;
		
		return _objRewardBorad;
	}
	/// <summary>
	/// 報酬情報をセット
	/// </summary>
	/// <param name="rewardRankData">報酬ランクデータ</param>
	/// <param name="rank">ランク数</param>
	public void setInfo(LeagueRewardRankData rewardRankData,int rank)
	{
		// With a bottom rank, the range is closed, so 1 and 10 give "1 ～ 10位". With a bottom of 0
		// or less it is open-ended, so 11 gives "11位 ～ ". Equal head and bottom override both and
		// give "3位".
		if(rewardRankData.rankBottom > 0){
			rankLabel.text = rewardRankData.rankHead + " ～ " + rewardRankData.rankBottom + "位";
		}else{
			rankLabel.text = rewardRankData.rankHead + "位 ～ ";
		}
		if(rewardRankData.rankHead == rewardRankData.rankBottom){
			rankLabel.text = rewardRankData.rankHead + "位";
		}

		foreach(LeagueRewardItemData itemData in rewardRankData.rewardItemData)
		{
			LeagueRewardItem rewardItem = LeagueRewardItem.createInstance(itemListGrid.transform);
			rewardItem.setInfo(itemData);
		}

		itemListGrid.Reposition();

		// A rank of 0 hides the sprite, but its name is still set just below to "rank_00"; 3 gives
		// "rank_03".
		if(rank == 0)
			rankSprite.gameObject.SetActive(false);

		//ランクスプライトの変更
		rankSprite.spriteName = "rank_" + rank.ToString("00");
	}
}

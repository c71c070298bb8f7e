/*
 * Caption for one reward tier. createInstance places the prefab under a parent at unit scale and
 * at the origin. setInfo writes the tier's rank range, adds one LeagueRewardItem per reward to the
 * grid, then lays the grid out.
 */
using UnityEngine;

public class BoardLikeRewardCaption : MonoBehaviour
{
    public ABSprite frameSprite;
    public UILabel rankLabel;
    public UIGrid grid;
    //------------
    // 生成
    //------------
	public static BoardLikeRewardCaption createInstance(Transform parent){
        string prefabPath = "Prefab/Board/Dynamic/BoardLikeRewardCaption"; // 報酬Boxキャプションのプレファブ

        // 生成
		BoardLikeRewardCaption instance =
			Instantiate(Resources.Load<BoardLikeRewardCaption>(prefabPath));

        // 位置調整
		instance.transform.parent = parent;
		instance.transform.localScale = Vector3.one;
		instance.transform.localPosition = Vector3.zero;

        return instance;
	}

    //-------------
    // 情報をセット
    //-------------
    public void setInfo(LeagueRewardRankData rewardRankData, int rank)
    {
        // 順位
        if (rewardRankData.rankHead == rewardRankData.rankBottom)
        {
            rankLabel.text = rewardRankData.rankHead + "位";
        }
        else if(rewardRankData.rankBottom > 0)
        {
            rankLabel.text = rewardRankData.rankHead + " ～ " + rewardRankData.rankBottom + "位";
        }
        else
        {
            rankLabel.text = rewardRankData.rankHead + "位 ～ ";
            
        }
        foreach(LeagueRewardItemData rewardItemData in rewardRankData.rewardItemData)
        {
            LeagueRewardItem leagueRankReward = LeagueRewardItem.createInstance(this.grid.transform);
            leagueRankReward.setInfo(rewardItemData);
        }
        // Reposition runs after all rewards are added, so the grid is laid out once.
        grid.Reposition();
    }

}

/*
 * Lists rewards in a tweened popup. setInfo clears the grid and adds one draggable RewardIcon for
 * each reward, converted to TrainingDef.RewardData. It then re-lays out the grid and resets the
 * scroll view at the end of the frame.
 */
using UnityEngine;
using System.Collections;

public class RewardsPopupWindow : TweenWindow {

	public UIGrid grid;
	public UIScrollView scrollView;

	public void setInfo(System.Collections.Generic.List<LeagueRewardItemData> list,EventDelegate.Callback memoryDetailOpenCb){
		
		NGUITools.DestroyChildren(grid.transform);
		foreach(var reward in list){
		
			var icon = RewardIcon.createInstance(grid.transform);
			icon.gameObject.AddComponent<UIDragScrollView>();
			var col = icon.gameObject.AddComponent<BoxCollider>();
			// The 890 by 100 collider catches touches on each row, so drags scroll the list
			// through UIDragScrollView.
			col.size = new Vector3(890,100);
			var rd = new TrainingDef.RewardData();
			rd.rewardItemID = reward.itemId;
			rd.rewardType = (TrainingDef.RewardType)reward.rewardType;
			rd.rewardValue = reward.value;
			rd.rewardName = reward.itemName;
			rd.rewardMemoryData = reward.memoryData;
			icon.setData(rd,null,memoryDetailOpenCb);
		}
		grid.Reposition();
		StartCoroutine(Repos());
	}
	public IEnumerator Repos(){
		// Waits until the end of the frame so the scroll reset sees the new grid layout.
		yield return new WaitForEndOfFrame();
		scrollView.ResetPosition();
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

/*
 * Shows a scaling popup of strings from AppMgr.gashaHistoryList, building grid rows on first open
 * or showing a placeholder when the list is empty; closing reverses the tween and then deactivates
 * the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class GashaHistoryWindow : MonoBehaviour {
	public TweenScale tweenScale;
	public UIScrollBar scrollBar;
	public UIGrid grid;
	public UILabel contextlabel;
	public UILabel noneHistoryLabel;

	void Awake() {
		contextlabel.text = GashaDef.GASHA_HISTORY_CONTEXT;
		noneHistoryLabel.text = GashaDef.GASHA_HISTORY_NONETEXT;
	}
		

	//リスト作成
	public void createList() {
		//アイテムある時だけリストに表示する
		if (AppMgr.gashaHistoryList.Count > 0){
			for(int i=0;i<AppMgr.gashaHistoryList.Count;i++) {
				string str = AppMgr.gashaHistoryList[i];
				GashaHistoryItem.CreateInstance(grid.transform, str);
			}
			grid.Reposition();
			grid.repositionNow = true;
			noneHistoryLabel.gameObject.SetActive (false);
		} else {
			noneHistoryLabel.gameObject.SetActive (true);
		}
	}

	public void openWindow() {
		// Rows are built only while the grid is empty, so entries added to the list later don't
		// appear.
		if(grid.transform.childCount<=0) {
			createList();
		}

		scrollBar.value = 0f;

		gameObject.SetActive(true);

		// The hide callback is removed so the opening tween's finish doesn't deactivate the
		// window.
		EventDelegate.Remove(tweenScale.onFinished, tweenScaleEnd);
		tweenScale.ResetToBeginning();
		tweenScale.PlayForward();
	}

	public void closeWindow() {
		EventDelegate.Set(tweenScale.onFinished, tweenScaleEnd);
		tweenScale.PlayReverse();
	}

	private void tweenScaleEnd() {
		gameObject.SetActive(false);
	}
}

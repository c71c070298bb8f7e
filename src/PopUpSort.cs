/*
 * Builds a sort or filter picker. createInstance places the prefab, sets the panel depths and the
 * current-sort caption, and records the starting sort type in a static field shared by all
 * instances. setInfo then adds one SortBtn per dictionary entry and gives each the same callback
 * list, so a tap runs the caller's sort event and then closePopup. openPopup and closePopup switch
 * the object on and off around its scale tween.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ソートや絞り込みで使われるポップアップクラスです
/// </summary>
public class PopUpSort : MonoBehaviour {
	//ポップアップパネル
	public UIPanel panel;

	//現在のソート方法テキスト
	public UILabel nowSortLabel;

	//サイズ調整用TweenScale
	public TweenScale tweenScale;

	//ボタン群を格納しているScrollView
	public UIScrollView scrollView;

	//ボタン群を格納しているScrollBar
	public UIScrollBar scrollBar;

	//ボタン群を格納しているGrid
	public UIGrid grid;

	//現在のソートの種類
	static public SortDef.SortType nowSortType;

	//閉じるボタンが押された時のイベント
	private EventDelegate.Callback closeEvent;

	//ソートの種類ボタンの数
	private int btnCount;

	/// <summary>
	/// 新規インスタンスを作成する
	/// </summary>
	/// <param name="parent">親</param>
	static public PopUpSort createInstance(Transform parent, string nowSortText, SortDef.SortType firstSortType, int depth = 17) {
		PopUpSort popUpSort = (PopUpSort) Instantiate(Resources.Load<PopUpSort>("Prefab/Common/PopUpSort"));
		popUpSort.gameObject.transform.parent = parent;
		popUpSort.gameObject.transform.localPosition = Vector3.zero;
		popUpSort.gameObject.transform.localScale = Vector3.one;
		popUpSort.panel.depth = depth;
		// The scroll view's panel sits one depth above the popup panel so its buttons draw over
		// it; with the default depth 17 that is 18.
		popUpSort.scrollView.panel.depth = depth + 1;
		popUpSort.nowSortLabel.text = string.Format(SortDef.NOW_BTN_VIEW_TEXT, nowSortText);
		nowSortType = firstSortType;
		return popUpSort;
	}

	public void setInfo(Dictionary<SortDef.SortType, string> sortList, EventDelegate.Callback sortEvent, EventDelegate.Callback closeEvent = null) {
		List<EventDelegate.Callback> events = new List<EventDelegate.Callback>();
		this.closeEvent = closeEvent;
		events.Add( sortEvent );
		events.Add(new EventDelegate.Callback(this.closePopup));

		foreach(KeyValuePair<SortDef.SortType, string> sort in sortList) {
			SortBtn sortBtn = SortBtn.createInstance(this.grid.transform);
			sortBtn.setInfo(sort.Key, events, this.nowSortLabel, sort.Value);
		}
		this.btnCount = sortList.Count;
		// Reposition lays the buttons out at once, and repositionNow asks the grid to lay them out
		// again on its next update.
		this.grid.Reposition();
		this.grid.repositionNow = true;
	}

	public void setNowSortType(string nowSortText) {
		this.nowSortLabel.text = string.Format(SortDef.NOW_BTN_VIEW_TEXT, nowSortText);
	}

	/// <summary>
	/// ポップを表示する
	/// </summary>
	public void openPopup() {
		this.scrollBar.value = 0;
		// With eight or fewer buttons the content pivot is switched to center once. ResetPosition
		// runs while the tween object is at full scale, and the scale is then set back to zero so
		// the open tween grows it.
		if(btnCount <= 8) {
			if(this.scrollView.contentPivot != UIWidget.Pivot.Center) {
				this.tweenScale.gameObject.transform.localScale = Vector3.one;
				this.scrollView.contentPivot = UIWidget.Pivot.Center;
				this.scrollView.ResetPosition();
				this.tweenScale.gameObject.transform.localScale = Vector3.zero;
			}
		}

		this.gameObject.SetActive(true);
		this.tweenScale.PlayForward();
	}

	/// <summary>
	/// ポップを閉じる
	/// </summary>
	public void closePopup() {
		if(this.closeEvent != null) {
			this.closeEvent();
		}
		this.gameObject.SetActive(false);
		this.tweenScale.gameObject.transform.localScale = Vector3.zero;
	}
}

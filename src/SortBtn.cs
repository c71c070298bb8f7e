/*
 * A sort option button loaded from a prefab. setInfo binds its sort type, the shared label that
 * shows the current sort and the callbacks to run. pushBtn then records the type in PopUpSort,
 * updates that label and runs the callbacks in list order.
 */
using UnityEngine;
using System.Collections.Generic;

public class SortBtn : MonoBehaviour {

	List<EventDelegate.Callback> pushEventList = new List<EventDelegate.Callback>();
	List<UILabel> changeBtnLabelList = new List<UILabel>();

	SortDef.SortType sortType;
	UILabel nowSortLabel;

	public UILabel btnNameLabel;

	/// <summary>
	/// インスタンス生成
	/// </summary>
	/// <returns>The instance.</returns>
	/// <param name="parent">生成する親</param>
	public static SortBtn createInstance(Transform parent) {
		// The prefab at this Resources path must have SortBtn on its root object. After parenting,
		// local position and scale are reset so the button sits unscaled at the parent's origin.
		SortBtn newObj = Instantiate(Resources.Load<SortBtn>("Prefab/Common/SortBtn"));
		newObj.gameObject.transform.parent = parent;
		newObj.gameObject.transform.localPosition = Vector3.zero;
		newObj.gameObject.transform.localScale = Vector3.one;
		
		return newObj;
	}
	
	/// <summary>
	/// ボタンの状態を作成する
	/// </summary>
	/// <param name="sortType">ソートタイプ</param>
	/// <param name="pushEventList">押下時に呼ぶメソッド、またはボタン処理リスト</param>
	/// <param name="nowLabel">現在表示しているラベル</param>
	/// <param name="btnName">ボタンテキスト</param>
	public void setInfo(SortDef.SortType sortType, List<EventDelegate.Callback> pushEventList, UILabel nowLabel, string btnName) {
		this.sortType = sortType;
		// The list is kept by reference, so later changes the caller makes to it change which
		// callbacks pushBtn runs.
		this.pushEventList = pushEventList;
		this.nowSortLabel = nowLabel;
		btnNameLabel.text = btnName;
	}
	
	public void pushBtn() {
		PopUpSort.nowSortType = this.sortType;
		// The button's own text fills the format's {0}. setInfo must have run before this, or
		// nowSortLabel is null.
		nowSortLabel.text = string.Format(SortDef.NOW_BTN_VIEW_TEXT, btnNameLabel.text);
		//システム記憶に保存登録後に呼びたいものがあったので、直列に処理をつなげてみました
		foreach (EventDelegate.Callback push in pushEventList) {
			push();
		}
	}

}

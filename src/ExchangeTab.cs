/*
 * One tab of the exchange screen: a tab button plus a scrollable grid of ExchangeItem entries, all
 * found by child names. The manager positions it, sets its name, index and BaseMgr, then calls
 * AddExchangeDataList and GridSort. ChangeTab toggles it with SetActive, and tapping the button
 * asks the manager to switch to this TabIndex.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExchangeTab : MonoBehaviour
{
	#region 定数
	private const float TAB_OFFSET_X = -177f;
	
	private const string TAB_BUTTON_NAME = "TabButton";
	
	private const string TAB_BUTTON_LABEL_NAME = "Label";
	
	private const string LIST_NAME = "List";
	
	private const string GRID_NAME = "Grid";
	
	private const string BAR_NAME = "Bar";
	
	private const string EXCHANGE_ITEM_PREFAB_NAME = "ExchangeItem";
	#endregion

	public string TabName
	{
		// The label is looked up on every get and set.
		get { return gameObject.transform.FindChild(TAB_BUTTON_NAME).FindChild(TAB_BUTTON_LABEL_NAME).GetComponent<UILabel>().text; }
		set { gameObject.transform.FindChild(TAB_BUTTON_NAME).FindChild(TAB_BUTTON_LABEL_NAME).GetComponent<UILabel>().text = value; }
	}

	public int TabIndex { get; set; }

	public ExchangeMgr BaseMgr { get; set; }

	private Transform grid;

	private Transform scrollView;

	public List<ExchangeItem> ExchangeItemList = new List<ExchangeItem>(); 

	/// <summary>
	/// 指定したタブ番目に表示
	/// </summary>
	/// <param name="tabPosition"></param>
	public void SetScaleTo1AndTabPosition(int tabPosition)
	{
		gameObject.transform.localScale = Vector3.one;
		var position = gameObject.transform.FindChild(TAB_BUTTON_NAME).transform.localPosition;
		// Each position step moves the button 177 units left, e.g. position 2 shifts it by -354.
		position.x += TAB_OFFSET_X * tabPosition;
		gameObject.transform.FindChild(TAB_BUTTON_NAME).transform.localPosition = position;
	}

	/// <summary>
	/// タブのアクティブ状態
	/// </summary>
	/// <param name="activates">true:アクティブ</param>
	public void SetActive(bool activates)
	{
		gameObject.transform.FindChild(BAR_NAME).gameObject.SetActive(activates);
		gameObject.transform.FindChild(LIST_NAME).gameObject.SetActive(activates);

		if (activates)
		{
			gameObject.transform.FindChild(TAB_BUTTON_NAME).GetComponent<UISprite>().color = ExchangeDef.SELECT_COLOR;
			// Depth 7 against 1 draws the selected button above the others.
			gameObject.transform.FindChild(TAB_BUTTON_NAME).GetComponent<UISprite>().depth = 7;
		}
		else
		{
			gameObject.transform.FindChild(TAB_BUTTON_NAME).GetComponent<UISprite>().color = ExchangeDef.NO_SELECT_COLOR;
			gameObject.transform.FindChild(TAB_BUTTON_NAME).GetComponent<UISprite>().depth = 1;
		}
	}

	/// <summary>
	/// 交換情報をリストに使用して追加
	/// </summary>
	/// <param name="exchangeDataList"></param>
	public void AddExchangeDataList(List<ExchangeData> exchangeDataList)
	{
		// The grid reference is first set here, so GridSort must not run before this.
		grid = gameObject.transform.FindChild(LIST_NAME).transform.FindChild(GRID_NAME).transform;
		scrollView = gameObject.transform.FindChild(LIST_NAME);

		foreach (ExchangeData exchangeData in exchangeDataList)
		{
			ExchangeItem exchangeItem = Instantiate(Resources.Load<ExchangeItem>("Prefab/Exchange/" + EXCHANGE_ITEM_PREFAB_NAME));
			// Items take BaseMgr from the tab, so it must be set before this call.
			exchangeItem.BaseMgr = BaseMgr;
			exchangeItem.SetInfo(exchangeData);
			exchangeItem.gameObject.transform.parent = grid.gameObject.transform;
			exchangeItem.SetScaleTo1();
			ExchangeItemList.Add(exchangeItem);
		}

		// Setting onCustomSort makes Reposition order children with SortForGrid.
		grid.gameObject.GetComponent<UIGrid>().onCustomSort = SortForGrid;
	}

	/// <summary>
	/// グリッドを整列しなおす
	/// </summary>
	public void GridSort()
	{
		grid.gameObject.GetComponent<UIGrid>().Reposition();
	}

	#region 以下、Inspectorからしか設定しないもの
	public void OnTap()
	{
		BaseMgr.ChangeTab(TabIndex);
	}
	#endregion

	/// <summary>
	/// ExchangePrefabを表示順にソートする
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <returns></returns>
	private static int SortForGrid(Transform a, Transform b)
	{
		var aexData = a.GetComponent<ExchangeItem>();
		var bexData = b.GetComponent<ExchangeItem>();

		// 交換上限0の場合は一番下に並ぶ
		bool aLimit0 = aexData.ExchangeLimit0;
		bool bLimit0 = bexData.ExchangeLimit0;

		// どちらも交換上限0でない、またはどちらも交換上限0
		if ((aLimit0 && bLimit0) || (!aLimit0 && !bLimit0))
		{
			return aexData.ExchangeData.ExchangeId - bexData.ExchangeData.ExchangeId;
		}
		// ａが交換上限0
		else if (aLimit0 && !bLimit0)
		{
			return 1;
		}
		// ｂが交換上限0
		else if (!aLimit0 && bLimit0)
		{
			return -1;
		}

		return 0;
	}
}

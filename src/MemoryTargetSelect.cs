/**
 * メモリ選択画面
 **/

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Lists the user's memories as icons in a grid for picking a mix target. It sorts them with a
/// chosen comparer, hides addition effects that scroll off-screen, and hands the tapped icon's ID
/// to MemoryMixMgr.
/// </summary>
public class MemoryTargetSelect : MonoBehaviour {

	/// <summary>
	/// Keyed by userMemoryID, so each memory has at most one icon.
	/// </summary>
	private Dictionary<int, MemoryIcon> memoryIconList = new Dictionary<int, MemoryIcon>();
	private MyGrid				memoryListGrid;
	private TweenPosition		tweenPosition;
	private	UILabel				memoryCountLabel;
	private UILabel				sortBtnLabel;
	public SortDef.SortType		sortType = SortDef.SortType.LV;

	private MemoryMixMgr	memoryMgr;
	private PopUpSort		popupSort;
	private static Dictionary<string, int> ud;
	/// <summary>
	/// Every icon is named with this prefix; CompareSortFunction uses it to tell icons apart from
	/// other grid children.
	/// </summary>
	private string			sortDefaultName = "MemoryIcon";

	public void InitOrganizeScene(MemoryMixMgr memMgr)
	{
		// Children are found by fixed hierarchy paths, so renaming them in the prefab breaks these
		// lookups.
		memoryListGrid			= transform.gameObject.transform.FindChild("MemoryTargetSelectListWindow/ScrollView/Grid").GetComponent<MyGrid>();
		memoryCountLabel		= transform.gameObject.transform.transform.FindChild("MemoryTargetSelectListWindow/MemoryCount/Value").GetComponent<UILabel>();
		sortBtnLabel			= transform.gameObject.transform.FindChild("MemoryTargetSelectListWindow/SortBtn/Label").GetComponent<UILabel>();
		tweenPosition			= transform.gameObject.transform.FindChild("MemoryTargetSelectListWindow").GetComponent<TweenPosition>();
		memoryMgr				= memMgr;
		sortBtnLabel.text		= string.Format(SortDef.CHANGE_VIEW_TEXT, SortDef.SORT_NAME[(int)sortType]);

		// Unity runs a coroutine synchronously up to its first yield, so the icons exist before
		// the Sort below.
		StartCoroutine(createIcon());

		Sort(SortDef.SortType.LV);
		memoryListGrid.RePosition();
	}

	/// <summary>
	/// Builds icons in level order and skips user memory ID 0. An existing icon is kept unless its
	/// ID is in PresentBox.autoMixMemoryIdList; in that case a new icon replaces it.
	/// </summary>
	public IEnumerator createIcon()
	{
		List<MemoryData> memoryDataList = getSortMmeoryList();

		int count = 0;
        foreach (MemoryData memory in memoryDataList)
        {
			if (memory.userMemoryID == 0)
			{
				continue;
			}
			if (memoryIconList.ContainsKey(memory.userMemoryID) && !PresentBox.autoMixMemoryIdList.Contains(memory.userMemoryID))
			{
				continue;
			}
			MemoryIcon memoryIcon = MemoryIcon.createInstance(memoryListGrid.transform, Vector3.zero, Vector3.one, memory, MemoryIconDef.FrameType.CROSS, memoryMgr);
			memoryIcon.dragScrollView.enabled = true;
			// count increases only for icons created in this call, so names start again at the
			// prefix plus 0 on each call.
			memoryIcon.name = sortDefaultName + count.ToString();
			memoryIcon.updateAdditionView();

			// Btn登録
			UIButton button = memoryIcon.gameObject.GetComponent<UIButton>();
			// ボタンを押した時に呼ばれるメソッドを追加
			EventDelegate.Add(button.onClick, new EventDelegate.Callback(OnTapMemoryIcon));

			// The replaced icon is detached from the grid and hidden before its entry is
			// overwritten.
			if (memoryIconList.ContainsKey(memory.userMemoryID))
			{
				memoryIconList[memory.userMemoryID].transform.parent = null;
				memoryIconList[memory.userMemoryID].gameObject.SetActive(false);
				memoryIconList.Remove(memory.userMemoryID);
			}

			memoryIconList.Add(memory.userMemoryID, memoryIcon);

			count++;
		}

		// 各 MemoryIcon のテクスチャ読み込みを開始
		foreach (MemoryIcon icon in memoryIconList.Values)
		{
			// Starts texture loads for every icon in the list, including ones kept from earlier
			// calls.
			icon.startTextureUpdateLoad();
		}

		yield return null;
	}

	private void Update()
	{
		foreach (MemoryIcon memory in memoryIconList.Values)
		{
			if (memory.additionEffect == null)
			{
				continue;
			}

			// Runs every frame: an effect shows only while its icon's world y is within -1.5 to
			// 1.5. For example, y = 2 hides it and y = 0.3 shows it.
			if (memory.transform.position.y < -1.5f)
			{
				memory.additionEffect.gameObject.SetActive(false);
			}
			else if (memory.transform.position.y > 1.5f)
			{
				memory.additionEffect.gameObject.SetActive(false);
			}
			else
			{
				memory.additionEffect.gameObject.SetActive(true);
			}
		}
	}

	public void openWindow()
	{
		gameObject.SetActive(true);

		foreach (MemoryIcon icon in memoryIconList.Values)
		{
			icon.gameObject.SetActive(true);
		}

		Sort(sortType); 
		memoryListGrid.RePosition();

		// Refreshes the count label from the global memory list and the box capacity.
		setMemoryCount(AppMgr.memoryDataList.Count, AppMgr.userData.memoryBoxValue);
	}

	public void setMemoryCount(int _nowCount, int _maxCount)
	{
		memoryCountLabel.text = _nowCount.ToString() + "/" + _maxCount.ToString();
		
		// Counts above 9999 are capped in the text; for example, 12000 with capacity 300 shows
		// "9999+/300".
		if (_nowCount > 9999)
		{
			memoryCountLabel.text = 9999 + "+/" + _maxCount.ToString();
		}
	}

	public void RenewIcon (int userMemoryID)
	{
		foreach(MemoryIcon memory in memoryIconList.Values)
		{
			if (memory.GetMemoryData().userMemoryID == userMemoryID)
			{
				// Reloads the texture and refreshes the addition and level of the matching icon.
				StartCoroutine(memory.loadMemoryTexture(memory.GetMemoryData().userMemoryID));
				memory.updateAdditionView();
				memory.updateLvView();
			}
		}
	}

	public void DisableIcon (int userMemoryId)
	{
		// The keys are copied first because removing entries while enumerating the Dictionary
		// would throw.
		int[] key = new int[memoryIconList.Count];
		memoryIconList.Keys.CopyTo(key, 0);
		foreach(int i in key)
		{
			if (memoryIconList[i].GetMemoryData().userMemoryID == userMemoryId)
			{
				memoryIconList[i].transform.parent = null;
				memoryIconList[i].gameObject.SetActive(false);
				memoryIconList.Remove(i);
			}
		}
	}

	public void rePosition()
	{
		Sort(sortType);
	}
	#region ボタンの処理
	public void OnTapMemoryIcon()
	{
		// NGUI sets UIButton.current during the click. The tapped icon's ID goes to the manager,
		// and the reversed tween slides the list out.
		MemoryIcon icon = UIButton.current.GetComponent<MemoryIcon>();
		memoryMgr.OnSelectTargetMemory(icon.GetMemoryData().userMemoryID);

		tweenPosition.PlayReverse();
	}

	public void tweenPlayForward()
	{
		tweenPosition.PlayForward();
	}

	private void DispChange(MemoryMixDef.DispType dispType)
	{
		foreach (MemoryIcon icon in memoryIconList.Values)
		{
			icon.dispChange(dispType);
		}
	}

	/// <summary>
	/// 並び替え
	/// </summary>
	private void OnSortBtn()
	{
		// The popup is built once and reused; its options cover TOTAL up to MAX, leaving out
		// SCHOOL.
		if(popupSort == null)
		{
			Dictionary<SortDef.SortType, string> sortMethod = new Dictionary<SortDef.SortType, string>();
			for (SortDef.SortType i = SortDef.SortType.TOTAL; i < SortDef.SortType.MAX; i++)
			{
				switch (i)
				{
				case SortDef.SortType.SCHOOL:
					continue;
				}
				sortMethod.Add(i, SortDef.SORT_NAME[(int)i]);
			}
			popupSort = PopUpSort.createInstance(memoryMgr.objNGUIRoot.transform, SortDef.SORT_NAME[0], SortDef.SortType.TOTAL, 17);
			popupSort.setInfo(sortMethod, DecisionSortBtn);
		}
		popupSort.openPopup();
	}

	private void DecisionSortBtn()
	{
		// Reads the choice from PopUpSort's static nowSortType.
		sortType = PopUpSort.nowSortType;
		Sort(sortType);
	}

	public void Sort(SortDef.SortType type = SortDef.SortType.LV)
	{
		// The grid orders its children with CompareSortFunction, which reads the sortType field.
		memoryListGrid.customSort = CompareSortFunction;
		memoryListGrid.RePosition();

		sortBtnLabel.text = string.Format(SortDef.CHANGE_VIEW_TEXT, SortDef.SORT_NAME[(int)sortType]);
	}

	/// <summary>ソートの計算</summary>
	private int CompareSortFunction(Transform a, Transform b)
	{
		// Children without the icon prefix sort ahead of icons; when neither has it, a goes first.
		if (a.name.IndexOf(sortDefaultName) == -1)
		{
			return -1;
		}
		else if (b.name.IndexOf(sortDefaultName) == -1)
		{
			return 1;
		}

		MemoryIcon icon1 = a.GetComponent<MemoryIcon>();
		MemoryIcon icon2 = b.GetComponent<MemoryIcon>();

		MemoryData data1 = icon1.GetMemoryData();
		MemoryData data2 = icon2.GetMemoryData();

		switch (sortType)
		{
		case SortDef.SortType.TOTAL:
			return SortCaluculation.CompareByTotal(data1, data2);
		case SortDef.SortType.LV:
			return SortCaluculation.CompareByLevel(data1, data2);
		case SortDef.SortType.RARITY:
			return SortCaluculation.CompareByRarity(data1, data2);
		case SortDef.SortType.GET:
			return SortCaluculation.CompareByGet(data1, data2);
		case SortDef.SortType.FAVORITE:
			return SortCaluculation.CompareByFavorite(icon1, icon2, data1, data2);
		case SortDef.SortType.SERVE:
			return SortCaluculation.CompareByServe(data1, data2);
		case SortDef.SortType.RECEIVE:
			return SortCaluculation.CompareByReceive(data1, data2);
		case SortDef.SortType.TOSS:
			return SortCaluculation.CompareByToss(data1, data2);
		case SortDef.SortType.SPIKE:
			return SortCaluculation.CompareBySpike(data1, data2);
		case SortDef.SortType.BLOCK:
			return SortCaluculation.CompareByBlock(data1, data2);
		case SortDef.SortType.POW:
			return SortCaluculation.CompareByPow(data1, data2);
		case SortDef.SortType.SPD:
			return SortCaluculation.CompareBySpd(data1, data2);
		case SortDef.SortType.TEC:
			return SortCaluculation.CompareByTec(data1, data2);
		case SortDef.SortType.BRN:
			return SortCaluculation.CompareByBrn(data1, data2);
		case SortDef.SortType.STM:
			return SortCaluculation.CompareByStm(data1, data2);
		case SortDef.SortType.JMP:
			return SortCaluculation.CompareByJmp(data1, data2);
		case SortDef.SortType.ID:
			return SortCaluculation.CompareByCharacterId(data1, data2);
		// Unlisted sort types compare as equal.
		default:
			return 0;
		}

	}
	#endregion

	/// <summary>
	/// ボタンが押された時の挙動
	/// </summary>
	public void tapBtn()
	{
		// Dispatch is by the tapped button's GameObject name; only "SortBtn" does anything.
		switch (UIButton.current.name)
		{
		case "SortBtn":
			OnSortBtn();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// ソート後のメモリデータを取得
	/// </summary>
	public static List<MemoryData> getSortMmeoryList()
	{
		// Copies the global memory values into a new list sorted by level, leaving the source
		// collection unchanged.
		List<MemoryData> memoryList = new List<MemoryData>();
		foreach(MemoryData mem in AppMgr.memoryDataList.Values)
		{
			memoryList.Add(mem);
		}
		memoryList.Sort(SortCaluculation.CompareByLevel);
		return memoryList;
	}
}

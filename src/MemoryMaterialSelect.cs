/*
 * Runs the list where the player picks up to five memories as mix materials. InitOrganizeScene
 * must run first: it caches the labels and grid, builds the back button and creates the selection
 * manager. createMemoryIcons fills memoryIconList, keyed by userMemoryID. openWindow refreshes
 * equip and lock marks, sorts the grid and slides the panel in. Each selection change goes through
 * materialSelMgr and then ComputeExp, which sends the selected IDs to MemoryMixMgr and shows the
 * experience gained. OK and back send the final list and slide the panel out; when that tween
 * ends, the manager is notified.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MemoryMaterialSelect : MonoBehaviour
{
	/// <summary>
	/// Keyed by userMemoryID, so each user memory has at most one icon.
	/// </summary>
	private Dictionary<int, MemoryIcon> memoryIconList = new Dictionary<int, MemoryIcon>();

	private MyGrid memoryListGrid;

	private GameObject backBtn;

	private TweenPosition tweenPosition;

	private UILabel memoryCountLabel;

	private UILabel sortBtnLabel;

	private UILabel clearBtnLabel;

	private UILabel okBtnLabel;

	private UILabel selNumLabel;

	private UILabel expLabel;

	private MemoryMixMgr memoryMgr;

	private MemoryMaterialSelectListMgr materialSelMgr;

	public SortDef.SortType sortType = SortDef.SortType.LV;

	private PopUpSort popupSort;

	/// <summary>
	/// Name prefix of every memory icon; CompareSortFunction uses it to tell icons apart from other
	/// grid children.
	/// </summary>
	private string sortDefaultName = "MemoryIcon";

	public int GetMatCnt()
	{
		return materialSelMgr.GetUserMomoryIDList().Count;
	}

	public void InitOrganizeScene(MemoryMixMgr memMgr)
	{
		memoryMgr = memMgr;
		memoryListGrid = base.gameObject.transform.FindChild("MemoryMaterialSelectListWindow/ScrollView/Grid").GetComponent<MyGrid>();
		memoryCountLabel = base.gameObject.transform.FindChild("MemoryMaterialSelectListWindow/MemoryCount/Value").GetComponent<UILabel>();
		sortBtnLabel = base.gameObject.transform.FindChild("MemoryMaterialSelectListWindow/SortBtn/Label").GetComponent<UILabel>();
		clearBtnLabel = base.gameObject.transform.FindChild("MemoryMaterialSelectListWindow/ClearBtn/Label").GetComponent<UILabel>();
		okBtnLabel = base.gameObject.transform.FindChild("MemoryMaterialSelectListWindow/OkBtn/Label").GetComponent<UILabel>();
		tweenPosition = base.gameObject.transform.FindChild("MemoryMaterialSelectListWindow").GetComponent<TweenPosition>();
		selNumLabel = base.gameObject.transform.FindChild("MemoryMaterialSelectListWindow/SelNumBG/SelValue").GetComponent<UILabel>();
		expLabel = base.gameObject.transform.FindChild("MemoryMaterialSelectListWindow/SelNumBG/ExpValue").GetComponent<UILabel>();
		base.gameObject.SetActive(false);
		// The back button later becomes a child of the grid in openWindow, where the sort places
		// it ahead of the icons because its name lacks the icon prefix.
		backBtn = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/MemoryMix/MemorySelectBackBtn"));
		backBtn.SetActive(false);
		UIButton component = backBtn.gameObject.GetComponent<UIButton>();
		EventDelegate.Add(component.onClick, OnBackSelectBtn);
		sortBtnLabel.text = string.Format(SortDef.CHANGE_VIEW_TEXT, SortDef.SORT_NAME[(int)sortType]);
		okBtnLabel.text = "OK";
		clearBtnLabel.text = "選択\nクリア";
		selNumLabel.text = "0";
		// Placeholder text until ComputeExp writes the actual experience value.
		expLabel.text = "0/" + 5;
		materialSelMgr = new MemoryMaterialSelectListMgr();
	}

	public IEnumerator createMemoryIcon(MemoryData memoryData, int count)
	{
		MemoryIcon memoryIcon = MemoryIcon.createInstance(memoryListGrid.transform, Vector3.zero, Vector3.one, memoryData, MemoryIconDef.FrameType.CROSS, memoryMgr);
		memoryIcon.startTextureUpdateLoad();
		memoryIcon.dragScrollView.enabled = true;
		memoryIcon.updateAdditionView();
		// The counter suffix keeps names unique, and the shared prefix marks the object as an icon
		// for sorting.
		memoryIcon.name = sortDefaultName + count;
		UIButton button = memoryIcon.gameObject.GetComponent<UIButton>();
		EventDelegate.Add(button.onClick, OnTapMemoryIcon);
		memoryIconList.Add(memoryIcon.GetMemoryData().userMemoryID, memoryIcon);
		yield return 0;
	}

	private void Update()
	{
		// Turns on addition effects only for icons whose world y lies between -1.5 and 1.5. Icons
		// scrolled beyond that band are turned off.
		foreach (MemoryIcon value in memoryIconList.Values)
		{
			if (value == null || value.additionEffect == null)
			{
				continue;
			}
			if (value.transform.position.y < -1.5f)
			{
				value.additionEffect.gameObject.SetActive(false);
				continue;
			}
			if (value.transform.position.y > 1.5f)
			{
				value.additionEffect.gameObject.SetActive(false);
				continue;
			}
			value.additionEffect.gameObject.SetActive(true);
		}
	}

	public void createMemoryIcons()
	{
		int num = 0;
		foreach (MemoryData memory in AppMgr.memoryDataList.Values)
		{
			// ID 0 is skipped because it does not stand for a user memory in this list.
			if (memory.userMemoryID == 0)
			{
				continue;
			}
			// An icon that already exists is rebuilt only if its memory is in
			// PresentBox.autoMixMemoryIdList. All other existing icons are left unchanged.
			if (memoryIconList.ContainsKey(memory.userMemoryID) && !PresentBox.autoMixMemoryIdList.Contains(memory.userMemoryID))
			{
				continue;
			}
			if (memoryIconList.ContainsKey(memory.userMemoryID))
			{
				memoryIconList[memory.userMemoryID].init(memory);
			}
			else
			{
				AssetLoader.Instance.StartCoroutine(createMemoryIcon(memory, num));
			}
			// Incremented for both rebuilt and new icons, so name suffixes follow the order of
			// memoryDataList.
			num++;
		}
	}

	public IEnumerator coroutineInit()
	{
		createMemoryIcons();
		Sort();
		memoryListGrid.RePosition();
		yield return 0;
	}

	public void openWindow()
	{
		// Removes a callback left by an earlier close, so the opening tween does not report a
		// finished close.
		EventDelegate.Remove(tweenPosition.onFinished, OnTweenFinished);
		base.gameObject.SetActive(true);
		backBtn.SetActive(true);
		backBtn.transform.parent = memoryListGrid.transform;
		backBtn.transform.localScale = Vector3.one;
		setMemoryCount(AppMgr.memoryDataList.Count, AppMgr.userData.memoryBoxValue);
		foreach (MemoryIcon value in memoryIconList.Values)
		{
			value.gameObject.SetActive(true);
			value.setEquipIcon(true);
			value.setEquipIconDispCtl(false);
			bool flag = false;
			// Scans every character's equipped IDs and marks the matching memory as equipped. The
			// flag records whether any character has it equipped.
			foreach (CharaData chara in AppMgr.charaDataList.Values)
			{
				foreach (int memoryID in chara.MemoryIDList)
				{
					MemoryData memoryData = AppMgr.memoryDataList[memoryID];
					if (memoryData.userMemoryID == value.GetMemoryData().userMemoryID)
					{
						memoryData.isEquipment = true;
						value.setEquipIcon(true);
						flag = true;
					}
				}
			}
			// Locked memories show a lock and a tinted equip mark, and their button is turned off
			// so they cannot be selected.
			if (value.GetMemoryData().isLock)
			{
				value.setEquipIcon(true);
				if (!flag)
				{
					value.setEquipIconDispCtl(false);
				}
				value.setLockIcon(true);
				value.setEquipIconColor(true);
				value.GetComponent<UIButton>().enabled = false;
			}
			// The memory being powered up cannot also be one of its own materials.
			if (memoryMgr.GetTargetMemoryUserId() == value.GetMemoryData().userMemoryID)
			{
				value.setEquipIconColor(true);
				value.GetComponent<UIButton>().enabled = false;
			}
		}
		Sort(sortType);
		memoryListGrid.RePosition();
		tweenPosition.PlayForward();
		ComputeExp();
	}

	public void setMemoryCount(int _nowCount, int _maxCount)
	{
		memoryCountLabel.text = _nowCount + "/" + _maxCount;
		// Large counts are capped for display; for example 12000 and 500 show as "9999+/500".
		if (_nowCount > 9999)
		{
			memoryCountLabel.text = 9999 + "+/" + _maxCount;
		}
	}

	public void RenewIcon(int userMemoryID)
	{
		foreach (MemoryIcon value in memoryIconList.Values)
		{
			if (value.GetMemoryData().userMemoryID == userMemoryID)
			{
				AssetLoader.Instance.StartCoroutine(value.loadMemoryTexture(value.GetMemoryData().userMemoryID));
				value.updateAdditionView();
				value.updateLvView();
			}
		}
	}

	public void DisableIcon(int userMemoryId)
	{
		// The keys are copied first because removing from the dictionary while enumerating it
		// would throw.
		int[] array = new int[memoryIconList.Count];
		memoryIconList.Keys.CopyTo(array, 0);
		foreach (int num in array)
		{
			if (memoryIconList[num].GetMemoryData().userMemoryID == userMemoryId)
			{
				// The icon is detached from the grid so it no longer counts in the layout, then
				// hidden and dropped from the dictionary.
				memoryIconList[num].transform.parent = null;
				memoryIconList[num].gameObject.SetActive(false);
				memoryIconList.Remove(num);
			}
		}
	}

	public void OnTapMemoryIcon()
	{
		// UIButton.current is the button that raised this click. If five materials are already
		// chosen, Add refuses and the icon stays unselected.
		MemoryIcon component = UIButton.current.GetComponent<MemoryIcon>();
		if (component.isSelected())
		{
			materialSelMgr.Remove(component);
		}
		else
		{
			materialSelMgr.Add(component);
		}
		ComputeExp();
	}

	public void OnBackSelectBtn()
	{
		materialSelMgr.RemoveLastSelected();
		ComputeExp();
	}

	public void OnClearBtn()
	{
		materialSelMgr.Clear();
		ComputeExp();
	}

	private void ComputeExp()
	{
		int count = materialSelMgr.GetUserMomoryIDList().Count;
		// Shows the selection count out of the five-slot limit.
		selNumLabel.text = count + "/" + 5;
		if (!(memoryMgr != null))
		{
			return;
		}
		// Skips the experience work while the label is hidden.
		if (!expLabel.gameObject.activeInHierarchy)
		{
			return;
		}
		memoryMgr.OnMemoryMaterialSelect(materialSelMgr.GetUserMomoryIDList());
		int getExp = memoryMgr.computeGetExp();
		expLabel.text = getExp.ToString();
		// Stops any earlier campaign callback on this label, so an outdated value cannot overwrite
		// the new one.
		expLabel.StopAllCoroutines();
		expLabel.StartCoroutine(AppMgr.setCallBackOnCampaignStatusChanged(delegate(SurfDef.CampaignData campaignData)
		{
			if (getExp != 0)
			{
				// During a campaign the label shows the base and boosted values, with the boosted
				// one in an NGUI colour tag. For example, 100 experience at a rate of 1.5 shows
				// "100→[F57200]150[-]".
				expLabel.text = $"{getExp}→[F57200]{Mathf.Floor((float)getExp * campaignData.mixExpRate)}[-]";
			}
		}, delegate
		{
			expLabel.text = $"{getExp}";
		}, false));
	}

	private void OnOKBtn()
	{
		if (memoryMgr != null)
		{
			memoryMgr.OnMemoryMaterialSelected(materialSelMgr.GetUserMomoryIDList());
		}
		EventDelegate.Add(tweenPosition.onFinished, OnTweenFinished);
		tweenPosition.PlayReverse();
	}

	public void OnBackBtn()
	{
		// Clears the selection first, so the manager receives an empty material list.
		OnClearBtn();
		if (memoryMgr != null)
		{
			memoryMgr.OnMemoryMaterialSelected(materialSelMgr.GetUserMomoryIDList());
		}
		EventDelegate.Add(tweenPosition.onFinished, OnTweenFinished);
		tweenPosition.PlayReverse();
	}

	private void DispChange(MemoryMixDef.DispType dispType)
	{
		foreach (MemoryIcon value in memoryIconList.Values)
		{
			value.dispChange(dispType);
		}
	}

	private void OnSortBtn()
	{
		// The popup is built on first use and reused afterwards.
		if (!(popupSort != null))
		{
			Dictionary<SortDef.SortType, string> dictionary = new Dictionary<SortDef.SortType, string>();
			// Lists each sort type from TOTAL up to value 17, except SCHOOL.
			for (SortDef.SortType sortType = SortDef.SortType.TOTAL; (int)sortType < 18; sortType++)
			{
				switch (sortType)
				{
				case SortDef.SortType.SCHOOL:
					continue;
				}
				dictionary.Add(sortType, SortDef.SORT_NAME[(int)sortType]);
			}
			popupSort = PopUpSort.createInstance(memoryMgr.objNGUIRoot.transform, SortDef.SORT_NAME[0], SortDef.SortType.TOTAL, 17);
			popupSort.setInfo(dictionary, DecisionSortBtn, null);
		}
		popupSort.openPopup();
	}

	private void DecisionSortBtn()
	{
		sortType = PopUpSort.nowSortType;
		Sort(sortType);
	}

	public void RemoveMaterialMemory()
	{
		materialSelMgr.Clear();
	}

	public void Sort(SortDef.SortType type = SortDef.SortType.LV)
	{
		// The grid's custom sort always calls CompareSortFunction, which orders by the sortType
		// field. The button label also shows that field.
		memoryListGrid.customSort = CompareSortFunction;
		memoryListGrid.RePosition();
		sortBtnLabel.text = string.Format(SortDef.CHANGE_VIEW_TEXT, SortDef.SORT_NAME[(int)sortType]);
	}

	private int CompareSortFunction(Transform a, Transform b)
	{
		// Children without the icon prefix, such as the back button, are put first.
		if (a.name.IndexOf(sortDefaultName) == -1)
		{
			return -1;
		}
		if (b.name.IndexOf(sortDefaultName) == -1)
		{
			return 1;
		}
		MemoryIcon component = a.GetComponent<MemoryIcon>();
		MemoryIcon component2 = b.GetComponent<MemoryIcon>();
		MemoryData memoryData = component.GetMemoryData();
		MemoryData memoryData2 = component2.GetMemoryData();
		switch (sortType)
		{
		case SortDef.SortType.TOTAL:
			return SortCaluculation.CompareByTotal(memoryData, memoryData2);
		case SortDef.SortType.LV:
			return SortCaluculation.CompareByLevel(memoryData, memoryData2);
		case SortDef.SortType.RARITY:
			return SortCaluculation.CompareByRarity(memoryData, memoryData2);
		case SortDef.SortType.GET:
			return SortCaluculation.CompareByGet(memoryData, memoryData2);
		case SortDef.SortType.FAVORITE:
			return SortCaluculation.CompareByFavorite(component, component2, memoryData, memoryData2);
		case SortDef.SortType.SERVE:
			return SortCaluculation.CompareByServe(memoryData, memoryData2);
		case SortDef.SortType.RECEIVE:
			return SortCaluculation.CompareByReceive(memoryData, memoryData2);
		case SortDef.SortType.TOSS:
			return SortCaluculation.CompareByToss(memoryData, memoryData2);
		case SortDef.SortType.SPIKE:
			return SortCaluculation.CompareBySpike(memoryData, memoryData2);
		case SortDef.SortType.BLOCK:
			return SortCaluculation.CompareByBlock(memoryData, memoryData2);
		case SortDef.SortType.POW:
			return SortCaluculation.CompareByPow(memoryData, memoryData2);
		case SortDef.SortType.SPD:
			return SortCaluculation.CompareBySpd(memoryData, memoryData2);
		case SortDef.SortType.TEC:
			return SortCaluculation.CompareByTec(memoryData, memoryData2);
		case SortDef.SortType.BRN:
			return SortCaluculation.CompareByBrn(memoryData, memoryData2);
		case SortDef.SortType.STM:
			return SortCaluculation.CompareByStm(memoryData, memoryData2);
		case SortDef.SortType.JMP:
			return SortCaluculation.CompareByJmp(memoryData, memoryData2);
		case SortDef.SortType.ID:
			return SortCaluculation.CompareByCharacterId(memoryData, memoryData2);
		// Sort types with no case here count as equal.
		default:
			return 0;
		}
	}

	public void OnTweenFinished()
	{
		memoryMgr.OnMaterialSelectTweenFinished();
	}

	public void tapBtn()
	{
		// The shared handler for the sort, OK and clear buttons, chosen by the clicked button's
		// name.
		switch (UIButton.current.name)
		{
		case "SortBtn":
			OnSortBtn();
			break;
		case "OkBtn":
			OnOKBtn();
			break;
		case "ClearBtn":
			OnClearBtn();
			break;
		}
	}
}

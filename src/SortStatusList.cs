/*
 * Orders a grid of character icons by a chosen stat. Callers fill the list through ListClear and
 * addCharacterList and register the grid and name prefix with setObject. Sort then installs one of
 * the Compare methods as the grid's customSort and calls RePosition. Each comparer maps an icon
 * Transform back to its CharaData by removing the prefix from the object's name and parsing what
 * is left as a list index, so icon names and list order must stay in step. TapSortBtn turns a
 * button tap into a sort type, sorts, and hides this panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SortStatusList : MonoBehaviour
{
	/// <summary>
	/// Set only by setObject; Sort dereferences it, so setObject must run before any sort.
	/// </summary>
	private MyGrid Grid;

	/// <summary>
	/// Remembered between calls: a "SortButton" tap, an unrecognised button name, or Sort(NULL_MAX)
	/// re-applies whatever is stored here.
	/// </summary>
	private SortDef.SortType sortType = SortDef.SortType.LV;

	/// <summary>
	/// Prefix shared by the icon object names; a child named prefix + "3" is read as list entry 3.
	/// </summary>
	private string defaultName = string.Empty;

	private static Dictionary<string, int> vo;

	/// <summary>
	/// Position in this list is the number that follows the prefix in an icon's name, so entries
	/// must be added in the same order the icons were numbered.
	/// </summary>
	private List<CharaData> IconStatusList = new List<CharaData>();
	/// <summary>
	/// Must be called before Sort or any tap, since both use Grid and defaultName.
	/// </summary>
	public void setObject(MyGrid grid, string defaultname)
	{
		this.Grid = grid;
		this.defaultName = defaultname;
	}

	/// <summary>
	/// Clearing without rebuilding the icons leaves their names pointing past the end of the list,
	/// and the comparers would then throw when indexing it.
	/// </summary>
	public void ListClear()
	{
		this.IconStatusList.Clear();
	}

	/// <summary>
	/// The new entry's index is the list count before the add, which is the number its icon's name
	/// must carry.
	/// </summary>
	public void addCharacterList(CharaData character)
	{
		this.IconStatusList.Add(character);
	}

	/// <summary>
	/// Reads the name of the NGUI button that fired the current event; the cancel button hides the
	/// panel without touching the order.
	/// </summary>
	public void TapSortBtn()
	{
		string name = UIButton.current.name;
		switch (name)
		{
		case "SortCancelBtn":
			base.gameObject.SetActive(false);
			return;
		case "SortButton":
			break;
		case "SortLevel":
			this.sortType = SortDef.SortType.LV;
			break;
		case "SortPOW":
			this.sortType = SortDef.SortType.POW;
			break;
		case "SortSPD":
			this.sortType = SortDef.SortType.SPD;
			break;
		case "SortTEC":
			this.sortType = SortDef.SortType.TEC;
			break;
		case "SortBRN":
			this.sortType = SortDef.SortType.BRN;
			break;
		case "SortSTM":
			this.sortType = SortDef.SortType.STM;
			break;
		case "SortJMP":
			this.sortType = SortDef.SortType.JMP;
			break;
		default:
			break;
		}
		// Sorting happens before the panel is hidden, so the grid is already reordered when the
		// sort menu closes.
		this.Sort(this.sortType);
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// With no argument this sorts by TOTAL; NULL_MAX keeps the stored sortType instead of
	/// replacing it, and a stored type that matches no case below leaves the grid's previous
	/// customSort in place.
	/// </summary>
	public void Sort(SortDef.SortType type = SortDef.SortType.TOTAL)
	{
		if (type != SortDef.SortType.NULL_MAX)
		{
			this.sortType = type;
		}
		switch (this.sortType)
		{
		case SortDef.SortType.LV:
			this.Grid.customSort = new Comparison<Transform>(this.CompareByLevel);
			break;
		case SortDef.SortType.SERVE:
			this.Grid.customSort = new Comparison<Transform>(this.CompareByServe);
			break;
		case SortDef.SortType.RECEIVE:
			this.Grid.customSort = new Comparison<Transform>(this.CompareByReceive);
			break;
		case SortDef.SortType.TOSS:
			this.Grid.customSort = new Comparison<Transform>(this.CompareByToss);
			break;
		case SortDef.SortType.SPIKE:
			this.Grid.customSort = new Comparison<Transform>(this.CompareBySpike);
			break;
		case SortDef.SortType.BLOCK:
			this.Grid.customSort = new Comparison<Transform>(this.CompareByBlock);
			break;
		case SortDef.SortType.POW:
			this.Grid.customSort = new Comparison<Transform>(this.CompareByPOW);
			break;
		case SortDef.SortType.SPD:
			this.Grid.customSort = new Comparison<Transform>(this.CompareBySPD);
			break;
		case SortDef.SortType.TEC:
			this.Grid.customSort = new Comparison<Transform>(this.CompareByTEC);
			break;
		case SortDef.SortType.BRN:
			this.Grid.customSort = new Comparison<Transform>(this.CompareByBRN);
			break;
		case SortDef.SortType.STM:
			this.Grid.customSort = new Comparison<Transform>(this.CompareBySTM);
			break;
		case SortDef.SortType.JMP:
			this.Grid.customSort = new Comparison<Transform>(this.CompareByJMP);
			break;
		case SortDef.SortType.TOTAL:
			this.Grid.customSort = new Comparison<Transform>(this.CompareByTOTAL);
			break;
		case SortDef.SortType.SCHOOL:
			this.Grid.customSort = new Comparison<Transform>(this.CompareBySchool);
			break;
		}
		// Runs even when no case matched, so the grid is laid out again with whichever comparer it
		// already had.
		this.Grid.RePosition();
	}

	/// <summary>
	/// Higher levels come first because the result is b minus a: a at level 10 and b at level 25
	/// give 15, placing a after b.
	/// </summary>
	private int CompareByLevel(Transform a, Transform b)
	{
		// Children whose names lack the prefix are pushed to the front; a is checked first, so two
		// such children each compare as -1 against the other.
		if (a.name.IndexOf(this.defaultName) == -1)
		{
			return -1;
		}
		if (b.name.IndexOf(this.defaultName) == -1)
		{
			return 1;
		}
		// With prefix "Icon", a child named "Icon12" becomes "12" and reads list entry 12; any
		// other text left after the prefix is removed makes int.Parse throw.
		int index = int.Parse(a.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus = this.IconStatusList[index].totalStatus;
		index = int.Parse(b.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus2 = this.IconStatusList[index].totalStatus;
		int num = 0;
		num = totalStatus2.lv - totalStatus.lv;
		return num;
	}

	private int CompareByServe(Transform a, Transform b)
	{
		if (a.name.IndexOf(this.defaultName) == -1)
		{
			return -1;
		}
		if (b.name.IndexOf(this.defaultName) == -1)
		{
			return 1;
		}
		int index = int.Parse(a.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus = this.IconStatusList[index].totalStatus;
		index = int.Parse(b.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus2 = this.IconStatusList[index].totalStatus;
		int num = 0;
		// The difference is cast to int, so if these getters return fractional values, gaps
		// smaller than 1 truncate to 0 and those two icons compare as equal.
		num = (int)(totalStatus2.getServeStatus() - totalStatus.getServeStatus());
		return num;
	}

	private int CompareByReceive(Transform a, Transform b)
	{
		if (a.name.IndexOf(this.defaultName) == -1)
		{
			return -1;
		}
		if (b.name.IndexOf(this.defaultName) == -1)
		{
			return 1;
		}
		int index = int.Parse(a.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus = this.IconStatusList[index].totalStatus;
		index = int.Parse(b.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus2 = this.IconStatusList[index].totalStatus;
		int num = 0;
		// Same descending pattern as serve, with the same truncation of fractional differences.
		num = (int)(totalStatus2.getReceiveStatus() - totalStatus.getReceiveStatus());
		return num;
	}

	private int CompareByToss(Transform a, Transform b)
	{
		if (a.name.IndexOf(this.defaultName) == -1)
		{
			return -1;
		}
		if (b.name.IndexOf(this.defaultName) == -1)
		{
			return 1;
		}
		int index = int.Parse(a.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus = this.IconStatusList[index].totalStatus;
		index = int.Parse(b.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus2 = this.IconStatusList[index].totalStatus;
		int num = 0;
		num = (int)(totalStatus2.getTossStatus() - totalStatus.getTossStatus());
		return num;
	}

	private int CompareBySpike(Transform a, Transform b)
	{
		if (a.name.IndexOf(this.defaultName) == -1)
		{
			return -1;
		}
		if (b.name.IndexOf(this.defaultName) == -1)
		{
			return 1;
		}
		int index = int.Parse(a.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus = this.IconStatusList[index].totalStatus;
		index = int.Parse(b.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus2 = this.IconStatusList[index].totalStatus;
		int num = 0;
		// A spike value of 40.5 against 40.0 would give 0.5, truncated to 0, so the two keep no
		// defined order.
		num = (int)(totalStatus2.getSpikeStatus() - totalStatus.getSpikeStatus());
		return num;
	}

	private int CompareByBlock(Transform a, Transform b)
	{
		if (a.name.IndexOf(this.defaultName) == -1)
		{
			return -1;
		}
		if (b.name.IndexOf(this.defaultName) == -1)
		{
			return 1;
		}
		int index = int.Parse(a.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus = this.IconStatusList[index].totalStatus;
		index = int.Parse(b.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus2 = this.IconStatusList[index].totalStatus;
		int num = 0;
		num = (int)(totalStatus2.getBlockStatus() - totalStatus.getBlockStatus());
		return num;
	}

	private int CompareByPOW(Transform a, Transform b)
	{
		if (a.name.IndexOf(this.defaultName) == -1)
		{
			return -1;
		}
		if (b.name.IndexOf(this.defaultName) == -1)
		{
			return 1;
		}
		int index = int.Parse(a.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus = this.IconStatusList[index].totalStatus;
		index = int.Parse(b.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus2 = this.IconStatusList[index].totalStatus;
		int num = 0;
		// Integer fields are subtracted directly, so ordering is descending and exact.
		num = totalStatus2.power - totalStatus.power;
		return num;
	}

	private int CompareBySPD(Transform a, Transform b)
	{
		if (a.name.IndexOf(this.defaultName) == -1)
		{
			return -1;
		}
		if (b.name.IndexOf(this.defaultName) == -1)
		{
			return 1;
		}
		int index = int.Parse(a.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus = this.IconStatusList[index].totalStatus;
		index = int.Parse(b.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus2 = this.IconStatusList[index].totalStatus;
		int num = 0;
		num = totalStatus2.speed - totalStatus.speed;
		return num;
	}

	private int CompareByTEC(Transform a, Transform b)
	{
		if (a.name.IndexOf(this.defaultName) == -1)
		{
			return -1;
		}
		if (b.name.IndexOf(this.defaultName) == -1)
		{
			return 1;
		}
		int index = int.Parse(a.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus = this.IconStatusList[index].totalStatus;
		index = int.Parse(b.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus2 = this.IconStatusList[index].totalStatus;
		int num = 0;
		// Technique, descending: 30 against 45 gives 15, so a goes after b.
		num = totalStatus2.technique - totalStatus.technique;
		return num;
	}

	private int CompareByBRN(Transform a, Transform b)
	{
		if (a.name.IndexOf(this.defaultName) == -1)
		{
			return -1;
		}
		if (b.name.IndexOf(this.defaultName) == -1)
		{
			return 1;
		}
		int index = int.Parse(a.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus = this.IconStatusList[index].totalStatus;
		index = int.Parse(b.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus2 = this.IconStatusList[index].totalStatus;
		int num = 0;
		num = totalStatus2.brain - totalStatus.brain;
		return num;
	}

	private int CompareBySTM(Transform a, Transform b)
	{
		if (a.name.IndexOf(this.defaultName) == -1)
		{
			return -1;
		}
		if (b.name.IndexOf(this.defaultName) == -1)
		{
			return 1;
		}
		int index = int.Parse(a.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus = this.IconStatusList[index].totalStatus;
		index = int.Parse(b.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus2 = this.IconStatusList[index].totalStatus;
		int num = 0;
		// Compares the maximum stamina, not any current stamina value.
		num = totalStatus2.staminaMax - totalStatus.staminaMax;
		return num;
	}

	private int CompareByJMP(Transform a, Transform b)
	{
		if (a.name.IndexOf(this.defaultName) == -1)
		{
			return -1;
		}
		if (b.name.IndexOf(this.defaultName) == -1)
		{
			return 1;
		}
		int index = int.Parse(a.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus = this.IconStatusList[index].totalStatus;
		index = int.Parse(b.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus2 = this.IconStatusList[index].totalStatus;
		int num = 0;
		// Jump, descending by the raw field difference.
		num = totalStatus2.jump - totalStatus.jump;
		return num;
	}

	private int CompareByTOTAL(Transform a, Transform b)
	{
		if (a.name.IndexOf(this.defaultName) == -1)
		{
			return -1;
		}
		if (b.name.IndexOf(this.defaultName) == -1)
		{
			return 1;
		}
		int index = int.Parse(a.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus = this.IconStatusList[index].totalStatus;
		index = int.Parse(b.name.Replace(this.defaultName, string.Empty));
		Character.Status totalStatus2 = this.IconStatusList[index].totalStatus;
		int num = 0;
		// The comparer used by a plain Sort() call, ranking by totalPower from highest to lowest.
		num = totalStatus2.totalPower - totalStatus.totalPower;
		return num;
	}

	/// <summary>
	/// Unlike the stat comparers this one is ascending (a minus b), with masterCharaId breaking
	/// ties.
	/// </summary>
	private int CompareBySchool(Transform a, Transform b)
	{
		if (a.name.IndexOf(this.defaultName) == -1)
		{
			return -1;
		}
		if (b.name.IndexOf(this.defaultName) == -1)
		{
			return 1;
		}
		int index = int.Parse(a.name.Replace(this.defaultName, string.Empty));
		// Works from the whole CharaData rather than totalStatus, because school and id live on
		// the character record.
		CharaData charaData = this.IconStatusList[index];
		index = int.Parse(b.name.Replace(this.defaultName, string.Empty));
		CharaData charaData2 = this.IconStatusList[index];
		int num = 0;
		num = charaData.schoolType - charaData2.schoolType;
		// Same school falls back to id: ids 105 and 101 give 4, so a goes after b.
		if (num == 0)
		{
			num = charaData.masterCharaId - charaData2.masterCharaId;
		}
		return num;
	}
}

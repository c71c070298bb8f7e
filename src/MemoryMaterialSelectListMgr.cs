/*
 * Keeps the ordered selection of up to five material icons and mirrors it onto the icons as a
 * selected flag and a 1-based order number.
 */
using System.Collections.Generic;
using UnityEngine;

public class MemoryMaterialSelectListMgr : MonoBehaviour
{
	private List<MemoryIcon> userMemoryList = new List<MemoryIcon>();

	public bool Add(MemoryIcon userMomery)
	{
		if (userMemoryList.Count >= 5)
		{
			return false;
		}
		userMemoryList.Add(userMomery);
		userMomery.setSelected(true);
		// The number shown on an icon is its 1-based place in the selection order.
		userMomery.setSelectedNum(userMemoryList.Count);
		return true;
	}

	public bool Remove(MemoryIcon userMomery)
	{
		bool flag = false;
		for (int i = 0; i < userMemoryList.Count; i++)
		{
			if (userMemoryList[i] == userMomery)
			{
				userMemoryList.RemoveAt(i);
				userMomery.setSelected(false);
				flag = true;
				break;
			}
		}
		if (!flag)
		{
			return false;
		}
		// After a removal the remaining icons are renumbered; for example, removing B from A, B, C
		// leaves A as 1 and C as 2.
		for (int j = 0; j < userMemoryList.Count; j++)
		{
			userMemoryList[j].setSelectedNum(j + 1);
		}
		return true;
	}

	public bool RemoveLastSelected()
	{
		int num = userMemoryList.Count - 1;
		if (num < 0)
		{
			return false;
		}
		// The last entry is removed, so the remaining icons keep their numbers.
		MemoryIcon memoryIcon = userMemoryList[num];
		memoryIcon.setSelected(false);
		userMemoryList.RemoveAt(num);
		return true;
	}

	public void Clear()
	{
		for (int i = 0; i < userMemoryList.Count; i++)
		{
			userMemoryList[i].setSelected(false);
		}
		userMemoryList.Clear();
	}

	public List<int> GetUserMomoryIDList()
	{
		// A new list is built on each call, in selection order.
		List<int> list = new List<int>();
		for (int i = 0; i < userMemoryList.Count; i++)
		{
			list.Add(userMemoryList[i].GetMemoryData().userMemoryID);
		}
		return list;
	}
}

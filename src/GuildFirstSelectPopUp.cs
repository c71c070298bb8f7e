/*
 * Popup that lists one school select button for each school with master data, in SCHOOL_COLOR_LIST
 * order. createInstance loads the prefab and attaches it under a parent, open fills the grid and
 * shows it, and close plays the scale tween backwards and hides the popup when the tween ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildFirstSelectPopUp : MonoBehaviour
{
	public UIScrollBar m_scrollBar;
	public UIGrid m_Grid;
	public TweenScale m_TweenScale;

	/// <summary>
	/// Loads the prefab from Resources and resets local position and scale, so the popup sits at
	/// the parent's origin at unit size.
	/// </summary>
	public static GuildFirstSelectPopUp createInstance(Transform _parent)
	{
		string prefabPath = "Prefab/Guild/GuildFirstSelectPopUp";
		GuildFirstSelectPopUp inst = GameObject.Instantiate(Resources.Load<GuildFirstSelectPopUp>(prefabPath)) as GuildFirstSelectPopUp;
		inst.transform.parent = _parent;
		inst.transform.localPosition = Vector3.zero;
		inst.transform.localScale = Vector3.one;

		return inst;
	}

	/*
	 * データを元に一覧を生成して表示する
	 */
	public void open()
	{
		// Buttons are added to the grid on each call; nothing created earlier is removed here.
		foreach(KeyValuePair<int, string> colorKey in GuildDef.SCHOOL_COLOR_LIST)
		{
			if(AppMgr.schoolMasterDataList.ContainsKey(colorKey.Key) == true)
			{
				MasterDataSchool _masterData = AppMgr.schoolMasterDataList[colorKey.Key];
				GuildSchoolSelectBtn _schoolBtn = GuildSchoolSelectBtn.createInstance(m_Grid.transform);
				_schoolBtn.setInfo(_masterData);
			}
		}
		m_Grid.repositionNow = true;
		m_Grid.Reposition();
		m_scrollBar.value = 0f;

		this.gameObject.SetActive(true);
	}

	/*
	 * ポップアップを閉じる
	 */
	public void close()
	{
		m_TweenScale.onFinished.Clear();
		EventDelegate.Add(m_TweenScale.onFinished,
		                  () =>
		                  {
			this.gameObject.SetActive(false);
		});
		m_TweenScale.PlayReverse();
	}
}

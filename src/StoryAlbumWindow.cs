/*
 * One album page for an event. createInstance instantiates the prefab under a parent, and
 * setJsonData reads the event ID and period, labels the page, and creates one StoryAlbumListItem
 * per story inside its scrolling grid, keyed by story ID. The event setters, getStoryName and
 * openLockIcon then act on those items by ID, so they only see items from the last setJsonData
 * call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// ストーリー図鑑ウィンドウ.
/// </summary>
public class StoryAlbumWindow : MonoBehaviour
{
	/// <summary> ヘッダースプライト.</summary>
	public ABSprite headerSprite = null;
	/// <summary> 期間ラベル.</summary>
	public UILabel  trrmLabel = null;
	/// <summary> スクロールビュー.</summary>
	public UIScrollView scrollView = null;
	/// <summary> スクロールバー.</summary>
	public UIScrollBar scrollVar = null;
	/// <summary> グリッド.</summary>
	public UIGrid grid = null;

	/// <summary> ページデータ.</summary>
	public StoryAlbumDef.PageData   pageData = new StoryAlbumDef.PageData();
	///<summary> ストーリーアイテムリスト.</summary>
	private Dictionary<int, StoryAlbumListItem> storyItemList = new Dictionary<int, StoryAlbumListItem>();
	
	/// <summary>
	/// クリエイトインスタンス処理.
	/// </summary>
	/// <param name="parent">parent.</param>
	public static StoryAlbumWindow createInstance(Transform parent)
	{
		string              path = "Prefab/StoryAlbum/Dynamic/StoryAlbumWindow";
		StoryAlbumWindow		ins = Instantiate(Resources.Load<StoryAlbumWindow>(path)) as StoryAlbumWindow;
		ins.transform.parent	= parent;
		ins.transform.localPosition = Vector3.zero;
		ins.transform.localScale = Vector3.one;
		return  ins;
	}


	/// <summary>
	/// Jsonデータ読み込み.
	/// </summary>
	/// <param name="jsonData">Json data.</param>
	public void setJsonData(IDictionary jsonData)
    {
		//ウィンドウのページ情報設定
		pageData.eventID = Convert.ToInt32(jsonData["event_id"]);
		// Convert.ToDateTime parses the string using the current culture.
		pageData.startDate = Convert.ToDateTime(jsonData["start_date"]);
		pageData.endDate = Convert.ToDateTime(jsonData["end_date"]);
		
		IList	 storyDataList = (IList)jsonData["story_list"];

		//ページ内容表示
		headerSprite.spriteName = "SpecialTrainingHeader_" + pageData.eventID;
		// Formats the start and end as month, day, weekday name, and zero-padded hour and minute,
		// so 9:05 becomes "09" and "05". The weekday name is looked up by DayOfWeek, which runs
		// from 0 for Sunday to 6 for Saturday.
		trrmLabel.text = string.Format(StoryAlbumDef.DATE_LABEL, pageData.startDate.Month, pageData.startDate.Day, SurfDef.DAY_WEEK_NAME[(int)pageData.startDate.DayOfWeek], pageData.startDate.Hour.ToString("00"), pageData.startDate.Minute.ToString("00"),
						pageData.endDate.Month, pageData.endDate.Day, SurfDef.DAY_WEEK_NAME[(int)pageData.endDate.DayOfWeek], pageData.endDate.Hour.ToString("00"), pageData.endDate.Minute.ToString("00"));

		// contentをここでアイテム登録
		storyItemList.Clear();
		foreach (IDictionary  storyData in storyDataList)
		{
			StoryAlbumListItem ins = StoryAlbumListItem.createInstance(grid.transform);
			ins.setJsonData(storyData);
			// Dictionary.Add throws ArgumentException when two stories share an ID.
			storyItemList.Add(ins.storyData.id, ins);
		}
		grid.Reposition();
		// Scrolls back to the start after the items are laid out.
		scrollVar.value = 0;
		scrollView.ResetPosition();
	}

	/// <summary>
	/// メモリーアイコンボタンタップイベントセットアップ処理.
	/// </summary>
	/// <param name="eventFunction">イベント関数.</param>
	public void setMemoryIconTapEvent(EventDelegate.Callback eventFunction)
	{
		// Applies only to items that already exist, so call it after setJsonData.
		foreach (var item in storyItemList.Values)
		{
			item.setMemoryIconTapEvent(eventFunction);
		}
	}

	/// <summary> ストーリーアイコンボタンタップイベントセットアップ処理.</summary>
	/// <param name="eventFunction">イベント関数.</param>
	public void setStoryIconEvent(EventDelegate.Callback eventFunction)
	{
		foreach (var item in storyItemList.Values)
		{
			item.setStoryIconEvent(eventFunction);
		}
	}

	/// <summary> ストーリー名情報取得処理</summary>
	/// <param name="storyID">ストーリーID</param>
	public string getStoryName(int storyID)
	{
		//データがなければ空文字を返却。
		string storyName = string.Empty;
		StoryAlbumListItem			item;
		//登録リストからキーに合致するアイテムをitemへ登録
		if(storyItemList.TryGetValue(storyID, out item))
		{
			// Reads the name that StoryAlbumListItem.setJsonData copied into memoryData, which
			// happens only for stories that came with memory data; an ID not on this page returns
			// string.Empty.
			storyName = item.memoryData.storyData.name;
		}
		return storyName;
	}

    /// <summary>
    /// ストーリー閲覧時に鍵を解除する処理.全閲覧済みの場合はBACKボタンで戻ったタイミングで解除.
    /// </summary>
    public void openLockIcon(int storyID)
    {
        // IDs not on this page are ignored, which lets the manager offer every owned ID to every
        // window.
        if (storyItemList.ContainsKey(storyID))
        {
				storyItemList[storyID].storyData.isRockNow = false;
        storyItemList[storyID].rockObj.SetActive(false);
        }
    }
}

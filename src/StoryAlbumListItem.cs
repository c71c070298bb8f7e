/*
 * One row of a story album page. createInstance instantiates the prefab under a parent with reset
 * local position and scale. setJsonData fills story and memory data from a JSON entry and updates
 * the labels, lock marker and memory icon, and the two setters attach tap handlers to the memory
 * and story buttons.
 */
using System;
using System.Collections;
using UnityEngine;
/// <summary>
/// ストーリー図鑑リストアイテム.
/// </summary>
public class StoryAlbumListItem : MonoBehaviour 
{
	/// <summary> ロックオブジェクト.</summary>
	public GameObject                       rockObj = null;
	/// <summary> ページ桁.</summary>
	public UILabel                          pagelabel       = null;
	/// <summary>ストーリータイトル.</summary>
	public UILabel                          storyTitle      = null;
	/// <summary>メモリー名.</summary>
	public UILabel                          memoryNameLabel = null;
	/// <summary>キャラ名.</summary>
	public UILabel                          equipmentCharaLabel = null;
	/// <summary>メモリーアイコン.</summary>
	public MemoryListIcon                   memoryIcon  = null;
	/// <summary> メモリーアイコンボタン.</summary>
	public UIButton                         memoryIconBtn = null;
	/// <summary> ストーリーアイコンボタン.</summary>
	public UIButton                         storyIconBtn = null;
	/// <summary> ストーリーデータ.</summary>
	public StoryAlbumDef.StoryData          storyData = new StoryAlbumDef.StoryData();
	/// <summary> メモリーデータ.</summary>
	public MemoryData                       memoryData = new MemoryData();

	/// <summary>
	/// クリエイトインスタンス処理.
	/// </summary>
	/// <param name="parent">parent.</param>
	public static StoryAlbumListItem createInstance(Transform parent)
	{
		string                              path = "Prefab/StoryAlbum/Dynamic/StoryAlbumListItem";
		StoryAlbumListItem                  ins = Instantiate(Resources.Load<StoryAlbumListItem>(path)) as StoryAlbumListItem;
		ins.transform.parent                = parent;
		ins.transform.localPosition         = Vector3.zero;
		ins.transform.localScale            = Vector3.one;
		return  ins;
	}

	/// <summary>
	/// Jsonデータ処理.
	/// </summary>
	/// <param name="jsonData">Json data.</param>
    public void setJsonData(IDictionary jsonData)
    {
		storyData.priority = Convert.ToInt32(jsonData["story_no"]);
		storyData.actorContent = (string)jsonData["actor_content"];
		// exist_flag above 0 means unlocked; a value of 0 or below, such as 0, sets isRockNow and
		// shows the lock object.
		storyData.isRockNow = (Convert.ToInt32(jsonData["exist_flag"]) > 0 ? false : true);
		storyData.id = Convert.ToInt32(jsonData["story_id"]);
		storyData.name = Convert.ToString(jsonData["story_name"]);

		IDictionary reward_jsonData = (IDictionary)jsonData["memory_data"];
		// Entries without memory_data get no memory icon, and memoryData then keeps its defaults.
		if (reward_jsonData == null)
		{
			memoryIcon.gameObject.SetActive(false);
		}
		else
		{
			memoryData.setRewardJsonData(reward_jsonData);
			// Copying the story ID and name into memoryData lets StoryAlbumWindow.getStoryName
			// read them from here.
			memoryData.storyData.id = storyData.id;
			memoryData.storyData.name = storyData.name;
			memoryIcon.setMemoryData(memoryData);
			// The texture loads as a coroutine on this item, so it can finish after setJsonData
			// returns.
			StartCoroutine(memoryIcon.loadMemoryTexture(memoryData));
			memoryIcon.changeDisplay(MemoryListDef.MemoryDisplayState.RARITY);
			memoryIcon.gameObject.SetActive(true);
		}
		pagelabel.text = string.Format(StoryAlbumDef.PAGE_TEXT, storyData.priority);
		storyTitle.text = storyData.name;
		equipmentCharaLabel.text = storyData.actorContent;

		// ロック表示
		rockObj.SetActive(storyData.isRockNow);
		//ストーリーボタンは'Base_[ストーリーID]'とする。
		storyIconBtn.name = "Base_" + storyData.id;
    }

	/// <summary>
	/// メモリーボタンタップイベント.
	/// </summary>
	/// <param name="eventFunction">イベント関数.</param>
	public void setMemoryIconTapEvent(EventDelegate.Callback eventFunction)
	{
		// Appends to the button's onClick list instead of replacing existing handlers as
		// EventDelegate.Set would.
		EventDelegate.Add(memoryIconBtn.onClick, eventFunction);
	}

	/// <summary>
	/// ストーリーボタンタップイベント.
	/// </summary>
	/// <param name="eventFunction">イベント関数.</param>
	public void setStoryIconEvent(EventDelegate.Callback eventFunction)
	{
		EventDelegate.Add(storyIconBtn.onClick, eventFunction);
	}
}

/*
 * Creates a scratch reward icon from a prefab and fills it through LeagueRewardItemData; the show
 * and hide tween lists are kept for other code to play.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScratchItem : MonoBehaviour
{
	public LeagueRewardItem itemIcon;

	public List<UITweener> showTweens;

	public List<UITweener> hideTweens;

	/// <summary>
	/// The same id fills both the item id and the memory's master id, and rarity goes only into the
	/// memory data, whatever the reward type.
	/// </summary>
	public static ScratchItem create(Transform parent, LeagueRewardItemData.RewardType type, int id, int rarity, int value)
	{
		var obj = Instantiate(Resources.Load< ScratchItem >("Prefab/Gasha/Dynamic/ScratchItem"));
		obj.transform.parent = parent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;

        LeagueRewardItemData item_data = new LeagueRewardItemData();
        item_data.itemId = id;
        item_data.value = value;
        item_data.memoryData = new MemoryData();
        item_data.memoryData.masterMemoryID = id;
        item_data.memoryData.rarity = rarity;
        item_data.rewardType = type;

        obj.itemIcon.setInfo(item_data);
		return obj;
	}

	void Start()
	{
	}

	void Update()
	{
	}
}

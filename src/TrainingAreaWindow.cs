/*
 * Fills one training-area panel from a TrainingData: its name, a reward count, a reward picture, a
 * row of progress icons, and the clear and new markers. setInfo does the full build. It chooses
 * between an item sprite and a memory texture with a rarity icon, and it destroys and recreates
 * the progress sprites. updateInfo later refreshes only the icons and markers, so it must follow
 * setInfo for the same data. updateNewLabel decides the new marker, and loadMemoryTexture runs the
 * texture load as a coroutine on the scene's TrainingMgr.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrainingAreaWindow : MonoBehaviour
{
	public UILabel areaName;

	public GameObject progressIconParent;

	public UISprite rewardSprite;

	public TrainingData areaInfo;

	public UISprite rewardOverSprite;

	public UILabel clearLabel;

	public GameObject newLabel;

	public ABSprite memoryBGSprite;

	public UITexture memoryTexture;

	public ABSprite SpecialIcon;

	public UILabel countLabel;

	public MemoryRarityIconS rewardMemoryRarityIcon;

	/// <summary>
	/// Cached once from the scene base manager and shared by every window, so later loads skip the
	/// lookup and cast.
	/// </summary>
	private static TrainingMgr trainingMgr;

	/// <summary>
	/// Progress sprites created by setInfo, one per step; position i in the list is step i.
	/// </summary>
	private List<UISprite> progressList = new List<UISprite>();

	public void updateInfo()
	{
		// Indexes progressList by step, so progressMax must not exceed the count that setInfo
		// built. Steps here only switch to filled, never back to progress_base.
		for (int i = 0; i < this.areaInfo.progressMax; i++) {
			if (i < this.areaInfo.progressNow) {
				this.progressList [i].spriteName = "progress_icon";
			}
		}
		// Unlike setInfo, this branch does not first hide the clear overlay or the new label.
		if (this.areaInfo.isClear) {
			this.rewardOverSprite.gameObject.SetActive (true);
			this.clearLabel.gameObject.SetActive (true);
		} else {
			this.updateNewLabel ();
		}
	}

	public void setInfo(TrainingData Info)
	{
		this.areaInfo = Info;
		this.areaName.text = Info.areaName;
		if (Info.rewardValue > 0) {
			this.countLabel.gameObject.SetActive (true);
			// For example, rewardValue 3 shows "×3"; zero or negative values hide the label.
			this.countLabel.text = "×" + Info.rewardValue.ToString ();
		} else {
			this.countLabel.gameObject.SetActive (false);
		}
		switch (Info.rewardType) {
		case TrainingDef.RewardType.ITEM:
			this.SpecialIcon.gameObject.SetActive (false);
			this.memoryTexture.gameObject.SetActive (false);
			this.memoryBGSprite.gameObject.SetActive (false);
			if (this.rewardMemoryRarityIcon != null) {
				this.rewardMemoryRarityIcon.gameObject.SetActive (false);
			}
			this.rewardSprite.gameObject.SetActive (true);
			// The icon ID is padded to three digits, so ID 7 gives item_007.
			this.rewardSprite.spriteName = "item_" + AppMgr.getItemIconId (Info.rewardItemID).ToString ("000");
			break;
		case TrainingDef.RewardType.MEMORY:
			this.SpecialIcon.gameObject.SetActive (false);
			this.rewardSprite.gameObject.SetActive (false);
			this.memoryBGSprite.gameObject.SetActive (true);
			this.memoryTexture.gameObject.SetActive (true);
			// The rarity icon is created the first time a memory reward is shown and is reused on
			// later calls.
			if (this.rewardMemoryRarityIcon == null) {
				this.rewardMemoryRarityIcon = MemoryRarityIconS.createInstance (base.transform, new Vector3 (305f, -50f));
			}
			this.rewardMemoryRarityIcon.setRarity (Info.rewardMemoryData.rarity, true);
			this.rewardMemoryRarityIcon.setDepth (4);
			this.rewardMemoryRarityIcon.gameObject.SetActive (true);
			ASSET aset;
			aset = new ASSET ();
			aset = Utility.packageMemoryIconAssetData (AssetBundleDef.BundleNameType.MEMORY_S, Info.rewardMemoryData, -1);
			this.loadMemoryTexture (aset);
			if (Info.rewardMemoryData.specialEffectText != null && Info.rewardMemoryData.specialEffectText != string.Empty) {
				this.SpecialIcon.gameObject.SetActive (true);
			}
			break;
		default:
			this.SpecialIcon.gameObject.SetActive (false);
			this.memoryTexture.gameObject.SetActive (false);
			if (this.rewardMemoryRarityIcon != null) {
				this.rewardMemoryRarityIcon.gameObject.SetActive (false);
			}
			this.rewardSprite.gameObject.SetActive (false);
			break;
		}
		// Old step sprites are destroyed before the rebuild, so calling setInfo again leaves no
		// duplicates.
		foreach (UISprite uisprite in this.progressList) {
			UnityEngine.Object.Destroy (uisprite.gameObject);
		}
		this.progressList.Clear ();
		Vector3 vector;
		vector = new Vector3 ();
		for (int i = 0; i < Info.progressMax; i++) {
			UISprite uisprite2 = UnityEngine.Object.Instantiate<UISprite> (Resources.Load<UISprite> ("Prefab/Training/ProgressSprite"));
			this.progressList.Add (uisprite2);
			if (i < Info.progressNow) {
				uisprite2.spriteName = "progress_icon";
			} else {
				uisprite2.spriteName = "progress_base";
			}
			uisprite2.transform.parent = this.progressIconParent.transform;
			uisprite2.transform.localScale = Vector3.one;
			// Steps sit side by side from x = 0: with a sprite width of 30, step 2 lands at x =
			// 60.
			vector.x = (float)uisprite2.width * (float)i;
			uisprite2.transform.localPosition = vector;
		}
		// All markers are reset before one is chosen, so a panel reused for an uncleared area
		// drops an earlier clear state.
		this.rewardOverSprite.gameObject.SetActive (false);
		this.clearLabel.gameObject.SetActive (false);
		this.newLabel.gameObject.SetActive (false);
		if (this.areaInfo.isClear) {
			this.rewardOverSprite.gameObject.SetActive (true);
			this.clearLabel.gameObject.SetActive (true);
		} else {
			this.updateNewLabel ();
		}
	}

	public void updateNewLabel()
	{
		// The label shows only when the area has no progress, no menu in it has started, and its
		// highest training ID is at least the user's current one.
		bool flag = true;
		if (this.areaInfo.progressNow != 0) {
			flag = false;
		}
		int num = 0;
		foreach (TrainingData.TrainingMenuInfo trainingMenuInfo in this.areaInfo.trainingList.Values) {
			if (num < trainingMenuInfo.trainingID) {
				num = trainingMenuInfo.trainingID;
			}
			if (trainingMenuInfo.progressNow > 0f) {
				flag = false;
				break;
			}
		}
		// Example: with menu IDs 3 and 5, trainingIDNow 6 hides the label, while 5 keeps it. An
		// empty trainingList leaves num at 0.
		if (num < AppMgr.userData.trainingIDNow) {
			flag = false;
		}
		this.newLabel.gameObject.SetActive (flag);
	}

	public void loadMemoryTexture(ASSET assetData)
	{
		if (TrainingAreaWindow.trainingMgr == null) {
			TrainingAreaWindow.trainingMgr = (AppMgr.getSceneBaseManager () as TrainingMgr);
		}
		// The coroutine runs on the manager rather than on this component, so it is tied to the
		// manager's lifetime.
		TrainingAreaWindow.trainingMgr.StartCoroutine (Utility.texture2DSetUITexture (this.memoryTexture, assetData, true, true, null, null, false));
	}
}

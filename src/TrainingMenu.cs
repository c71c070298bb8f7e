/*
 * Builds and fills one training-menu entry in the UI. A static factory loads the prefab and
 * attaches it under a parent, then setInfo copies a TrainingMenuInfo into the labels, the progress
 * bar and a reward icon. The reward display branches on reward type: memory rewards load their
 * texture in a coroutine and create a rarity icon on first use. Trainings listed for the selected
 * event switch the icon to the default item sprite. setLockObj hides the clear and new labels, so
 * calling it after setInfo keeps the lock state visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrainingMenu : MonoBehaviour
{
	public UIButton bgButton;

	public UIButton rewardButton;

	public UILabel trainingName;

	public UILabel costLabel;

	public ProgressUpdateBar progressBar;
	
	public UILabel progressLabel;

	public UISprite rewardSprite;

	public TrainingData.TrainingMenuInfo trainingMenu;

	public UILabel clearLabel;

	public UILabel newLabel;

	public UITexture memoryTexture;

	public ABSprite memoryBG;

	public GameObject lockObj;

	public UILabel lockPointLabel;

	private MemoryRarityIconS rewardMemoryRarityIcon;

	public ABSprite SpecialIcon;

	public UILabel countLabel;

	public static TrainingMenu createInstance(Transform parentTrans)
	{
		TrainingMenu trainingMenu = UnityEngine.Object.Instantiate(Resources.Load<TrainingMenu>("Prefab/Training/Dynamic/TrainingMenu"));
		// Local position and scale are reset so the entry sits at its parent's origin at unit
		// scale, whatever transform the parent has.
		trainingMenu.transform.parent = parentTrans;
		trainingMenu.transform.localPosition = Vector3.zero;
		trainingMenu.transform.localScale = Vector3.one;
		return trainingMenu;
	}

	private void Awake()
	{
		progressBar.setValue(0.0f);
	}

	public void setInfo(TrainingData.TrainingMenuInfo menuInfo)
	{
		trainingMenu = menuInfo;
		trainingName.text = menuInfo.trainingName;
		// The progress ratio drives both the bar and the label. For example, 3 of 4 gives 0.75 and
		// "75%"; the int cast truncates, so 0.999 shows as "99%".
		float value = (float)menuInfo.progressNow / (float)menuInfo.progressMax;
		progressBar.setValue(value);
		float value2 = value * 100f;
		progressLabel.text = ((int)value2).ToString() + "%";
		costLabel.text = string.Format("[FEF905]消費AP[-]{0}", menuInfo.cost.ToString());

		// With no event selected, campaign callbacks are registered. The first shows the floored
		// discounted cost, so cost 10 at rate 0.5 shows "10→5". The second restores the plain
		// cost.
		if(AppMgr.nowSelectedEventId == 0)
		{//通常トレーニング時
			StartCoroutine(AppMgr.setCallBackOnCampaignStatusChanged(
			delegate(SurfDef.CampaignData campaignData) {
				this.costLabel.text = string.Format("[FEF905]消費AP[-]{0}→[33BBFF]{1}[-]", menuInfo.cost, Mathf.Floor(menuInfo.cost * campaignData.normalTrainingApRate));
			},
			delegate {
				this.costLabel.text = string.Format("[FEF905]消費AP[-]{0}", menuInfo.cost);
			}, true));
		}

		if (countLabel != null)
		{
			// The count label is shown only for a positive reward value and hidden otherwise.
			if (menuInfo.rewardValue > 0)
			{
				countLabel.gameObject.SetActive(true);
				countLabel.text = "×" + menuInfo.rewardValue.ToString();
			}
			else
			{
				countLabel.gameObject.SetActive(false);
			}
		}

		switch (menuInfo.rewardType)
		{
		case TrainingDef.RewardType.ITEM:
			memoryTexture.gameObject.SetActive(false);
			memoryBG.gameObject.SetActive(false);
			if (rewardMemoryRarityIcon != null)
			{
				rewardMemoryRarityIcon.gameObject.SetActive(false);
			}
			rewardSprite.gameObject.SetActive(true);
			// The icon id is padded to three digits, so 7 becomes "item_007".
			rewardSprite.spriteName = "item_" + AppMgr.getItemIconId(menuInfo.rewardItemID).ToString("000");
			// Item id 0 falls back to the default sprite.
			if (menuInfo.rewardItemID == 0)
			{
				setRewardDefault();
			}
			SpecialIcon.gameObject.SetActive(false);
			break;
		case TrainingDef.RewardType.MEMORY:
			memoryTexture.gameObject.SetActive(true);
			ASSET assetData = new ASSET();
			assetData = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_S, menuInfo.rewardMemoryData, -1);
			StartCoroutine(loadMemoryTexture(assetData));
			// The rarity icon is created once and reused on later calls; the other branches only
			// hide it.
			if (rewardMemoryRarityIcon == null)
			{
				rewardMemoryRarityIcon = MemoryRarityIconS.createInstance(base.transform, new Vector3(299f, -50f));
			}
			rewardMemoryRarityIcon.setRarity(menuInfo.rewardMemoryData.rarity, true);
			rewardMemoryRarityIcon.gameObject.SetActive(true);
			rewardMemoryRarityIcon.setDepth(13);
			SpecialIcon.gameObject.SetActive(false);
			// The special icon shows only when the memory has non-empty special effect text.
			if (menuInfo.rewardMemoryData.specialEffectText != null && menuInfo.rewardMemoryData.specialEffectText != string.Empty)
			{
				SpecialIcon.MakePixelPerfect();
				SpecialIcon.gameObject.SetActive(true);
			}
			break;
		default:
			memoryTexture.gameObject.SetActive(false);
			rewardSprite.gameObject.SetActive(false);
			if (rewardMemoryRarityIcon != null)
			{
				rewardMemoryRarityIcon.gameObject.SetActive(false);
			}
			break;
		}
		// For an event training found in the selected event's list, the default reward sprite
		// replaces whatever the switch chose.
		if (AppMgr.nowSelectedEventId != 0)
		{
			if (AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].eventTrainingList.ContainsKey(menuInfo.trainingID))
			{
				rewardSprite.gameObject.SetActive(true);
				setRewardDefault();
			}
		}
		// A cleared menu shows the clear label. Otherwise the new label stays only at zero
		// progress, and isNew false hides it in every case.
		clearLabel.gameObject.SetActive(false);
		newLabel.gameObject.SetActive(true);
		if (menuInfo.isClear)
		{
			clearLabel.gameObject.SetActive(true);
			newLabel.gameObject.SetActive(false);
		}
		else if (value2 > 0f)
		{
			newLabel.gameObject.SetActive(false);
		}
		if (!menuInfo.isNew)
		{
			newLabel.gameObject.SetActive(false);
		}
	}

	public void setLockObj(int nowEventPoint, int unLockPoint)
	{
		// The entry is locked while points are below the unlock threshold; 80 of 100 shows
		// "20Pt!!".
		bool flag = nowEventPoint < unLockPoint;
		lockObj.SetActive(flag);
		if (flag)
		{
			lockPointLabel.text = string.Format("{0}Pt!!", unLockPoint - nowEventPoint);
			clearLabel.gameObject.SetActive(false);
			newLabel.gameObject.SetActive(false);
		}
	}

	public IEnumerator loadMemoryTexture(ASSET assetData)
	{
		// Loading is skipped once a texture is assigned, so later calls keep the first texture.
		if (memoryTexture.mainTexture == null)
		{
			yield return StartCoroutine(Utility.texture2DSetUITexture(memoryTexture, assetData, true, true, null, null, false));
		}
	}

	public void newLabelOff()
	{
		newLabel.gameObject.SetActive(false);
	}

	public void setRewardDefault()
	{
		rewardSprite.spriteName = "item_999";
	}
}

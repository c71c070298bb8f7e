/*
 * Spawns a deck bonus cut-in prefab chosen by bonus ID, fills its character action textures and
 * exposes its timing and completion. createInstance comes first. setCharaData then points each
 * texture group at a character's action asset. getPointRollTime measures the span between the two
 * point-roll tweens, and setCallBackEvent hooks the end tween.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeckBonusEvent : MonoBehaviour
{
	[Serializable]
	private class BonusActionCharaImages
	{
		public List<ABTexture> charaTextureList = new List<ABTexture>();
	}

	public UITweener pointRollStartTween;

	public UITweener pointRollEndTween;

	public UITweener deckBonusEndTween;

	public BattleDef.ActionType voiceType;

	public float voiceWaitTime;

	[SerializeField]
	private List<BonusActionCharaImages> actionCharaTextureList = new List<BonusActionCharaImages>();

	public static DeckBonusEvent createInstance(Transform parent, int bonusID)
	{
		// bonusID is padded to three digits, so 7 loads "DeckBonusCutIn007".
		DeckBonusEvent deckBonusEvent = UnityEngine.Object.Instantiate(Resources.Load<DeckBonusEvent>("Prefab/Battle/Dynamic/DeckBonusCutIn" + bonusID.ToString("d3")));
		deckBonusEvent.transform.parent = parent;
		deckBonusEvent.transform.localScale = Vector3.one;
		deckBonusEvent.transform.localPosition = Vector3.zero;
		return deckBonusEvent;
	}

	/// <summary>
	/// index picks a texture group and must be below the group count; an empty list or an empty
	/// group returns with no change. Every non-null texture in the group gets the character ID and
	/// an action asset name built from the ID in three digits and the action's integer value plus
	/// "_1".
	/// </summary>
	public void setCharaData(int masterCharaID, BattleDef.ActionType actionType, int index)
	{
		if (actionCharaTextureList.Count <= 0)
		{
			return;
		}
		if (actionCharaTextureList[index].charaTextureList.Count <= 0)
		{
			return;
		}
		ASSET actionAsset = Utility.packageSecondAssetData(AssetBundleDef.BundleNameType.CHARA_ACTION, masterCharaID.ToString("d3"), ((int)actionType).ToString("0") + "_1");
		foreach (ABTexture charaTexture in actionCharaTextureList[index].charaTextureList)
		{
			if (!(charaTexture == null))
			{
				charaTexture.charaID = masterCharaID;
				charaTexture.textureName = actionAsset.name;
			}
		}
	}

	public void setCallBackEvent(EventDelegate.Callback callBack)
	{
		EventDelegate.Add(deckBonusEndTween.onFinished, callBack);
	}

	public float getPointRollTime()
	{
		float result = 0f;
		if (!(pointRollStartTween == null) && !(pointRollEndTween == null))
		{
			// This is the time from the end of the start tween to the end of the end tween.
			// Example: 0.2 + 0.5 and 1.0 + 0.8 give 1.8 - 0.7 = 1.1. It is 0 if either tween is
			// missing.
			result = pointRollEndTween.delay + pointRollEndTween.duration - (pointRollStartTween.delay + pointRollStartTween.duration);
			return result;
		}
		return result;
	}
}

/*
 * Spawns the school cut-in that announces a deck bonus and labels it with the bonus title.
 * createInstance loads the prefab for a school, while copyInstance clones an existing instance,
 * such as the hidden one DeckBonus keeps per school. Both parent it, reset scale and position, set
 * the bonus ID and point every title sprite at that bonus.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeckBonusSchoolCutIn : MonoBehaviour
{
	public List<ABSprite> bonusNameSpriteList;

	private int schoolID;

	private int deckBonusID;

	public UITweener cutInEndTween;

	public static DeckBonusSchoolCutIn createInstance(Transform parent, int bonusID, int schoolID)
	{
		// schoolID is padded to four digits in the prefab path, while bonusID uses three digits in
		// the title sprite name.
		DeckBonusSchoolCutIn deckBonusSchoolCutIn = UnityEngine.Object.Instantiate(Resources.Load<DeckBonusSchoolCutIn>("Prefab/Battle/Dynamic/SchoolCutIn" + schoolID.ToString("d4")));
		deckBonusSchoolCutIn.transform.parent = parent;
		deckBonusSchoolCutIn.transform.localScale = Vector3.one;
		deckBonusSchoolCutIn.transform.localPosition = Vector3.zero;
		deckBonusSchoolCutIn.schoolID = schoolID;
		deckBonusSchoolCutIn.deckBonusID = bonusID;
		foreach (ABSprite bonusNameSprite in deckBonusSchoolCutIn.bonusNameSpriteList)
		{
			bonusNameSprite.spriteName = "deck_bonus_title_text_" + bonusID.ToString("d3");
		}
		return deckBonusSchoolCutIn;
	}

	/// <summary>
	/// This skips the resource load and leaves schoolID as the cloned object has it.
	/// </summary>
	public static DeckBonusSchoolCutIn copyInstance(Transform parent, DeckBonusSchoolCutIn dummy, int bonusID)
	{
		DeckBonusSchoolCutIn deckBonusSchoolCutIn = UnityEngine.Object.Instantiate(dummy);
		deckBonusSchoolCutIn.transform.parent = parent;
		deckBonusSchoolCutIn.transform.localScale = Vector3.one;
		deckBonusSchoolCutIn.transform.localPosition = Vector3.zero;
		deckBonusSchoolCutIn.deckBonusID = bonusID;
		foreach (ABSprite bonusNameSprite in deckBonusSchoolCutIn.bonusNameSpriteList)
		{
			bonusNameSprite.spriteName = "deck_bonus_title_text_" + bonusID.ToString("d3");
		}
		return deckBonusSchoolCutIn;
	}

	public void setCallBackEvent(EventDelegate.Callback callBack)
	{
		EventDelegate.Add(cutInEndTween.onFinished, callBack);
	}
}

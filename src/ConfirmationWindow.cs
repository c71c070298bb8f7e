/*
 * Drives a before/after comparison popup, built with NGUI, for a character or a memory item. Start
 * resolves every label, icon, radar chart and optional toggle button from fixed child paths under
 * this object. setInfo or setMemoryInfo then clears the panel, fills the "Before" side, and fills
 * the "After" side with values and differences measured against that before status. openWindow and
 * backWindow play the same TweenScale forward or in reverse. activeOff runs at the end of the
 * reverse play and deactivates the object. Start must have run before any fill, reset or chart
 * method, because they all use the cached references.
 */
using UnityEngine;

public class ConfirmationWindow : MonoBehaviour
{
	/// <summary>
	/// Caches every widget by its hierarchy path. GetComponent on a missing path throws, so every
	/// unguarded path must exist in the prefab. Only these three children may be absent: the
	/// CharacterIcon, the CharacterMemoryIcon and StatusChangeButton.
	/// </summary>
	private void Start()
	{
		this.tweenScale = base.gameObject.transform.FindChild("Window").GetComponent<TweenScale>();
		this.filter = base.gameObject.transform.FindChild("Filter").gameObject;
		this.beforeName = base.gameObject.transform.FindChild("Window/Before/NameLabel").GetComponent<UILabel>();
		this.beforeLv = base.gameObject.transform.FindChild("Window/Before/LvLabel").GetComponent<UILabel>();
		this.beforePOW = base.gameObject.transform.FindChild("Window/Before/POWLabel").GetComponent<UILabel>();
		this.beforeTEC = base.gameObject.transform.FindChild("Window/Before/TECLabel").GetComponent<UILabel>();
		this.beforeSTM = base.gameObject.transform.FindChild("Window/Before/STMLabel").GetComponent<UILabel>();
		this.beforeSPD = base.gameObject.transform.FindChild("Window/Before/SPDLabel").GetComponent<UILabel>();
		this.beforeBRN = base.gameObject.transform.FindChild("Window/Before/BRNLabel").GetComponent<UILabel>();
		this.beforeJMP = base.gameObject.transform.FindChild("Window/Before/JMPLabel").GetComponent<UILabel>();
		// A character icon is optional here. When it is missing, beforeChara stays null, and
		// resetInfo and setInfo then fail when they call it.
		Transform charaIconTrans = base.gameObject.transform.FindChild("Window/Before/CharacterIcon");
		if (charaIconTrans != null)
		{
			this.beforeChara = charaIconTrans.GetComponent<CharacterIcon>();
		}
		this.beforeChartTotal = base.gameObject.transform.FindChild("Window/Before/Chart").GetComponent<RadarChart>();
		this.beforeChartChara = base.gameObject.transform.FindChild("Window/Before/ChartChara").GetComponent<RadarChart>();
		// When the memory icon child is absent, the field keeps the instance created by its field
		// initializer.
		Transform memoryIconTrans = base.gameObject.transform.FindChild("Window/Before/CharacterMemoryIcon");
		if (memoryIconTrans != null)
		{
			this.beforeMemoryIcon = memoryIconTrans.GetComponent<MemoryIcon>();
		}
		this.afterName = base.gameObject.transform.FindChild("Window/After/NameLabel").GetComponent<UILabel>();
		this.afterLv = base.gameObject.transform.FindChild("Window/After/LvLabel").GetComponent<UILabel>();
		this.afterPOW = base.gameObject.transform.FindChild("Window/After/StatusDefault/POW/POWLabel").GetComponent<UILabel>();
		this.afterTEC = base.gameObject.transform.FindChild("Window/After/StatusDefault/TEC/TECLabel").GetComponent<UILabel>();
		this.afterSTM = base.gameObject.transform.FindChild("Window/After/StatusDefault/STM/STMLabel").GetComponent<UILabel>();
		this.afterSPD = base.gameObject.transform.FindChild("Window/After/StatusDefault/SPD/SPDLabel").GetComponent<UILabel>();
		this.afterBRN = base.gameObject.transform.FindChild("Window/After/StatusDefault/BRN/BRNLabel").GetComponent<UILabel>();
		this.afterJMP = base.gameObject.transform.FindChild("Window/After/StatusDefault/JMP/JMPLabel").GetComponent<UILabel>();
		this.afterPOWDiff = base.gameObject.transform.FindChild("Window/After/StatusDefault/POW/POWDifLabel").GetComponent<UILabel>();
		this.afterTECDiff = base.gameObject.transform.FindChild("Window/After/StatusDefault/TEC/TECDifLabel").GetComponent<UILabel>();
		this.afterSTMDiff = base.gameObject.transform.FindChild("Window/After/StatusDefault/STM/STMDifLabel").GetComponent<UILabel>();
		this.afterSPDDiff = base.gameObject.transform.FindChild("Window/After/StatusDefault/SPD/SPDDifLabel").GetComponent<UILabel>();
		this.afterBRNDiff = base.gameObject.transform.FindChild("Window/After/StatusDefault/BRN/BRNDifLabel").GetComponent<UILabel>();
		this.afterJMPDiff = base.gameObject.transform.FindChild("Window/After/StatusDefault/JMP/JMPDifLabel").GetComponent<UILabel>();
		// Sets all six basic-stat difference labels to white with one chained colour value. The
		// fill methods later change only their text, so the colour set here is the one that stays.
		UILabel uilabel = this.afterPOWDiff;
		Color color = Color.white;
		this.afterJMPDiff.color = color;
		color = color;
		this.afterBRNDiff.color = color;
		color = color;
		this.afterSPDDiff.color = color;
		color = color;
		this.afterSTMDiff.color = color;
		color = color;
		this.afterTECDiff.color = color;
		uilabel.color = color;
		this.afterTotalDiff = base.gameObject.transform.FindChild("Window/After/StatusAction/TOTAL/TotalDifLabel").GetComponent<UILabel>();
		this.afterServeDiff = base.gameObject.transform.FindChild("Window/After/StatusAction/SERVE/ServeDifLabel").GetComponent<UILabel>();
		this.afterReceiveDiff = base.gameObject.transform.FindChild("Window/After/StatusAction/RECEIVE/ReceiveDifLabel").GetComponent<UILabel>();
		this.afterTossDiff = base.gameObject.transform.FindChild("Window/After/StatusAction/TOSS/TossDifLabel").GetComponent<UILabel>();
		this.afterSpikeDiff = base.gameObject.transform.FindChild("Window/After/StatusAction/SPIKE/SpikeDifLabel").GetComponent<UILabel>();
		this.afterBlockDiff = base.gameObject.transform.FindChild("Window/After/StatusAction/BLOCK/BlockDifLabel").GetComponent<UILabel>();
		// Applies the same white colour to the six action-category difference labels: total,
		// serve, receive, toss, spike and block.
		UILabel uilabel2 = this.afterTotalDiff;
		color = Color.white;
		this.afterTotalDiff.color = color;
		color = color;
		this.afterBlockDiff.color = color;
		color = color;
		this.afterSpikeDiff.color = color;
		color = color;
		this.afterTossDiff.color = color;
		color = color;
		this.afterReceiveDiff.color = color;
		color = color;
		this.afterServeDiff.color = color;
		uilabel2.color = color;
		// Reuses the locals from the Before side to look up the After side's optional icons.
		charaIconTrans = base.gameObject.transform.FindChild("Window/After/CharacterIcon");
		if (charaIconTrans != null)
		{
			this.afterChara = charaIconTrans.GetComponent<CharacterIcon>();
		}
		this.afterChartTotal = base.gameObject.transform.FindChild("Window/After/Chart").GetComponent<RadarChart>();
		this.afterChartChara = base.gameObject.transform.FindChild("Window/After/ChartChara").GetComponent<RadarChart>();
		memoryIconTrans = base.gameObject.transform.FindChild("Window/After/CharacterMemoryIcon");
		if (memoryIconTrans != null)
		{
			this.afterMemoryIcon = memoryIconTrans.GetComponent<MemoryIcon>();
		}
		// The button object is looked up twice: once as a presence test and once to read it.
		// GetComponents collects every StatusChangeButton on that single object. When the object
		// is missing, the array stays null and the fill methods skip the toggle step.
		if (base.gameObject.transform.FindChild("Window/StatusChangeButton"))
		{
			this.statusChangeButtons = base.gameObject.transform.FindChild("Window/StatusChangeButton").GetComponents<StatusChangeButton>();
		}
	}

	/// <summary>
	/// Shows a character change. The root scale is set to zero here, and only openWindow sets it
	/// back to one, so the panel stays invisible until it is opened. Either argument may be null,
	/// or may have userCharaId 0. In that case that side's labels stay empty and its charts are
	/// drawn from a default-constructed Character.Status.
	/// </summary>
	public void setInfo(CharaData before, CharaData after)
	{
		base.transform.localScale = Vector3.zero;
		this.resetInfo();
		// These defaults stand in when before is missing. The After values are then compared with
		// an empty status instead of a real one.
		Character.Status status = new Character.Status();
		Character.Status statusCharacter = new Character.Status();
		// Each chart is collapsed to zero scale while its plane is rebuilt, then restored to one
		// after initPlane.
		this.beforeChartTotal.transform.localScale = Vector3.zero;
		this.beforeChartChara.transform.localScale = Vector3.zero;
		if (before != null && before != null && before.userCharaId != 0)
		{
			this.beforeName.text = before.familyName + " " + before.firstName;
			// The level text is prefixed with TeamOrganizeDef.STATUS_COLOR_EQUAL because a level
			// is shown without any difference against the other side.
			this.beforeLv.text = TeamOrganizeDef.STATUS_COLOR_EQUAL + before.totalStatus.lv.ToString();
			this.beforePOW.text = before.totalStatus.power.ToString();
			this.beforeTEC.text = before.totalStatus.technique.ToString();
			this.beforeSTM.text = before.totalStatus.staminaMax.ToString();
			this.beforeSPD.text = before.totalStatus.speed.ToString();
			this.beforeBRN.text = before.totalStatus.brain.ToString();
			this.beforeJMP.text = before.totalStatus.jump.ToString();
			this.beforeChara.changeCharaInfo(before);
			status = before.totalStatus;
			statusCharacter = before.statusCharacter;
		}
		// Both Before charts use the highest point of the total status as their scale. The
		// character-only chart is therefore drawn relative to the total, not to its own maximum.
		this.beforeChartTotal.initPlane(status, status.highStatusPoint(), null);
		this.beforeChartTotal.transform.localScale = Vector3.one;
		this.beforeChartChara.initPlane(statusCharacter, status.highStatusPoint(), null);
		this.beforeChartChara.transform.localScale = Vector3.one;
		Character.Status status2 = new Character.Status();
		Character.Status statusCharacter2 = new Character.Status();
		this.afterChartTotal.transform.localScale = Vector3.zero;
		this.afterChartChara.transform.localScale = Vector3.zero;
		// The After values are always compared with status. That is the before total when before
		// was valid, and the empty default otherwise. For example, if before is null and after has
		// power 50, the power comparison is made against the default status's power.
		if (after != null && after != null && after.userCharaId != 0)
		{
			this.afterName.text = after.familyName + " " + after.firstName;
			this.afterLv.text = TeamOrganizeDef.STATUS_COLOR_EQUAL + after.totalStatus.lv.ToString();
			// str is shared across all the calls below. Each charaChangeValue call overwrites it,
			// so each difference label must be assigned right after its own call.
			string str;
			this.afterPOW.text = Utility.charaChangeValue(after.totalStatus.power, status.power, out str);
			this.afterPOWDiff.text = str;
			this.afterTEC.text = Utility.charaChangeValue(after.totalStatus.technique, status.technique, out str);
			this.afterTECDiff.text = str;
			this.afterSTM.text = Utility.charaChangeValue(after.totalStatus.staminaMax, status.staminaMax, out str);
			this.afterSTMDiff.text = str;
			this.afterSPD.text = Utility.charaChangeValue(after.totalStatus.speed, status.speed, out str);
			this.afterSPDDiff.text = str;
			this.afterBRN.text = Utility.charaChangeValue(after.totalStatus.brain, status.brain, out str);
			this.afterBRNDiff.text = str;
			this.afterJMP.text = Utility.charaChangeValue(after.totalStatus.jump, status.jump, out str);
			this.afterJMPDiff.text = str;
			// For the totals and action categories, only the difference string is kept. The
			// returned value text is discarded because these rows have no value label.
			Utility.charaChangeValue(after.totalStatus.calcTotalPower(), status.calcTotalPower(), out str);
			this.afterTotalDiff.text = str;
			// The action-category getters are cast to int before comparison, so any fractional
			// part is dropped before the difference is formed.
			Utility.charaChangeValue((int)after.totalStatus.getServeStatus(), (int)status.getServeStatus(), out str);
			this.afterServeDiff.text = str;
			Utility.charaChangeValue((int)after.totalStatus.getReceiveStatus(), (int)status.getReceiveStatus(), out str);
			this.afterReceiveDiff.text = str;
			Utility.charaChangeValue((int)after.totalStatus.getTossStatus(), (int)status.getTossStatus(), out str);
			this.afterTossDiff.text = str;
			Utility.charaChangeValue((int)after.totalStatus.getSpikeStatus(), (int)status.getSpikeStatus(), out str);
			this.afterSpikeDiff.text = str;
			Utility.charaChangeValue((int)after.totalStatus.getBlockStatus(), (int)status.getBlockStatus(), out str);
			this.afterBlockDiff.text = str;
			this.afterChara.changeCharaInfo(after);
			status2 = after.totalStatus;
			statusCharacter2 = after.statusCharacter;
		}
		// As on the Before side, the After character chart uses the After total's highest point as
		// its scale.
		this.afterChartTotal.initPlane(status2, status2.highStatusPoint(), null);
		this.afterChartTotal.transform.localScale = Vector3.one;
		this.afterChartChara.initPlane(statusCharacter2, status2.highStatusPoint(), null);
		this.afterChartChara.transform.localScale = Vector3.one;
		// Calls TapChangeButton(true) on each status toggle after both sides are filled.
		if (this.statusChangeButtons != null)
		{
			foreach (StatusChangeButton statusChangeButton in this.statusChangeButtons)
			{
				statusChangeButton.TapChangeButton(true);
			}
		}
	}

	/// <summary>
	/// The memory-item version of setInfo. It differs in several ways: it does not zero the root
	/// scale, it resets memory textures instead of character icons, and it shows level as
	/// "lv/lvMax". Both memory icon fields must be non-null, because collision is turned off on
	/// both before the validity checks.
	/// </summary>
	public void setMemoryInfo(MemoryData before, MemoryData after)
	{
		this.resetInfoMemory();
		// These defaults are used when before is missing or has userMemoryID 0. Both charts and
		// all After comparisons then read the status of an empty MemoryData.
		MemoryData memoryData = new MemoryData();
		MemoryData memoryData2 = new MemoryData();
		this.beforeChartTotal.transform.localScale = Vector3.zero;
		this.beforeChartChara.transform.localScale = Vector3.zero;
		this.beforeMemoryIcon.setButtonCollideOff();
		this.afterMemoryIcon.setButtonCollideOff();
		if (before != null && before != null && before.userMemoryID != 0)
		{
			this.beforeName.text = before.memoryName + " " + before.memorySubName;
			this.beforeLv.text = before.memoryStatus.lv.ToString() + "/" + before.memoryStatus.lvMax.ToString();
			this.beforePOW.text = before.memoryStatus.power.ToString();
			this.beforeTEC.text = before.memoryStatus.technique.ToString();
			this.beforeSTM.text = before.memoryStatus.staminaMax.ToString();
			this.beforeSPD.text = before.memoryStatus.speed.ToString();
			this.beforeBRN.text = before.memoryStatus.brain.ToString();
			this.beforeJMP.text = before.memoryStatus.jump.ToString();
			// The icon gets the current scene manager before init and before the texture load
			// starts. The texture load runs as a coroutine on this component, so it can finish
			// after this method returns.
			this.beforeMemoryIcon.sceneMgr = AppMgr.getSceneBaseManager();
			this.beforeMemoryIcon.init(before);
			base.StartCoroutine(this.beforeMemoryIcon.loadMemoryTexture(before.userMemoryID));
			// Both Before charts draw from the same memory's status, because a memory has no
			// separate character-only status.
			memoryData = before;
			memoryData2 = before;
		}
		this.beforeChartTotal.initPlane(memoryData.memoryStatus, memoryData.memoryStatus.highStatusPoint(), null);
		this.beforeChartTotal.transform.localScale = Vector3.one;
		this.beforeChartChara.initPlane(memoryData2.memoryStatus, memoryData2.memoryStatus.highStatusPoint(), null);
		this.beforeChartChara.transform.localScale = Vector3.one;
		MemoryData memoryData3 = new MemoryData();
		MemoryData memoryData4 = new MemoryData();
		this.afterChartTotal.transform.localScale = Vector3.zero;
		this.afterChartChara.transform.localScale = Vector3.zero;
		if (after != null && after != null && after.userMemoryID != 0)
		{
			// Only the main name is shown on the After side. The Before side adds the sub name.
			this.afterName.text = after.memoryName;
			this.afterLv.text = after.memoryStatus.lv.ToString() + "/" + after.memoryStatus.lvMax.ToString();
			string str;
			// Each After stat is compared with memoryData, which is either the real before memory
			// or the empty default.
			this.afterPOW.text = Utility.charaChangeValue(after.memoryStatus.power, memoryData.memoryStatus.power, out str);
			this.afterPOWDiff.text = str;
			this.afterTEC.text = Utility.charaChangeValue(after.memoryStatus.technique, memoryData.memoryStatus.technique, out str);
			this.afterTECDiff.text = str;
			this.afterSTM.text = Utility.charaChangeValue(after.memoryStatus.staminaMax, memoryData.memoryStatus.staminaMax, out str);
			this.afterSTMDiff.text = str;
			this.afterSPD.text = Utility.charaChangeValue(after.memoryStatus.speed, memoryData.memoryStatus.speed, out str);
			this.afterSPDDiff.text = str;
			this.afterBRN.text = Utility.charaChangeValue(after.memoryStatus.brain, memoryData.memoryStatus.brain, out str);
			this.afterBRNDiff.text = str;
			this.afterJMP.text = Utility.charaChangeValue(after.memoryStatus.jump, memoryData.memoryStatus.jump, out str);
			this.afterJMPDiff.text = str;
			Utility.charaChangeValue(after.memoryStatus.calcTotalPower(), memoryData.memoryStatus.calcTotalPower(), out str);
			this.afterTotalDiff.text = str;
			Utility.charaChangeValue((int)after.memoryStatus.getServeStatus(), (int)memoryData.memoryStatus.getServeStatus(), out str);
			this.afterServeDiff.text = str;
			Utility.charaChangeValue((int)after.memoryStatus.getReceiveStatus(), (int)memoryData.memoryStatus.getReceiveStatus(), out str);
			this.afterReceiveDiff.text = str;
			Utility.charaChangeValue((int)after.memoryStatus.getTossStatus(), (int)memoryData.memoryStatus.getTossStatus(), out str);
			this.afterTossDiff.text = str;
			Utility.charaChangeValue((int)after.memoryStatus.getSpikeStatus(), (int)memoryData.memoryStatus.getSpikeStatus(), out str);
			this.afterSpikeDiff.text = str;
			Utility.charaChangeValue((int)after.memoryStatus.getBlockStatus(), (int)memoryData.memoryStatus.getBlockStatus(), out str);
			this.afterBlockDiff.text = str;
			this.afterMemoryIcon.sceneMgr = AppMgr.getSceneBaseManager();
			// On this side, the texture coroutine is started before init. On the Before side the
			// order is reversed.
			base.StartCoroutine(this.afterMemoryIcon.loadMemoryTexture(after.userMemoryID));
			this.afterMemoryIcon.init(after);
			memoryData3 = after;
			memoryData4 = after;
		}
		// Each After chart uses its own highest point as its scale. The Before and After charts
		// are therefore not drawn on a shared scale.
		this.afterChartTotal.initPlane(memoryData3.memoryStatus, memoryData3.memoryStatus.highStatusPoint(), null);
		this.afterChartTotal.transform.localScale = Vector3.one;
		this.afterChartChara.initPlane(memoryData4.memoryStatus, memoryData4.memoryStatus.highStatusPoint(), null);
		this.afterChartChara.transform.localScale = Vector3.one;
		if (this.statusChangeButtons != null)
		{
			foreach (StatusChangeButton statusChangeButton in this.statusChangeButtons)
			{
				statusChangeButton.TapChangeButton(true);
			}
		}
	}

	/// <summary>
	/// Blanks every text label on both sides, then resets both character icons. It requires the two
	/// optional CharacterIcon children to have been found in Start. setInfo calls it first so that
	/// a side left unfilled shows empty text instead of stale values.
	/// </summary>
	public void resetInfo()
	{
		this.beforeName.text = string.Empty;
		this.beforeLv.text = string.Empty;
		this.beforePOW.text = string.Empty;
		this.beforeTEC.text = string.Empty;
		this.beforeSTM.text = string.Empty;
		this.beforeSPD.text = string.Empty;
		this.beforeBRN.text = string.Empty;
		this.beforeJMP.text = string.Empty;
		this.afterName.text = string.Empty;
		this.afterLv.text = string.Empty;
		this.afterPOW.text = string.Empty;
		this.afterTEC.text = string.Empty;
		this.afterSTM.text = string.Empty;
		this.afterSPD.text = string.Empty;
		this.afterBRN.text = string.Empty;
		this.afterJMP.text = string.Empty;
		this.afterPOWDiff.text = string.Empty;
		this.afterTECDiff.text = string.Empty;
		this.afterSTMDiff.text = string.Empty;
		this.afterSPDDiff.text = string.Empty;
		this.afterBRNDiff.text = string.Empty;
		this.afterJMPDiff.text = string.Empty;
		this.afterTotalDiff.text = string.Empty;
		this.afterServeDiff.text = string.Empty;
		this.afterReceiveDiff.text = string.Empty;
		this.afterTossDiff.text = string.Empty;
		this.afterSpikeDiff.text = string.Empty;
		this.afterBlockDiff.text = string.Empty;
		this.beforeChara.resetCharaInfo();
		this.afterChara.resetCharaInfo();
	}

	/// <summary>
	/// Same blanking as resetInfo, but it clears both memory icon textures instead of touching the
	/// character icons.
	/// </summary>
	public void resetInfoMemory()
	{
		this.beforeName.text = string.Empty;
		this.beforeLv.text = string.Empty;
		this.beforePOW.text = string.Empty;
		this.beforeTEC.text = string.Empty;
		this.beforeSTM.text = string.Empty;
		this.beforeSPD.text = string.Empty;
		this.beforeBRN.text = string.Empty;
		this.beforeJMP.text = string.Empty;
		this.afterName.text = string.Empty;
		this.afterLv.text = string.Empty;
		this.afterPOW.text = string.Empty;
		this.afterTEC.text = string.Empty;
		this.afterSTM.text = string.Empty;
		this.afterSPD.text = string.Empty;
		this.afterBRN.text = string.Empty;
		this.afterJMP.text = string.Empty;
		this.afterPOWDiff.text = string.Empty;
		this.afterTECDiff.text = string.Empty;
		this.afterSTMDiff.text = string.Empty;
		this.afterSPDDiff.text = string.Empty;
		this.afterBRNDiff.text = string.Empty;
		this.afterJMPDiff.text = string.Empty;
		this.afterTotalDiff.text = string.Empty;
		this.afterServeDiff.text = string.Empty;
		this.afterReceiveDiff.text = string.Empty;
		this.afterTossDiff.text = string.Empty;
		this.afterSpikeDiff.text = string.Empty;
		this.afterBlockDiff.text = string.Empty;
		this.beforeMemoryIcon.clearMemoryTexture();
		this.afterMemoryIcon.clearMemoryTexture();
	}

	/// <summary>
	/// Restores full root scale and activates the object and its background filter before the tween
	/// plays forward. The activeOff callback is removed first, so finishing the opening tween does
	/// not deactivate the window left by an earlier backWindow.
	/// </summary>
	public void openWindow()
	{
		base.gameObject.transform.localScale = Vector3.one;
		base.gameObject.SetActive(true);
		this.filter.SetActive(true);
		EventDelegate.Remove(this.tweenScale.onFinished, new EventDelegate.Callback(this.activeOff));
		this.tweenScale.PlayForward();
	}

	/// <summary>
	/// Hides the filter at once and registers activeOff on the tween's finish. When the reverse
	/// play completes, the whole object is deactivated. openWindow must remove this callback again
	/// before the next forward play.
	/// </summary>
	public void backWindow()
	{
		base.gameObject.transform.localScale = Vector3.one;
		this.filter.SetActive(false);
		EventDelegate.Add(this.tweenScale.onFinished, new EventDelegate.Callback(this.activeOff));
		this.tweenScale.PlayReverse();
	}

	public void activeOff()
	{
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// The early return covers the case where Start has not run yet. Only beforeChartTotal is
	/// checked, on the basis that the other three charts are assigned in the same Start call.
	/// </summary>
	public void chartProgressStop()
	{
		if (this.beforeChartTotal == null)
		{
			return;
		}
		this.beforeChartTotal.progressStop();
		this.beforeChartChara.progressStop();
		this.afterChartTotal.progressStop();
		this.afterChartChara.progressStop();
	}

	/// <summary>
	/// Dispatches on the name of the NGUI button that raised the event. Cancel and OK do the same
	/// thing: in the character detail scene they call collideEnableAll(false, true) on that scene's
	/// header, then close the window. Any other button name does nothing.
	/// </summary>
	public void tapBtn()
	{
		string name = UIButton.current.name;
		switch (name)
		{
		case "ConfCancelBtn":
			// The cast to CharacterDetailMgr is only made after the scene check, because in other
			// scenes the manager is a different type and the cast would throw.
			if (AppMgr.nowScene == SurfDef.Scene.SCENE_CHARACTER_DETAIL)
			{
				CharacterDetailMgr characterDetailMgr2 = (CharacterDetailMgr)AppMgr.getSceneBaseManager();
				characterDetailMgr2.header.collideEnableAll(false, true);
			}
			this.backWindow();
			break;
		case "ConfOkBtn":
			if (AppMgr.nowScene == SurfDef.Scene.SCENE_CHARACTER_DETAIL)
			{
				CharacterDetailMgr characterDetailMgr = (CharacterDetailMgr)AppMgr.getSceneBaseManager();
				characterDetailMgr.header.collideEnableAll(false, true);
			}
			this.backWindow();
			break;
		}
	}

	/// <summary>
	/// Plays the window's open and close scaling. backWindow attaches activeOff to its finished
	/// event, and openWindow detaches it again.
	/// </summary>
	private TweenScale tweenScale;

	/// <summary>
	/// A full-screen filter object. openWindow shows it, and backWindow hides it immediately rather
	/// than waiting for the tween.
	/// </summary>
	private GameObject filter;

	public UIButton OKbutton;

	/// <summary>
	/// This starts as an instance from the initializer and is replaced in Start only if the
	/// CharacterMemoryIcon child exists.
	/// </summary>
	public MemoryIcon beforeMemoryIcon = new MemoryIcon();

	public MemoryIcon afterMemoryIcon = new MemoryIcon();

	private UILabel beforeName;

	private UILabel beforeLv;

	private UILabel beforePOW;

	private UILabel beforeTEC;

	private UILabel beforeSTM;

	private UILabel beforeSPD;

	private UILabel beforeBRN;

	private UILabel beforeJMP;

	private CharacterIcon beforeChara;

	private RadarChart beforeChartTotal;

	private RadarChart beforeChartChara;

	private UILabel afterName;

	private UILabel afterLv;

	private UILabel afterPOW;

	private UILabel afterTEC;

	private UILabel afterSTM;

	private UILabel afterSPD;

	private UILabel afterBRN;

	private UILabel afterJMP;

	private UILabel afterPOWDiff;

	private UILabel afterTECDiff;

	private UILabel afterSTMDiff;

	private UILabel afterSPDDiff;

	private UILabel afterBRNDiff;

	private UILabel afterJMPDiff;

	private UILabel afterTotalDiff;

	private UILabel afterServeDiff;

	private UILabel afterReceiveDiff;

	private UILabel afterTossDiff;

	private UILabel afterSpikeDiff;

	private UILabel afterBlockDiff;

	private CharacterIcon afterChara;

	private RadarChart afterChartTotal;

	private RadarChart afterChartChara;

	/// <summary>
	/// Null when the StatusChangeButton child is missing. Otherwise it holds every
	/// StatusChangeButton component on that one object.
	/// </summary>
	private StatusChangeButton[] statusChangeButtons;
}

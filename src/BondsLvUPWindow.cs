/*
 * Runs the bond level-up popup for two characters. setInfo fills the level, description and skill
 * labels, starts loading both standing pictures, and rewinds the tweens to their start. When the
 * window finishes scaling in, scaleCallBack plays the first tweens and enables input. A
 * TweenPosition later calls moveTweenPos, which either closes the window or, when a skill was
 * gained, plays the skill tweens. The TweenScale among the first skill tweens then chains into
 * startSecondSkill. Awake and setInfo treat a filled skillTweenFirst as the sign that setup has
 * already run.
 */
using UnityEngine;
using System.Collections.Generic;

//==============================================
// @name BondsLvUPWindow
/*---------------------------------------------
 * 心情レベルアップ演出ウィンドウクラス
 * 演出部分を作ったので必要な部分の実装（using forget）
 *---------------------------------------------
 * @日時 2014/3/26
 */
//=============================================
public class BondsLvUPWindow : EventWindow  {
	public UILabel 		newLvLabel 						= null;
	public UILabel 		wasLvLabel 						= null;
	public UILabel		descriptionLabel				= null;
	
	public UILabel		newSkillLabelFirst				= null;
	public UILabel 		newSkillCharaLabelFirst 		= null;
	public UILabel		newSkillLabelSecond				= null;
	public UILabel 		newSkillCharaLabelSecond 		= null;

	public UITexture	characterFirst					= null;
	public UITexture	characterSecond					= null;
	public UITexture	bgTexture						= null;

	//Tween
	public TweenPosition 					titleTween				= null;
	/// <summary>
	/// Hidden by setInfo, then shown and played by scaleCallBack.
	/// </summary>
	public List<TweenPosition>				firstTweenList			= new List<TweenPosition>();
	/// <summary>
	/// Played only on the new-skill path of moveTweenPos; setInfo rewinds these but leaves them
	/// active.
	/// </summary>
	public List<UITweener>					secondTweenList			= new List<UITweener>();
	public GameObject						skillTweenFirstObj		= null;
	/// <summary>
	/// Every UITweener on skillTweenFirstObj, filled once in Awake; being non-null also marks Awake
	/// as done.
	/// </summary>
	private UITweener[]						skillTweenFirst			= null;
	public TweenPosition					skillTweenSecond		= null;
	
	/// <summary>
	/// Set by setInfo when the first skill has a name; moveTweenPos closes the window when it is
	/// false.
	/// </summary>
	private bool							isNewSkill				= false;
	private TrainingMgr						manager					= null;	//呼び出し元のトレーニングマネージャー

	//==============================================
	/**
	  * 初期化
	  */
	protected override void Awake()
	{
		// Awake can run twice, once from Unity and once from setInfo. Without this guard, the
		// second run would add startSecondSkill to onFinished again.
		if(skillTweenFirst != null)
		{
			return;
		}
		
		base.Awake();
		skillTweenFirst = skillTweenFirstObj.GetComponents<UITweener>();
		TweenScale ts = null;
		// Only the first TweenScale found gets the callback; the other tweens play without
		// chaining.
		for(int i = 0; i < skillTweenFirst.Length; ++i)
		{
			if(skillTweenFirst[i] is TweenScale)
			{
				ts = skillTweenFirst[i] as TweenScale;
				break;
			}
		}
		EventDelegate.Add(ts.onFinished, startSecondSkill);
        // collide stays off until scaleCallBack turns it on after the scale-in.
        collide.enabled = false;
	}
	
	//==============================================
	/**
	  * ウィンドウをセットする
	  * 
	  * @param Training _manager トレーニングマネージャー
	  * @param int _wasLv 上がる前のレベル
	  * @param int _newLv レベルUP後のレベル
	  * @param int _firstID 上がったキャラ
	  * @param int _secondID 上がったキャラ
	  * @param Skill newSkillFirst _firstIDの得た技
	  * @param Skill newSkillSecond _secondIDの得た技
	  */
	public void setInfo(TrainingMgr _mgr, int wasLv, int newLv, int firstID, int secondID, Skill newSkillFirst, Skill newSkillSecond)
	{
		AppMgr.getSceneBaseManager().objSound.PlaySE(SurfDef.SE.USE_LEVEL_UP);
		// setInfo can run before Unity has called Awake; an unset skillTweenFirst is taken as the
		// sign that setup has not happened yet.
		if(skillTweenFirst == null)
		{
			Awake();
		}
		
		
		manager = _mgr;
		isNewSkill = false;
		
		wasLvLabel.text = wasLv.ToString();
		newLvLabel.text = newLv.ToString();
		
		CharaData firstData = AppMgr.charaDataList[firstID];
		CharaData secondData = AppMgr.charaDataList[secondID];
		descriptionLabel.text = string.Format("{0}と{1}の絆レベルが上がった！", firstData.familyName, secondData.familyName);
		
		// A skill counts as new only when the first one is non-null with a non-empty name. The
		// second character's labels are filled under the same test. A level above 1 switches the
		// wording from gaining the skill to levelling it up.
		if(newSkillFirst != null && newSkillFirst.skillName != string.Empty)
		{
			string appText = "が絆技を獲得";
			if(newSkillFirst.lv > 1)
			{
				appText = "の絆技がレベルアップ";
			}
			
			newSkillCharaLabelFirst.text = firstData.familyName + firstData.firstName + appText;
			newSkillLabelFirst.text = newSkillFirst.skillName;
			
			newSkillCharaLabelSecond.text = secondData.familyName + secondData.firstName + appText;
			newSkillLabelSecond.text = newSkillSecond.skillName;

			isNewSkill = true;
		}
		
		// Master IDs are zero-padded to three digits for the asset name, so 7 becomes "007".
		ASSET assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.CHARA_STAND, firstData.masterCharaId.ToString("d3"));
		StartCoroutine(Utility.texture2DSetUITexture(characterFirst, assetData, true, true));
		
		assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.CHARA_STAND, secondData.masterCharaId.ToString("d3"));
		StartCoroutine(Utility.texture2DSetUITexture(characterSecond, assetData, true, true));
		
		// Everything is rewound to its first frame, so a reused window starts from the same state.
		// The first list and the skill tweens are also hidden until their callbacks show them.
		foreach(TweenPosition tw in firstTweenList)	
		{
			tw.ResetToBeginning();
			tw.gameObject.SetActive(false);
		}
		foreach(UITweener tw in secondTweenList)	
		{
			tw.ResetToBeginning();
		}
		foreach(UITweener tp in skillTweenFirst)
		{
			tp.ResetToBeginning();
			tp.gameObject.SetActive(false);
		}
		skillTweenSecond.ResetToBeginning();
		skillTweenSecond.gameObject.SetActive(false);

		// The sub tutorial plays only when SetPass returns true for this type.
		if(TutorialMgr.Instance.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.BOND_LEVEL_UP))
		{
			SubTutorial.Play(TutorialDef.SERIF_CAT.BOND_LEVEL_UP, AppMgr.getSceneBaseManager(), -1, null);
		}
	}
	
	//==============================================
	/**
	  * 絆の画面終了時にキックして絆技の画面を始める
	  */
	public void startSecondSkill()
	{
		// Reached from the TweenScale in skillTweenFirst, so the second skill panel appears only
		// after the first has scaled in.
		skillTweenSecond.gameObject.SetActive(true);
		skillTweenSecond.PlayForward();
	}
	
	//==============================================
	/**
	  * ウィンドウが拡大終了時に発火
	  * tweenを再生
	  */
	public void scaleCallBack()
	{
		// Runs once the window's scale-in ends; enabling collide here is what lets input reach the
		// window.
		foreach(TweenPosition tw in firstTweenList)	
		{
			tw.gameObject.SetActive(true);
			tw.PlayForward();
		}
        collide.enabled = true;
	}
	
	//==============================================
	/**
	  * TweenPositionクラスから発火
	  * tweenを動かしたいので
	  */
	public void moveTweenPos()
	{
		// With no new skill, the sequence ends here and the window closes.
		if(isNewSkill == false)
		{
            closeWindow();
			return;
		}
		
		if(TutorialMgr.Instance.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.BOND_GET))
		{
		}
		
		// Destroy is deferred to the end of the frame, so the old PlaySE and the new one exist
		// together briefly. After that, only the new one set to BOND_GED remains.
		PlaySE ps = this.gameObject.GetComponent<PlaySE>();
		if(ps)
		{
			Destroy(ps);
		}
		
		ps = this.gameObject.AddComponent<PlaySE>();
		ps.SEType = SurfDef.SE.BOND_GED;
		
		// secondTweenList and skillTweenFirst start together; the TweenScale among the latter
		// later triggers startSecondSkill.
		foreach(UITweener tw in secondTweenList)	
		{
			tw.gameObject.SetActive(true);
			tw.PlayForward();
		}

		foreach(UITweener tp in skillTweenFirst)
		{
			tp.gameObject.SetActive(true);
			tp.PlayForward();
		}
	}

	//==============================================
	/**
	  * タイトルを隠させる
	  */
	public void hideTitleSprite()
	{
		titleTween.gameObject.SetActive(false);
	}

	//==============================================
	/**
	  * テクスチャを解放する（メモリのため）
	  */
	public void releaseTexture()
	{
		// Only characterFirst is checked; both textures are then cleared so the window drops its
		// references to them.
		if(characterFirst == null)
		{
			return;
		}
		
		characterFirst.mainTexture = null;
		characterSecond.mainTexture = null;
	}
}

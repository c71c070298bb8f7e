/*
 * Drives one training character on screen: it spawns an animated body from a prefab, reskins that
 * body's sprites for a given character, replays its tweens with a shared start delay, and animates
 * the experience gauge and the bond gauge one level at a time. Awake caches the balloons, gauges
 * and level labels from fixed child paths, so the hierarchy must already hold them.
 * createCharacter must run before setCharaSprite, setSpriteDepth or play, because those methods
 * read the spawned object and the lists it fills. Callers can poll the two public flags to see
 * when the gauge coroutines started by updateProgressBar have finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrainingChara : MonoBehaviour 
{
	//--------------------------------フィールド
	//キャラクターID
	public int characterID;
	//アニメーションキャラの親以下のオブジェクト
	GameObject animationCharaObj;
	//キャラクターのアニメーションで必要なディレイの合計
	float allDelayTime;
	//キャラクターのエフェクト
	UISprite effectSprite;
	//キャラクターのTween
	List<UITweener[]> tweenerList = new List<UITweener[]>();
	//キャラクターのスプライト
	List<UISprite> spriteList = new List<UISprite>();
	//吹き出しのスプライトのList
	Dictionary<BattleDef.TOUCH_ACTION_RESULT,List<UISprite>> balloonSpriteList = new Dictionary<BattleDef.TOUCH_ACTION_RESULT,List<UISprite>>();
	//ゲージの親オブジェクト
	GameObject barParent;
	//キャラクターのゲージ
	ProgressUpdateBar charaLvBar;
	//絆ゲージ
	ProgressUpdateBar bondsLvBar;
	//キャラクターのレベルの文字
	UILabel lvLabelChara;
	//絆レベルの文字
	UILabel lvLabelBonds;
	//ゲージループの管理
	public bool isBarUpdateNowChara;
	public bool isBarUpdateNowBonds;
	//---------------------------------関数
	void Awake()
	{
		// Each result gets its own new list: MISS and SUCCESS map to one balloon sprite each and
		// SUPER_SUCCESS to three, so setBalloonSprite can show a whole set at once.
		List<UISprite> balloonSpriteTemp = new List<UISprite>();
		balloonSpriteTemp.Add(gameObject.transform.FindChild("Balloon_01/BalloonSprite").GetComponent<UISprite>());
		balloonSpriteList.Add(BattleDef.TOUCH_ACTION_RESULT.MISS,balloonSpriteTemp);
		balloonSpriteTemp = new List<UISprite>();
		balloonSpriteTemp.Add(gameObject.transform.FindChild("Balloon_02/BalloonSprite").GetComponent<UISprite>());
		balloonSpriteList.Add(BattleDef.TOUCH_ACTION_RESULT.SUCCESS,balloonSpriteTemp);
		balloonSpriteTemp = new List<UISprite>();
		balloonSpriteTemp.Add(gameObject.transform.FindChild("Balloon_03/BalloonSprite1").GetComponent<UISprite>());
		balloonSpriteTemp.Add(gameObject.transform.FindChild("Balloon_03/BalloonSprite2").GetComponent<UISprite>());
		balloonSpriteTemp.Add(gameObject.transform.FindChild("Balloon_03/BalloonSprite3").GetComponent<UISprite>());
		balloonSpriteList.Add(BattleDef.TOUCH_ACTION_RESULT.SUPER_SUCCESS,balloonSpriteTemp);
		barParent = gameObject.transform.FindChild("Gauge").gameObject;
		charaLvBar = barParent.transform.FindChild("CharacterLvBar").GetComponent<ProgressUpdateBar>();
		bondsLvBar = barParent.transform.FindChild("BondsLvBar").GetComponent<ProgressUpdateBar>();
		lvLabelChara = charaLvBar.transform.FindChild("LvLabel").GetComponent<UILabel>();
		lvLabelBonds = bondsLvBar.transform.FindChild("LvLabel").GetComponent<UILabel>();
	}

	public void createCharacter(string prefabName, int charaID)
	{
		characterID = charaID;
		animationCharaObj = Instantiate(Resources.Load("Prefab/Training/"+prefabName)) as GameObject;
		animationCharaObj.transform.parent = gameObject.transform;
		animationCharaObj.transform.localScale = Vector3.one;
		animationCharaObj.transform.localPosition = Vector3.zero;
		for(int index = 0; index < animationCharaObj.transform.childCount; index++)
		{
			tweenerList.Add(animationCharaObj.transform.GetChild(index).GetComponents<UITweener>());
			setCharaSprite(charaID);
			spriteList.Add(animationCharaObj.transform.GetChild(index).GetComponent<UISprite>());
		}
		if(animationCharaObj.transform.FindChild("eff") != null) effectSprite = animationCharaObj.transform.FindChild("eff").GetComponent<UISprite>();
	}

	/// <summary>
	/// Points every child's ABSprite except eff at the chibi atlas for the character's master ID,
	/// and replaces the part of the sprite name before the first underscore with that ID in three
	/// digits. For master ID 7 the atlas becomes AtlasCharaChibi_007 and a sprite named 012_walk
	/// becomes 007_walk. Names without an underscore are left as they are.
	/// </summary>
	public void setCharaSprite(int charaID)
	{
		for(int index = 0; index < animationCharaObj.transform.childCount; index++)
		{
			if(animationCharaObj.transform.GetChild(index).name == "eff") continue;
			int masterCharaID = AppMgr.charaDataList[charaID].masterCharaId;
			ABSprite sprite = animationCharaObj.transform.GetChild(index).GetComponent<ABSprite>();
			sprite.m_AtlasName = "AtlasCharaChibi_"+masterCharaID.ToString("000");
			string spriteName = sprite.spriteName;
			int spliter = spriteName.IndexOf("_");
			if(spliter != -1){
				sprite.spriteName = masterCharaID.ToString("000")+spriteName.Substring(spliter);
			}
		}
	}

	/// <summary>
	/// Layers the character: for depth 10, the body sprites get 10, the effect gets 9 and every
	/// balloon gets 11. The effect is written after the loop because spriteList also holds the eff
	/// child's sprite, so this later write is what puts it below the body.
	/// </summary>
	public void setSpriteDepth(int depth)
	{
		foreach(UISprite sprite in spriteList)
		{
			sprite.depth = depth;
		}
		if(effectSprite != null) effectSprite.depth = depth -1;
		foreach(List<UISprite> sprites in balloonSpriteList.Values){
			foreach(UISprite sprite in sprites){
				sprite.depth = depth +1;
			}
		}
	}

	public void setBarPos(Vector3 pos)
	{
		barParent.transform.localPosition = pos;
	}

	/// <summary>
	/// キャラクター再生-
	/// </summary>
	public void play(float startDelay = 0.0f)
	{
		// With no tweens or a negative delay, nothing plays and allDelayTime is left unchanged.
		if(tweenerList.Count <= 0) return;
		if(startDelay < 0.0f) return;
		foreach(UITweener[] tweenArray in tweenerList)
		{
			for(int index = 0; index < tweenArray.Length; index++)
			{
				tweenArray[index].enabled = false;
				// allDelayTime holds the start delay that was applied last time. Subtracting it
				// and adding the new delay keeps each tween at its base delay plus startDelay: a
				// tween with base 0.2 played with 1.0 gets 1.2, and a later play(0.5) turns that
				// into 1.2 - 1.0 + 0.5 = 0.7.
				tweenArray[index].delay-=allDelayTime;
				tweenArray[index].delay+=startDelay;
				tweenArray[index].PlayForward();
			}
		}
		allDelayTime = startDelay;
	}

	//-----------------------------レベルゲージ

	public void updateProgressBar(TrainingMgr.trainingExpInfo info)
	{
		//吹き出しは全部隠す
		foreach(KeyValuePair<BattleDef.TOUCH_ACTION_RESULT,List<UISprite>> pair in balloonSpriteList)
		{
			foreach(UISprite _sprite in pair.Value)
			{
				_sprite.gameObject.SetActive(false);
			}
		}
		// Both flags are raised before the coroutines start, so a caller polling them never sees a
		// finished state too early. Each coroutine lowers its own flag, even when its values did
		// not change.
		isBarUpdateNowChara = true;
		isBarUpdateNowBonds = true;
		StartCoroutine(updateCharaExpBar(info));
		StartCoroutine(updateBondsExpBar(info));
	}

	private IEnumerator updateCharaExpBar(TrainingMgr.trainingExpInfo info)
	{
		if(info.wasCharaExp == info.newCharaExp && info.wasCharaLv == info.newCharaLv)
		{
			isBarUpdateNowChara = false;
			yield break;
		}
		// Walks from wasCharaLv up to newCharaLv inclusive, one gauge pass per level, so going
		// from level 3 to level 5 plays LV 3, LV 4 and LV 5. If the new level is lower than the
		// old one, the loop never runs and the flag is simply cleared.
		int count = info.wasCharaLv;
		while(count <= info.newCharaLv)
		{
			charaLvBar.gameObject.SetActive(true);
			string callBackName = "finishInterProgressBarChara";
			lvLabelChara.text = "LV "+count.ToString();
			if(count == info.newCharaLv)
			{
				charaLvBar.valueUpdateStart(0f,TrainingDef.PROGRESS_BAR_TIME, info.wasCharaExp, info.newCharaExp, info.newNextCharaExp, 0,callBackName,gameObject);
			}
			else
			{
				int now = info.wasCharaExp;

				// Zeroing wasCharaExp means that once any level-up pass has played, the final
				// level's pass also starts from 0 instead of the old experience.
				info.wasCharaExp = 0;
				if(count != info.newCharaLv)
				{
					now = 0;
				}
				charaLvBar.valueUpdateStart(0f,TrainingDef.PROGRESS_BAR_TIME,now,100-now,100,0,callBackName,gameObject);
			}
			// Waits frame by frame until isUpdate is cleared, either by
			// finishInterProgressBarChara (the name passed as the callback) or by waitBarHide.
			// Only then does the next level's pass begin.
			while(charaLvBar.isUpdate)
			{
				yield return 0;
			}
			count++;
		}
		isBarUpdateNowChara = false;
		yield return 0;
	}

	private IEnumerator updateBondsExpBar(TrainingMgr.trainingExpInfo info)
	{
		if(info.wasBondsExp == info.newBondsExp && info.wasBondsLv == info.newBondsLv)
		{
		    isBarUpdateNowBonds = false;
			yield break;
		}
		int count = info.wasBondsLv;
		while(count <= info.newBondsLv)
		{
			lvLabelBonds.text = "絆LV "+count.ToString();
			bondsLvBar.gameObject.SetActive(true);
			string callBackName = "finishInterProgressBarBonds";
			if(count == info.newBondsLv)
			{
				bondsLvBar.valueUpdateStart(0f,TrainingDef.PROGRESS_BAR_TIME,info.wasBondsExp,info.newBondsExp,info.newNextBondsExp,0,callBackName,gameObject);
			}
			else
			{
				int now = info.wasBondsExp;
				info.wasBondsExp = 0;
				if(count != info.newBondsLv)
				{
					now = 0;
				}
				bondsLvBar.valueUpdateStart(0f,TrainingDef.PROGRESS_BAR_TIME,now,100,info.newNextBondsExp,0,callBackName,gameObject);
			}
			while(bondsLvBar.isUpdate)
			{
				yield return 0;
			}
			count++;
		}

	    isBarUpdateNowBonds = false;
		yield return 0;
	}

	//-----------------------------その他のアニメ再生

	public void setBalloonSprite(BattleDef.TOUCH_ACTION_RESULT type)
	{
		// Only activates the balloons for the given result. The others keep their current state,
		// which updateProgressBar and waitBarHide reset by hiding all of them.
		foreach(KeyValuePair<BattleDef.TOUCH_ACTION_RESULT,List<UISprite>> pair in balloonSpriteList)
		{
			if(pair.Key == type)
			{
				foreach(UISprite sprite in pair.Value)
				{
					sprite.gameObject.SetActive(true);
				}
			}
		}
	}

	public void finishInterProgressBarChara(){ charaLvBar.isUpdate = false; }

	public void finishInterProgressBarBonds(){ bondsLvBar.isUpdate = false; }


	public void waitBarHide()
	{
		// Clearing both isUpdate flags releases any running gauge coroutine from its current wait
		// before the bars and all balloons are hidden.
		charaLvBar.isUpdate = false;bondsLvBar.isUpdate = false;
		charaLvBar.gameObject.SetActive(false);
		bondsLvBar.gameObject.SetActive(false);
		foreach(KeyValuePair<BattleDef.TOUCH_ACTION_RESULT,List<UISprite>> pair in balloonSpriteList)
		{
			foreach(UISprite sprite in pair.Value)
			{
				sprite.gameObject.SetActive(false);
			}
		}
	}
}

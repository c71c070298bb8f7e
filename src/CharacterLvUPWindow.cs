/*
 * Runs the character level-up popup with two radar charts. setInfo draws the previous stats on
 * preChart and an inflated copy of the new stats on newChart at the previous scale. It also fills
 * the level and stat labels, then hides the stat labels. When newChart finishes drawing it calls
 * newChartCallBack, which starts reductionChart. That coroutine reveals the labels and, over
 * CHART_SIZE_UPDATE_TIME, shrinks the inflated values to the real new stats while growing the
 * scale to the new highest stat. The coroutine field lets a later setInfo stop an animation that
 * is still running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//==============================================
// @name CharacterLvUPWindow
/*---------------------------------------
 * @brief キャラクターレベルアップ演出ウィンドウクラス
 *---------------------------------------
 * @日時 2013/09/09
 */
//=============================================
public class CharacterLvUPWindow : EventWindow  {
    public RadarChart preChart;
    public RadarChart newChart;
	public UILabel descriptionLabel;
	public UITexture bgTexture;
	public UITexture characterTexture;

	public UILabel preLvLabel;
	public UILabel prePOWLabel;
	public UILabel preSPDLabel;
	public UILabel preTECLabel;
	public UILabel preBRNLabel;
	public UILabel preSTMLabel;
	public UILabel preJMPLabel;

	public UILabel newLvLabel;
	public UILabel newPOWLabel;
	public UILabel newSPDLabel;
	public UILabel newTECLabel;
	public UILabel newBRNLabel;
	public UILabel newSTMLabel;
	public UILabel newJMPLabel;

	/// <summary>
	/// Highest stat of the new status, the scale reductionChart grows newChart toward.
	/// </summary>
	private int maxHighStatus = 0;
	/// <summary>
	/// Highest stat of the previous status, the scale both charts start at.
	/// </summary>
	private float maxPrevious = 0;
	
	private Character.Status preStatus;
	private Character.Status newStatus;
	private Character.Status firstStatus;
	
	/// <summary>
	/// Working copy drawn on newChart; reductionChart pulls it down toward newStatus frame by
	/// frame.
	/// </summary>
	private Character.Status tmpNewStatus = new Character.Status();
	
	/// <summary>
	/// Handle of the running reductionChart, kept so setInfo can stop it.
	/// </summary>
	private Coroutine coroutine;
	
	//トゥイーン
	private List<TweenPosition> posTweens = new List<TweenPosition>();
	


    //==============================================
    /**
      * 初期化
      */
    protected override void Awake()
	{
		base.Awake();
        // Set before setInfo calls initPlane on newChart.
        newChart.shaderPath = "Material/RadarChartRed";
        collide.enabled = false;
    }
	
	//==============================================
	/**
	  * ウィンドウをセットする
	  * 
	  * @param Training _mgr トレーニングマネージャー
	  * @param int _charaID 上がったキャラのマスタID
	  * @param string _charaName 上がったキャラの名前
	  * @param Status _previousStatus 前のステータス
	  * @param Status _newStatus 新しいステータス
	  * @param Status _firstStatus 
	  */
	public void setInfo(TrainingMgr _mgr, int charaID, string charaName, Character.Status previousStatus, Character.Status newStatus, Character.Status firstStatus)
	{
		// Without this stop, an earlier reductionChart would keep calling setStatus on newChart
		// alongside the new one.
		if(coroutine != null)
		{
			StopCoroutine(coroutine);
		}
		
		AppMgr.getSceneBaseManager().objSound.PlaySE(SurfDef.SE.LEVEL_UP);
		
		if(characterTexture == null)
		{
			Awake();
		}
		
		ASSET assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.CHARA_STAND, charaID.ToString("d3"));
		StartCoroutine(Utility.texture2DSetUITexture(characterTexture, assetData, true, false));
		
		descriptionLabel.text = charaName + "のLVが上がった！";
		
		// newChart is also started at maxPrevious; reductionChart later moves its scale to
		// maxHighStatus.
		maxPrevious = previousStatus.highStatusPoint();
		maxHighStatus = newStatus.highStatusPoint();
		preChart.initPlane(previousStatus, (int)maxPrevious);
		
		this.newStatus = newStatus;
		this.preStatus = previousStatus;
		this.firstStatus = firstStatus;
		
		// tmpNewStatus starts as a fresh Status plus newStatus at factor 1.0f. Each stat is then
		// raised by the LONG_VIEW_SIZE fraction, truncated: with a factor of 0.2, power 120
		// becomes 120 + 24 = 144. So newChart first draws stats larger than the real ones.
		tmpNewStatus = new Character.Status();
		tmpNewStatus.addStatus(this.newStatus, 1.0f);
		tmpNewStatus.power += (int)(tmpNewStatus.power * TrainingDef.CHARA_LVUP_CHART_LONG_VIEW_SIZE);
		tmpNewStatus.speed += (int)(tmpNewStatus.speed * TrainingDef.CHARA_LVUP_CHART_LONG_VIEW_SIZE);
		tmpNewStatus.technique += (int)(tmpNewStatus.technique * TrainingDef.CHARA_LVUP_CHART_LONG_VIEW_SIZE);
		tmpNewStatus.brain += (int)(tmpNewStatus.brain * TrainingDef.CHARA_LVUP_CHART_LONG_VIEW_SIZE);
		tmpNewStatus.staminaMax += (int)(tmpNewStatus.staminaMax * TrainingDef.CHARA_LVUP_CHART_LONG_VIEW_SIZE);
		tmpNewStatus.jump += (int)(tmpNewStatus.jump * TrainingDef.CHARA_LVUP_CHART_LONG_VIEW_SIZE);
		// The callback is bound by method name, so renaming newChartCallBack breaks the chain into
		// reductionChart.
		newChart.initPlane(tmpNewStatus, (int)maxPrevious, new EventDelegate(this, "newChartCallBack"));

		preChart.progressStart();
		newChart.progressStart();
		
		// The pre column shows the previous level but the new stat totals. The new column shows
		// each gain in NGUI yellow markup: power 80 to 95 gives "95" and "[FFF805]+15".
		preLvLabel.text = previousStatus.lv.ToString();
		prePOWLabel.text = newStatus.power.ToString();
		preSPDLabel.text = newStatus.speed.ToString();
		preTECLabel.text = newStatus.technique.ToString();
		preBRNLabel.text = newStatus.brain.ToString();
		preSTMLabel.text = newStatus.staminaMax.ToString();
		preJMPLabel.text = newStatus.jump.ToString();
		
		newLvLabel.text = newStatus.lv.ToString();
		newPOWLabel.text = "[FFF805]+" + (newStatus.power - previousStatus.power).ToString();
		newSPDLabel.text = "[FFF805]+" + (newStatus.speed - previousStatus.speed).ToString();
		newTECLabel.text = "[FFF805]+" + (newStatus.technique - previousStatus.technique).ToString();
		newBRNLabel.text = "[FFF805]+" + (newStatus.brain - previousStatus.brain).ToString();
		newSTMLabel.text = "[FFF805]+" + (newStatus.staminaMax - previousStatus.staminaMax).ToString();
		newJMPLabel.text = "[FFF805]+" + (newStatus.jump - previousStatus.jump).ToString();

		// All stat labels stay hidden until reductionChart shows them after newChart has drawn.
		prePOWLabel.gameObject.SetActive(false);
		preSPDLabel.gameObject.SetActive(false);
		preTECLabel.gameObject.SetActive(false);
		preBRNLabel.gameObject.SetActive(false);
		preSTMLabel.gameObject.SetActive(false);
		preJMPLabel.gameObject.SetActive(false);
		
		newPOWLabel.gameObject.SetActive(false);
		newSPDLabel.gameObject.SetActive(false);
		newTECLabel.gameObject.SetActive(false);
		newBRNLabel.gameObject.SetActive(false);
		newSTMLabel.gameObject.SetActive(false);
		newJMPLabel.gameObject.SetActive(false);
		
		// posTweens are rewound and hidden here and shown again by scaleCallBack.
		foreach(TweenPosition tw in posTweens)	
		{
			tw.ResetToBeginning();
			tw.gameObject.SetActive(false);
		}
	}
	
	//==============================================
	/**
	  * ウィンドウが拡大終了時に発火
	  * tweenを再生
	  */
	public void scaleCallBack()
	{
		foreach(TweenPosition tw in posTweens)	
		{
			tw.gameObject.SetActive(true);
			tw.PlayForward();
		}
        collide.enabled = true;
	}
	
	//==============================================
	/**
	  * 新しいチャートが出来上がったら
	  * どれくらい伸びたかの演出 
	  */
	public void newChartCallBack()
	{
		// Storing the handle lets the next setInfo stop this coroutine.
		coroutine = StartCoroutine(reductionChart());
	}
	
	//==============================================
	/**
	  * 一定時間後、新しいチャートをアニメーションで広げる
	  */
	public IEnumerator reductionChart()
	{
		prePOWLabel.gameObject.SetActive(true);
		preSPDLabel.gameObject.SetActive(true);
		preTECLabel.gameObject.SetActive(true);
		preBRNLabel.gameObject.SetActive(true);
		preSTMLabel.gameObject.SetActive(true);
		preJMPLabel.gameObject.SetActive(true);

		newPOWLabel.gameObject.SetActive(true);
		newSPDLabel.gameObject.SetActive(true);
		newTECLabel.gameObject.SetActive(true);
		newBRNLabel.gameObject.SetActive(true);
		newSTMLabel.gameObject.SetActive(true);
		newJMPLabel.gameObject.SetActive(true);
		
		float time = 0.0f;
		float maxNew = newChart.maxStatus;
		float tmpStatus = maxNew;
		
		while(true)
		{
			time += Time.deltaTime;
			
			// The scale moves linearly with t = time / CHART_SIZE_UPDATE_TIME: with maxPrevious
			// 100, maxHighStatus 120 and t 0.5, the chart is drawn at 110.
			tmpStatus = maxPrevious + ((maxHighStatus - maxPrevious) * (time / TrainingDef.CHART_SIZE_UPDATE_TIME));
			
			// Each stat loses the fraction t of its remaining gap to newStatus, applied to the
			// already reduced value every frame, so the drop speeds up as t grows. Example: 144
			// toward 120 at t 0.25 drops by 6 to 138. Truncation means a gap of 5 at t 0.1 loses
			// nothing that frame.
			tmpNewStatus.power -= (int)((tmpNewStatus.power - newStatus.power) * (time / TrainingDef.CHART_SIZE_UPDATE_TIME));
			tmpNewStatus.speed -= (int)((tmpNewStatus.speed - newStatus.speed) * (time / TrainingDef.CHART_SIZE_UPDATE_TIME));
			tmpNewStatus.technique -= (int)((tmpNewStatus.technique - newStatus.technique) * (time / TrainingDef.CHART_SIZE_UPDATE_TIME));
			tmpNewStatus.brain -= (int)((tmpNewStatus.brain - newStatus.brain) * (time / TrainingDef.CHART_SIZE_UPDATE_TIME));
			tmpNewStatus.staminaMax -= (int)((tmpNewStatus.staminaMax - newStatus.staminaMax) * (time / TrainingDef.CHART_SIZE_UPDATE_TIME));
			tmpNewStatus.jump -= (int)((tmpNewStatus.jump - newStatus.jump) * (time / TrainingDef.CHART_SIZE_UPDATE_TIME));
			
			// The clamp keeps each stat from going below its real value. Once t reaches 1 the
			// subtraction overshoots, and the clamp lands every stat exactly on newStatus.
			tmpNewStatus.power = Mathf.Max(newStatus.power, tmpNewStatus.power);
			tmpNewStatus.speed = Mathf.Max(newStatus.speed, tmpNewStatus.speed);
			tmpNewStatus.technique = Mathf.Max(newStatus.technique, tmpNewStatus.technique);
			tmpNewStatus.brain = Mathf.Max(newStatus.brain, tmpNewStatus.brain);
			tmpNewStatus.staminaMax = Mathf.Max(newStatus.staminaMax, tmpNewStatus.staminaMax);
			tmpNewStatus.jump = Mathf.Max(newStatus.jump, tmpNewStatus.jump);
			
			newChart.setStatus(tmpNewStatus, (int)tmpStatus);
			
			// The frame where time reaches the duration is still drawn before the loop ends, so
			// the last setStatus uses t of at least 1.
			if(time >= TrainingDef.CHART_SIZE_UPDATE_TIME)
			{
				time = TrainingDef.CHART_SIZE_UPDATE_TIME;
				break;
			}
			yield return 0;
		}
		
		yield return 0;
	}
	
	
	//==============================================
	/**
	  * テクスチャを解放する（メモリのため）
	  */
	public void releaseTexture()
	{
		// Clearing mainTexture drops the window's reference to the loaded picture.
		if(characterTexture == null)
		{
			return;
		}
		
		characterTexture.mainTexture = null;
	}
}

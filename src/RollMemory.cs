/*
 * Drives a card that flips between memories during a roll pickup and shows name, rarity stars,
 * stats, action values and skill. Awake sorts the TweenRotation components on memoryParent into a
 * turn-away tween and a turn-back tween, and the end of the turn-away calls turnNext(0). turnStart
 * is called repeatedly with a counter: two of every three calls only switch the visible panel, and
 * the third updates the rate labels, starts the turn-away and stores the new memory. turnNext then
 * fills the labels before the icon loads and the turn-back plays. setParamColor marks the highest
 * values in orange.
 */
using UnityEngine;
using System.Collections.Generic;

public class RollMemory : TweenWindow
{
	public enum	RollStatus
	{
		HIDE,
		NEXT,
	}

	/// <summary>
	/// One tween per status, keyed by the tween's target y angle in Awake; Dictionary.Add throws if
	/// two tweens share the same angle.
	/// </summary>
	private Dictionary<RollStatus, TweenRotation> rollList = new Dictionary<RollStatus, TweenRotation>();

	public UITexture	memoryTexture;

	public GameObject	memoryParent;

	public GameObject	memoryStatus;
	public GameObject	memoryAction;
	public GameObject	memorySkill;

	public UILabel		memoryNameLabel;

	public UILabel		memoryPowLabel;
	public UILabel		memorySpdLabel;
	public UILabel		memoryTecLabel;
	public UILabel		memoryBrnLabel;
	public UILabel		memoryStmLabel;
	public UILabel		memoryJmpLabel;

	public UILabel		memoryTotal;
	public UILabel		memoryServe;
	public UILabel		memoryReceive;
	public UILabel		memoryToss;
	public UILabel		memorySpike;
	public UILabel		memoryBlock;

	public UILabel		memorySkillNameLabel;
	public UILabel		memorySkillDetailLabel;

	public UILabel		rollPickUpNumLabel;
	public List<UILabel>rollPickUpRateLabels;


	/// <summary>
	/// The memory shown or about to be shown; turnStart replaces it and turnNext reads it.
	/// </summary>
	private MemoryData	memoryData;
	public	UIGrid		rarityGrid;

    /// <summary>
    /// Run after the icon texture has loaded and the turn-back tween has started.
    /// </summary>
    public List<EventDelegate> turnStartCallBack = null;

    public TweenWindow rateDisplayTween;

    /// <summary>
    /// 隠す
    /// </summary>
    /// <param name="onFinished">再生完了後の処理</param>
    public override void Hide(EventDelegate.Callback onFinished = null)
	{
		base.Hide(onFinished);
	}

	/// <summary>
	/// 表示
	/// </summary>
	/// <param name="onFinished">再生完了後の処理</param>
	public override void Show(EventDelegate.Callback onFinished = null)
	{
		base.Show(onFinished);
	}	

	/// <summary>
	/// 生成
	/// </summary>
	/// <returns>生成したインスタンス</returns>
	public static RollMemory createInstance (Transform _parent)
	{
		RollMemory		turnObj;

		// Loads the prefab and parents it at the origin with a uniform local scale of 0.9.
		turnObj = Instantiate (Resources.Load< RollMemory >("Prefab/Gasha/Dynamic/GashaPickUp"));
		turnObj.transform.parent = _parent;
		turnObj.transform.localPosition = Vector3.zero;
		turnObj.transform.localScale = Vector3.one * 0.9f;

		return turnObj;
	}


	/// <summary>
	/// Starts with an empty MemoryData so the masterMemoryID check in turnStart has an object to
	/// test on the first call.
	/// </summary>
	void Awake(){

		memoryData = new MemoryData();

		// ロール
		TweenRotation[] wariTse = memoryParent.GetComponents< TweenRotation >();
		for (int i = 0; i < wariTse.Length; i++) {
			// Tweens are told apart by their target y: 90 turns the card away, 360 turns it back.
			// A tween with any other angle is ignored, and if no 90 tween exists the lookup below
			// throws.
			if (wariTse [i].to.y == 90.0f) {
				rollList.Add (RollStatus.HIDE, wariTse [i]);
			} else if (wariTse [i].to.y == 360.0f) {
				rollList.Add (RollStatus.NEXT, wariTse [i]);
			}
		}
		EventDelegate.Add(rollList[RollStatus.HIDE].onFinished, () => this.turnNext(0));

	}

	// 呼び出しの始まり
	public void turnStart (MemoryData memoryData, int rate, int call_cnt, int nowNum, int maxNum) {

		// call_cnt modulo 3 picks the step: 0 shows the status panel, 1 the skill panel and 2 does
		// a full turn. For example call_cnt 4 gives 1 and shows skills, and 5 gives 2 and turns.
		if (call_cnt % 3 != 2) {
			Debug.Log ((call_cnt % 3 + 1));
			turnNext (call_cnt % 3 + 1);
			return;
		}

		rollPickUpNumLabel.text = string.Format("{0}/{1}", nowNum + 1, maxNum);
		foreach (UILabel _label in rollPickUpRateLabels) {
			// Labels are rewritten only when the rate is above MEMORY_RATE_BASE; a rate of 1.5
			// times the base shows 1.5倍!!. At or below the base the display is hidden and the
			// labels keep their old text.
			if (( rate /(float)GashaDef.MEMORY_RATE_BASE) > 1.0f){
				_label.text = string.Format ("{0:F1}倍!!", (rate /(float)GashaDef.MEMORY_RATE_BASE));
			}
		}

		if (( rate /(float)GashaDef.MEMORY_RATE_BASE) <= 1.0f){
			if (rateDisplayTween.isShow) {
				rateDisplayTween.Hide ();
			}
		} else {
			if (!rateDisplayTween.isShow) {
				rateDisplayTween.Show ();
			}
		}


		if (rollList.Count <= 0)
			return;
		if (this.memoryData == null)
			return;

		// The turn-away restarts from its beginning; when it ends, turnNext(0) runs through the
		// handler set in Awake.
		rollList[RollStatus.HIDE].ResetToBeginning();
		rollList[RollStatus.HIDE].PlayForward();

		// With no memory shown yet, the new one is drawn at once. Otherwise it is only stored here
		// and drawn when the turn-away ends, so the data must be set before that tween finishes.
		if (this.memoryData.masterMemoryID == 0) {
			this.memoryData = memoryData;
			turnNext (0);
			return;
		}

		this.memoryData = memoryData;

	}	


	/// <summary>
	/// メモリー切り替え
	/// </summary>
	/// <param name="chage_label_only">0なら通常切り替え、1ならステータス表示、2ならスキル表示のみ切り替え</param>
	public void turnNext(int chage_label_only) {

		// Values above 0 only swap panels: 1 shows the status panel, and 2 or any larger value
		// shows the skill panel. 0 or less redraws the whole card.
		if (chage_label_only > 0) {

			if (chage_label_only == 1) {

				memoryStatus.SetActive (true);
				memoryAction.SetActive (false);
				memorySkill.SetActive (false);

			} else {

				memoryStatus.SetActive (false);
				memoryAction.SetActive (false);
				memorySkill.SetActive (true);

			}

			return;
		}

		// Old stars are cleared before the guards below, so a null or zero memory leaves the card
		// without stars.
		NGUITools.DestroyChildren (this.rarityGrid.transform);

		// たまにデータが飛んでくるらしいので、対策として追加
		if (this.memoryData == null) {
			return;
		}
		if (memoryData.masterMemoryID == 0) {
			return;
		}

		// One star per rarity point; the last star uses the star_1 sprite only when i reaches
		// RARITY_MAX - 1, which needs a memory of at least that rarity.
		for (int i = 0; i < memoryData.rarity; i++) {

			var obj = Instantiate (Resources.Load< GameObject >("Prefab/Gasha/RarityStar"));
			// 最大レアリティなら最後の一個だけ塗りつぶしへ
			if (i == SurfDef.RARITY_MAX - 1) {
				var sprite = obj.GetComponent< ABSprite >();
				sprite.spriteName = "star_1";
			}
			obj.transform.parent = rarityGrid.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;

		}
		rarityGrid.transform.localPosition = new Vector3 (291.0f, -83.1f, 0.0f);
		rarityGrid.Reposition ();

		ASSET memoryIconAsset = new ASSET ();
		memoryIconAsset = Utility.packageMemoryIconAssetData (AssetBundleDef.BundleNameType.MEMORY_L, this.memoryData, -1);

		memoryNameLabel.text = memoryData.memoryName; 

		//アイコンの向きにより回転
		memoryParent.transform.localScale = MemoryDef.MEMORY_DIRECTION_SIZE [( int )memoryData.direction];

		Dictionary< string, string >	paramColors;
		paramColors = setParamColor (memoryData);

		// Each value is wrapped in an NGUI color tag from setParamColor and closed with [-].
		memoryPowLabel.text = paramColors ["pow"] + memoryData.memoryStatus.power.ToString () + "[-]";
		memorySpdLabel.text = paramColors ["spd"] + memoryData.memoryStatus.speed.ToString () + "[-]";
		memoryTecLabel.text = paramColors ["tec"] + memoryData.memoryStatus.technique.ToString () + "[-]";
		memoryBrnLabel.text = paramColors ["brn"] + memoryData.memoryStatus.brain.ToString () + "[-]";
		memoryStmLabel.text = paramColors ["stm"] + memoryData.memoryStatus.staminaMax.ToString () + "[-]";
		memoryJmpLabel.text = paramColors ["jmp"] + memoryData.memoryStatus.jump.ToString () + "[-]";

		memoryTotal.text = paramColors ["total"] + memoryData.memoryStatus.calcTotalPower ().ToString () + "[-]";
		memoryServe.text = paramColors ["serve"] + memoryData.memoryStatus.getServeStatus ().ToString () + "[-]";
		memoryReceive.text = paramColors ["receive"] + memoryData.memoryStatus.getReceiveStatus ().ToString () + "[-]";
		memoryToss.text = paramColors ["toss"] + memoryData.memoryStatus.getTossStatus ().ToString () + "[-]";
		memorySpike.text = paramColors ["spike"] + memoryData.memoryStatus.getSpikeStatus ().ToString () + "[-]";
		memoryBlock.text = paramColors ["block"] + memoryData.memoryStatus.getBlockStatus ().ToString () + "[-]";


		memorySkillNameLabel.text = memoryData.skillData.skillName;
		memorySkillDetailLabel.text = memoryData.skillData.skillExplnatory;

		// After a redraw the action panel is shown; turnStart calls with call_cnt modulo 3 of 0 or
		// 1 then switch to status or skill.
		memorySkill.SetActive (false);
		memoryStatus.SetActive (false);
		memoryAction.SetActive (true);

		//アイコンテクスチャ設定
		AssetLoader.Instance.StartCoroutine(Utility.texture2DSetUITexture(memoryTexture,
			memoryIconAsset,
			true,
			false,
			MemoryDef.MEMORY_DIRECTION_LOADING_OBJ_SIZE[(int)memoryData.direction],

            new EventDelegate.Callback(()=> {

                // Once the texture is set, the effect component is added, the turn-back tween
                // plays and the callbacks run, in that order.
                memoryTexture.gameObject.AddComponent<MemoryLEffectAttacher>();
				rollList[RollStatus.NEXT].ResetToBeginning();
				rollList[RollStatus.NEXT].PlayForward();

                if (turnStartCallBack != null) {
                    EventDelegate.Execute(turnStartCallBack);
                }
            }),
			false)
		);
	}

	/// <summary>
	/// カラーを設定する
	/// </summary>
	/// <returns>The paramcolor.</returns>
	/// <param name="memoryData">Memory data.</param>
	public static Dictionary< string, string > setParamColor (MemoryData memoryData) {
	
		// Every key starts white, then the largest of the six base stats and the largest of the
		// five action values turn orange. Ties all turn orange, and total always stays white.
		// Example: pow 50, spd 80, tec 80 marks both spd and tec.
		Dictionary< string, int >	paramTemp = new Dictionary< string, int > ();
		paramTemp.Add ("pow", memoryData.memoryStatus.power);
		paramTemp.Add ("spd", memoryData.memoryStatus.speed);
		paramTemp.Add ("tec", memoryData.memoryStatus.technique);
		paramTemp.Add ("brn", memoryData.memoryStatus.brain);
		paramTemp.Add ("stm", memoryData.memoryStatus.staminaMax);
		paramTemp.Add ("jmp", memoryData.memoryStatus.jump);

		Dictionary< string, int >	actionTemp = new Dictionary< string, int > ();
		// Action values are cast to int before being compared, so only their integer parts decide
		// the highest.
		actionTemp.Add ("serve",(int)memoryData.memoryStatus.getServeStatus ());
		actionTemp.Add ("receive",(int)memoryData.memoryStatus.getReceiveStatus ());
		actionTemp.Add ("toss",(int)memoryData.memoryStatus.getTossStatus ()); 
		actionTemp.Add ("spike",(int)memoryData.memoryStatus.getSpikeStatus ());
		actionTemp.Add ("block",(int)memoryData.memoryStatus.getBlockStatus ());

		// カラーコード準備
		Dictionary< string, string >	colors = new Dictionary< string, string > ();
		colors.Add ("pow", "[FFFFFF]");
		colors.Add ("spd", "[FFFFFF]");
		colors.Add ("tec", "[FFFFFF]");
		colors.Add ("brn", "[FFFFFF]");
		colors.Add ("stm", "[FFFFFF]");
		colors.Add ("jmp", "[FFFFFF]");

		colors.Add ("total", "[FFFFFF]");

		colors.Add ("serve", "[FFFFFF]");
		colors.Add ("receive", "[FFFFFF]");
		colors.Add ("toss", "[FFFFFF]");
		colors.Add ("spike", "[FFFFFF]");
		colors.Add ("block", "[FFFFFF]");


		//ステータスの強い弱いを決定する処理
		int maxParamNum = 0;
		// The maximum starts at 0, so if every value is negative nothing is highlighted.
		foreach (KeyValuePair<string, int> p in paramTemp) {

			if (maxParamNum <= p.Value) {
				maxParamNum = p.Value;
			}
		}


		//アクションステータスの最大を決定する
		int maxActionNum = 0;
		foreach (KeyValuePair<string, int> p in actionTemp) {

			if (maxActionNum <= p.Value) {
				maxActionNum = p.Value;
			}
		}
		

		//ステータスの色決め
		foreach (KeyValuePair<string, int> p in paramTemp) {

			if (maxParamNum == p.Value) {

				colors [p.Key] = "[F57200]";
			} 
		}


		//アクションステータス色決め
		foreach (KeyValuePair<string, int> p in actionTemp) {

			if (maxActionNum == p.Value) {

				colors [p.Key] = "[F57200]";

			} 
		}


		return colors;
	}	
}

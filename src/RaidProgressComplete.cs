/*
 * Drives a two-stage reward popup. The first stage shows an achievement banner. A tap on the
 * background calls tapFirst, which swaps to either the ProgressComplete window or a general event
 * popup, chosen by the achievement type. Awake caches the child nodes and wires the buttons;
 * setInfo fills both stages with an item or memory reward and can start a leader voice line.
 * openWindow resets to the first stage before opening. Memory textures load asynchronously through
 * loadMemoryTexture, and the instantiated voice object is owned here and destroyed in OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class RaidProgressComplete : EventWindow {

	public UILabel m_NameLabel;	//追加

	private UISprite rewardSprite;						// 報酬アイコン
	private ABSprite memoryBGSprite;						// 報酬アイコン
	private UITexture memoryTexture;						// 報酬アイコン
	private UILabel explanatoryMainLabel;				// 達成項目説明文
	private UILabel explanatorySubLabel;				// 達成項目説明文
	public UITexture bgTexture;

	private TrainingDef.RewardType rewardType;		//報酬の種類
	private int rewardID;							// 報酬アイテムID

	private GameObject achievementObj;				// ウィンドウオブジェクト
	private UISprite titleBaseSprite;
	private UISprite titleSprite;					// タイトル
	private UISprite windowTitleBaseSprite;

	private UILabel nextTrainingLabel;				// 次のトレーニング名前

	private GameObject achievementWindow;			// ウィンドウオブジェクト
	private PopUpEventGeneralReward eventGeneralPopUp;	// ポップアップ
	private TweenScale windowTween;					// ウィンドウスケールトゥイーン

	// 報酬ボイス
	private VoiceList leaderVoiceList;
	private SceneMgr mgr;
	private TrainingDef.AchievementType eventType;

	public UIButton RewardMemoryButton;
	public GameObject rewardScaleObject;
	private ASSET memoryAssetData;
	private MemoryListDetail rewardMemoryDetail;
	private MemoryData rewardMemoryData;
	private MemoryRarityIconS rewardMemoryRarityIcon;	//< 思い出のレアリティアイコン作成用

	protected override void Awake(){
		// The cached achievementObj doubles as an "already initialised" flag, because setInfo may
		// call Awake before Unity does. The guard stops the handlers from being wired twice and a
		// second event popup from being created.
		if (achievementObj != null)
			return;

		base.Awake();

		mgr = AppMgr.getSceneBaseManager();

		UIButton okBtn = base.gameObject.transform.FindChild("Window/BG").GetComponent<UIButton>();
		EventDelegate.Add( okBtn.onClick, tapFirst);

		// achievement window
		achievementObj = base.gameObject.transform.FindChild( "Window/Achievement").gameObject;
		titleSprite = achievementObj.transform.FindChild("Tweens/Title/Label_all/Sprite").GetComponent<UISprite>();
		titleBaseSprite = achievementObj.transform.FindChild("Tweens/Title/TitleBar").GetComponent<UISprite>();
		nextTrainingLabel = achievementObj.transform.FindChild("Tweens/Training/Label_all/TrainingNameLabel").GetComponent<UILabel>();
		explanatoryMainLabel = base.gameObject.transform.FindChild( "Window/Achievement/Tweens/Training/Label_all/Label").GetComponent<UILabel>();

		// arrival window
		achievementWindow = base.gameObject.transform.FindChild("Window/ProgressComplete").gameObject;
		rewardSprite = achievementWindow.transform.FindChild("Window/RewardSprite").GetComponent<UISprite>();
		memoryBGSprite = achievementWindow.transform.FindChild("Window/MemoryBG").GetComponent<ABSprite>();
		memoryTexture = achievementWindow.transform.FindChild("Window/MemoryScale/MemoryTexture").GetComponent<UITexture>();
		explanatorySubLabel = achievementWindow.transform.FindChild("Window/ExplanatoryLabel").GetComponent<UILabel>();
		windowTitleBaseSprite = achievementWindow.transform.FindChild("Window/Sprite").GetComponent<UISprite>();
		windowTween = achievementWindow.transform.FindChild("Window").GetComponent<TweenScale>();
		UIButton btn = achievementWindow.transform.FindChild("Window/NextTrainingBtn").GetComponent<UIButton>();

		// イベント通知ポップアップ
		EventDelegate.Add (btn.onClick, new EventDelegate (AppMgr.getSceneBaseManager (), "tapBtn"));
		eventGeneralPopUp = PopUpEventGeneralReward.createInstance(transform);
		eventGeneralPopUp.gameObject.SetActive(false);
		EventDelegate.Add (eventGeneralPopUp.nextBtn.onClick, new EventDelegate (AppMgr.getSceneBaseManager (), "tapBtn"));
	}

	public void setName(string _name){
		m_NameLabel.text = _name;
	}

	public void setInfo(int _rewardID, int rewardValue, TrainingDef.AchievementType type, string nextTrainingName, bool isNextRelease, bool voice, TrainingDef.RewardType _rewardtype, string rewardName, MemoryData _rewardMemorydata)
	{
		// Runs the setup now if setInfo comes before Unity's Awake.
		if(achievementObj == null)
			Awake();

		rewardID = _rewardID;
		rewardType = _rewardtype;
		// The original type is kept so tapFirst can tell EVENT_CLEAR_POPUP apart. The local copy
		// is folded into EVENT_CLEAR because the title tables below are indexed by type.
		eventType = type;
		if (type == TrainingDef.AchievementType.EVENT_CLEAR_POPUP) {
			type = TrainingDef.AchievementType.EVENT_CLEAR;
		}

		// Any rarity icon from a previous setInfo call is destroyed. The memory branch creates a
		// fresh one.
		if (rewardMemoryRarityIcon != null) {
			Destroy(rewardMemoryRarityIcon.gameObject);
		}

		switch (_rewardtype) {
		case TrainingDef.RewardType.ITEM:
			memoryBGSprite.gameObject.SetActive(false);
			memoryTexture.gameObject.SetActive(false);
			rewardSprite.gameObject.SetActive(true);
			rewardSprite.spriteName = "item_" + AppMgr.getItemIconId(rewardID).ToString("000");
			explanatorySubLabel.text = rewardName + "×" + rewardValue;

			eventGeneralPopUp.rewardSprite.gameObject.SetActive(true);
			eventGeneralPopUp.memoryBGSprite.gameObject.SetActive(false);
			eventGeneralPopUp.rewardTexture.gameObject.SetActive(false);
			eventGeneralPopUp.raritySprite.gameObject.SetActive(false);
			eventGeneralPopUp.rewardLabel.text = rewardName + "×" + rewardValue;
			eventGeneralPopUp.rewardSprite.spriteName = "item_" + AppMgr.getItemIconId(rewardID).ToString("000");
			break;
		case TrainingDef.RewardType.MEMORY:
			rewardSprite.gameObject.SetActive(false);
			memoryBGSprite.gameObject.SetActive(true);
			memoryTexture.gameObject.SetActive(true);

			rewardMemoryData = _rewardMemorydata;
			// The rarity icon is parented under rewardScaleObject at 1.3x scale and depth 28 so it
			// draws over the memory texture.
			rewardMemoryRarityIcon = MemoryRarityIconS.createInstance(rewardScaleObject.transform, new Vector3(-230.0f, -65.0f, 0.0f));
			rewardMemoryRarityIcon.transform.localScale = new Vector3(1.3f, 1.3f, 1.0f);
			rewardMemoryRarityIcon.setRarity(rewardMemoryData.rarity, true);
			rewardMemoryRarityIcon.setDepth (28);

			memoryAssetData = Utility.packageMemoryIconAssetData( AssetBundleDef.BundleNameType.MEMORY_S, rewardMemoryData, -1 );

			StartCoroutine(loadMemoryTexture(memoryAssetData));
			eventGeneralPopUp.rewardSprite.gameObject.SetActive(false);
			eventGeneralPopUp.memoryBGSprite.gameObject.SetActive(true);
			eventGeneralPopUp.rewardTexture.gameObject.SetActive(true);
			eventGeneralPopUp.raritySprite.gameObject.SetActive(true);
			explanatorySubLabel.text = rewardMemoryData.memoryName + "×" + rewardValue;
			eventGeneralPopUp.rewardLabel.text = rewardMemoryData.memoryName + "×" + rewardValue;
			// Each rarity step adds 21 pixels of width, so rarity 4 gives 84.
			eventGeneralPopUp.raritySprite.width = 21 * rewardMemoryData.rarity;
            eventGeneralPopUp.setMemoryTextureTap(rewardMemoryData);
			break;
		}

		// When isNextRelease is false the training section is deactivated, and nothing in this
		// class turns it back on.
		if (!isNextRelease) {
			base.gameObject.transform.FindChild( "Window/Achievement/Tweens/Training").gameObject.SetActive( false );
		}

		if(voice)
		StartCoroutine(clearVoice());

		explanatoryMainLabel.text = TrainingDef.ACHIEVEMENT_TYPE_EXPLANATORY_TXT[(int)type];
		nextTrainingLabel.text = nextTrainingName;
		titleBaseSprite.color = TrainingDef.ACHIEVEMENT_BASE_COLOR[(int)type];
		// The type is padded to two digits, so type 3 gives "training_text_03". Both title sprites
		// use the same name.
		titleSprite.spriteName = "training_text_" + ((int)type).ToString("00");
		windowTitleBaseSprite.spriteName = "training_text_" + ((int)type).ToString("00");
	}

	public void SetPopUpBtnText(string btnText) {
		achievementWindow.transform.FindChild("Window/NextTrainingBtn/Label").GetComponent<UILabel>().text = btnText;
	}

	public void SetPopUpNameText(string text) {
		achievementWindow.transform.FindChild("Window/NameLabel").GetComponent<UILabel>().text = text;
	}

	private IEnumerator clearVoice() {
		// The voice list is loaded once and reused by later calls.
		if( leaderVoiceList == null ) {
			
			int charaUserID = AppMgr.userData.leaderCharaID;
			
			int charaID = 0;
			if( AppMgr.charaDataList.ContainsKey( charaUserID ) ){
				charaID = AppMgr.charaDataList[ charaUserID ].masterCharaId;
			}
			// A leader missing from charaDataList leaves charaID at 0, and the voice is skipped.
			if( charaID == 0 ) {
				yield break;
			}

			ASSET voiceAsset = new ASSET();
			// The bundle and asset share one name: the prefix plus a three-digit chara id, so id
			// 12 gives "…012".
			voiceAsset.bundleName = BattleDef.TOUCH_ACTION_VOICE_AB_NAME + charaID.ToString("d3");
			voiceAsset.name = BattleDef.TOUCH_ACTION_VOICE_AB_NAME + charaID.ToString("d3");

			GameObject voiceObj = null;

			yield return AssetLoader.Instance.DownloadCoroutine<GameObject>(voiceAsset.bundleName, voiceAsset.name,
				(GameObject temp) => {
					voiceObj = temp;
				}
			);

			GameObject insVoiceObj = GameObject.Instantiate(voiceObj);
			leaderVoiceList = insVoiceObj.GetComponent<VoiceList>();
		}

		if( leaderVoiceList != null )
		{
			// Plays the clip under the first voice key through the scene's sound object.
			mgr.objSound.PlaySE (leaderVoiceList.GetClip(BattleDef.VOICE_KEY_NAME[0]), true, 1.0f);
		}
		yield return 0;
	}


	public override void openWindow()
	{
		// Always restarts at the banner stage, with both second-stage targets hidden and their
		// scale tweens rewound.
		achievementObj.SetActive(true);
		achievementWindow.SetActive(false);
		eventGeneralPopUp.gameObject.SetActive(false);
		windowTween.ResetToBeginning();
		eventGeneralPopUp.windowTween.ResetToBeginning();

		if (rewardType == TrainingDef.RewardType.MEMORY) {

			// The memory texture is requested again each time the window opens, because setInfo
			// may have run before a reopen.
			memoryAssetData = Utility.packageMemoryIconAssetData( AssetBundleDef.BundleNameType.MEMORY_S, rewardMemoryData, -1 );
			
			StartCoroutine(loadMemoryTexture(memoryAssetData));
		}

		base.openWindow();
	}

	public override void closeWindow()
	{
		// Uses the inherited activeOff rather than the base closeWindow.
		activeOff();
	}

	//ウィンドウオープンイベント
	public void tapFirst(){
		achievementObj.SetActive(false);
		if (eventType == TrainingDef.AchievementType.EVENT_CLEAR_POPUP) {
			eventGeneralPopUp.gameObject.SetActive(true);
		} else {
			achievementWindow.SetActive (true);
		}
		// Both tweens play forward, but only the target activated above is visible.
		windowTween.PlayForward();
		eventGeneralPopUp.windowTween.PlayForward ();
	}

	public PopUpEventGeneralReward getEventPopUp(){
		return eventGeneralPopUp;
	}

	private void OnDestroy(){
		// This component instantiated the voice object in clearVoice, so it destroys it here.
		if( leaderVoiceList != null ) {
			Destroy( leaderVoiceList.gameObject );
			leaderVoiceList = null;
		}
	}

	public IEnumerator loadMemoryTexture(ASSET assetData){
		yield return StartCoroutine( Utility.texture2DSetUITexture(memoryTexture, assetData, true, true) );
		// The popup texture loads only while empty, after the window texture has finished.
		if(eventGeneralPopUp.rewardTexture.mainTexture == null){
			yield return StartCoroutine(Utility.texture2DSetUITexture(eventGeneralPopUp.rewardTexture, assetData, true, true));
		}
	}

	/// <summary>
	/// The instance counterpart of RaidMgr.createFullScreenPanel. It replaces any detail window it
	/// opened earlier, and uses depth 30 so the detail window sits above this popup.
	/// </summary>
	public void createFullScreenPanel() {
		if (rewardMemoryDetail != null)
			Destroy(rewardMemoryDetail.gameObject);

		rewardMemoryDetail = MemoryListDetail.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform, MemoryDef.DETAIL_WINDOW_CREATE_POSITION, false);
		rewardMemoryDetail.gameObject.SetActive(true);
		rewardMemoryDetail.setDetailData(rewardMemoryData, true, true);
		rewardMemoryDetail.setWindowDepth(30);
		rewardMemoryDetail.setCloseButton();
		rewardMemoryDetail.openWindow();
	}

	private IEnumerator delayMethod( int _delayFrameCount, System.Action _action){
		for( int i=0; i<_delayFrameCount; ++i ) {
			yield return null;
		}
		_action.Invoke();
	}
}

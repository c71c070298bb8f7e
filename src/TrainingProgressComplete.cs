/*
 * Drives a two-stage training-complete window. First a celebration screen (achievementObj) is
 * shown. Tapping its background calls tapFirst, which opens either the reward window or the event
 * reward popup. setInfo fills both reward views for an item or a memory reward and picks titles,
 * colours and texts by achievement type. Awake is guarded so that setInfo can run it early. The
 * memory texture is loaded by coroutine in both setInfo and openWindow.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// トレーニング完遂ウィンドウ
/// </summary>
public class TrainingProgressComplete : EventWindow
{
	// 報酬スプライト
	UISprite rewardSprite;
	
	// 記録の背景スプライト
	ABSprite memoryBGSprite;
	
	// 記録のテクスチャ
	UITexture memoryTexture;
	
	// 説明文言ラベル
	UILabel explanatoryMainLabel;
	
	// 説明文言補足ラベル
	UILabel explanatorySubLabel;
	
	// 背景
	public UITexture bgTexture; 

	// 報酬の種類
	TrainingDef.RewardType rewardType;
	
	// 報酬id
	int rewardID;
	
	// ここからが祝画面になる
	// ウィンドウの製造達成画面のオブジェクト
	GameObject achievementObj;
	
	// タイトルベーススプライト
	// 達成の種類で色を変える
	UISprite titleBaseSprite;
	
	// タイトルスプライト
	UISprite titleSprite;

	// ウィンドウのベーステキスト
	UISprite windowTitleBaseSprite;
	
	// 次ステップ名ラベル
	UILabel nextTrainingLabel;
	
	// 報酬受け取りウィンドウ
	GameObject achievementWindow;

	/// <summary>
	/// This popup is created in Awake as a child of this window and stays inactive until tapFirst
	/// opens it for EVENT_CLEAR_POPUP.
	/// </summary>
	PopUpEventGeneralReward eventGeneralPopUp = null;
	
	// ウィンドウ用のアニメーターパラメーター作成
	TweenScale windowTween;
	
	
	VoiceList leaderVoiceList;
	SceneMgr mgr;
	
	/// <summary>
	/// This keeps the unmapped type, including EVENT_CLEAR_POPUP, because tapFirst needs it to
	/// choose the window.
	/// </summary>
	TrainingDef.AchievementType eventType;
	
	public UIButton RewardMemoryButton;

	public GameObject rewardScaleObject;

	ASSET memoryAssetData = new ASSET();
	MemoryListDetail rewardMemoryDetail;
	MemoryData rewardMemoryData;
	/// <summary>
	/// The icon is recreated on each memory setInfo, and the previous one is destroyed first.
	/// </summary>
	MemoryRarityIconS rewardMemoryRarityIcon;
	
	protected override void Awake() 
	{
		// A non-null achievementObj means setup already ran, which stops duplicate click handlers
		// and a second event popup when setInfo has called Awake before Unity does.
		if ( achievementObj != null ) {
			return;
			}
		base.Awake();
		mgr = AppMgr.getSceneBaseManager();
		
		UIButton tapBtn = (UIButton)gameObject.transform.FindChild("Window/BG").GetComponent("UIButton");
		// tapFirst is appended to the background button, so any handlers set in the prefab still
		// run.
		EventDelegate.Add(tapBtn.onClick, new EventDelegate.Callback(tapFirst));

		achievementObj = gameObject.transform.FindChild("Window/Achievement").gameObject;
		titleSprite = (UISprite)achievementObj.transform.FindChild("Tweens/Title/Label_all/Sprite").GetComponent("UISprite");
		titleBaseSprite = (UISprite)achievementObj.transform.FindChild("Tweens/Title/TitleBar").GetComponent("UISprite");
		
		nextTrainingLabel = (UILabel)achievementObj.transform.FindChild("Tweens/Training/Label_all/TrainingNameLabel").GetComponent("UILabel");
		
		explanatoryMainLabel = (UILabel)gameObject.transform.FindChild("Window/Achievement/Tweens/Training/Label_all/Label").GetComponent("UILabel");

		achievementWindow = gameObject.transform.FindChild("Window/ProgressComplete").gameObject;
		rewardSprite = (UISprite)achievementWindow.transform.FindChild("Window/RewardSprite").GetComponent("UISprite");
		memoryBGSprite = (ABSprite)achievementWindow.transform.FindChild("Window/MemoryBG").GetComponent("ABSprite");
		memoryTexture = (UITexture)achievementWindow.transform.FindChild("Window/MemoryScale/MemoryTexture").GetComponent("UITexture");
		explanatorySubLabel = (UILabel)achievementWindow.transform.FindChild("Window/ExplanatoryLabel").GetComponent("UILabel");
		windowTitleBaseSprite = (UISprite)achievementWindow.transform.FindChild("Window/Sprite").GetComponent("UISprite");
		
		// ウィンドウ用のアニメーターパラメーター作成
		windowTween = (TweenScale)achievementWindow.transform.FindChild("Window").GetComponent("TweenScale");

		// 次のトレーニングボタンのイベント設定
		UIButton nextTrainingBtn = (UIButton)achievementWindow.transform.FindChild("Window/NextTrainingBtn").GetComponent("UIButton");
		// The handler is bound by method name, so the scene manager returned by
		// getSceneBaseManager must have a method called "tapBtn".
		EventDelegate.Add(nextTrainingBtn.onClick, new EventDelegate(AppMgr.getSceneBaseManager(), "tapBtn"));
	
		// イベント用報酬受け取りウィンドウの作成
		eventGeneralPopUp = PopUpEventGeneralReward.createInstance(transform);
		// The popup is hidden here and shown only by tapFirst.
		eventGeneralPopUp.gameObject.SetActive(false);
		EventDelegate.Add(eventGeneralPopUp.nextBtn.onClick, new EventDelegate(AppMgr.getSceneBaseManager(), "tapBtn"));

		return;
	}

	public void setInfo(int _rewardID, int rewardValue, TrainingDef.AchievementType type, string nextTrainingName, bool isNextRelease, bool voice, TrainingDef.RewardType _rewardtype, string rewardName, MemoryData _rewardMemorydata)
	{
		// Lazy initialization allows setInfo to be called before Unity has run Awake.
		if (achievementObj == null) {
			Awake();
			}
		
		rewardID = _rewardID;
		
		rewardType = _rewardtype;
		
		eventType = type;
		// EVENT_CLEAR_POPUP only changes which window tapFirst opens. For the label, colour and
		// sprite lookups below it is treated as EVENT_CLEAR.
		if( type == TrainingDef.AchievementType.EVENT_CLEAR_POPUP ) {
			type = TrainingDef.AchievementType.EVENT_CLEAR;
		}

		// This removes the icon from an earlier call so icons do not pile up when the window is
		// reused.
		if ( rewardMemoryRarityIcon != null ) {
			Destroy(rewardMemoryRarityIcon.gameObject);
			}

		switch( _rewardtype ) {
		case TrainingDef.RewardType.ITEM:

			// 報酬受け取り画面を切り替える

			memoryBGSprite.gameObject.SetActive(false);
			memoryTexture.gameObject.SetActive(false);
			rewardSprite.gameObject.SetActive(true);
			// The sprite name is the item icon id padded to three digits; for example, an icon id
			// of 7 gives "item_007".
			rewardSprite.spriteName = "item_" + AppMgr.getItemIconId(rewardID).ToString("000");
			explanatorySubLabel.text = rewardName + "×" + rewardValue;
			
			// イベントの場合、まとめポップアップを切り替える
			eventGeneralPopUp.rewardSprite.gameObject.SetActive(true);
			eventGeneralPopUp.memoryBGSprite.gameObject.SetActive(false);
			eventGeneralPopUp.rewardTexture.gameObject.SetActive(false);
			eventGeneralPopUp.raritySprite.gameObject.SetActive(false);
			
			eventGeneralPopUp.rewardLabel.text = rewardName + "×" + rewardValue;
			eventGeneralPopUp.rewardSprite.spriteName = "item_" + AppMgr.getItemIconId(rewardID).ToString("000");
			
			break;
		case TrainingDef.RewardType.MEMORY:

			// 報酬受け取り画面を切り替える
			rewardSprite.gameObject.SetActive(false);

			
			memoryBGSprite.gameObject.SetActive(true);
			memoryTexture.gameObject.SetActive(true);
			

			rewardMemoryData = _rewardMemorydata;
			// The icon is placed under rewardScaleObject at a fixed local offset and then enlarged
			// to 1.3 times its size.
			rewardMemoryRarityIcon = MemoryRarityIconS.createInstance(rewardScaleObject.transform, new Vector3(-230f, -65f, 0f ));
			rewardMemoryRarityIcon.transform.localScale = new Vector3( 1.3f, 1.3f, 1f );
			rewardMemoryRarityIcon.setRarity(rewardMemoryData.rarity, true );
			rewardMemoryRarityIcon.setDepth(28);

			memoryAssetData = Utility.packageMemoryIconAssetData(
				AssetBundleDef.BundleNameType.MEMORY_S,
				rewardMemoryData,
				-1
			);
			// This loads into memoryTexture and, if it has no texture yet, into the event popup's
			// texture as well.
			StartCoroutine(loadMemoryTexture(memoryAssetData));
			
			// イベントの場合、まとめポップアップを切り替える
			eventGeneralPopUp.rewardSprite.gameObject.SetActive(false);
			eventGeneralPopUp.memoryBGSprite.gameObject.SetActive(true);
			eventGeneralPopUp.rewardTexture.gameObject.SetActive(true);
			eventGeneralPopUp.raritySprite.gameObject.SetActive(true);
			
			explanatorySubLabel.text = rewardMemoryData.memoryName + "×" + rewardValue;
			
			eventGeneralPopUp.rewardLabel.text = rewardMemoryData.memoryName + "×" + rewardValue;
			// The width is 21 per rarity step; for example, rarity 3 gives a width of 63.
			eventGeneralPopUp.raritySprite.width = 21 * rewardMemoryData.rarity;
			eventGeneralPopUp.setMemoryTextureTap(rewardMemoryData);

			break;
		}

		// 次のトレーニングがない場合、プログレス説明を消す
						if (!isNextRelease) 
						{
							// Nothing in this class reactivates this subtree, so it stays hidden
							// if the window is reused.
							gameObject.transform.FindChild("Window/Achievement/Tweens/Training").gameObject.SetActive(false);
				}

		if( voice ) { StartCoroutine( clearVoice() ); }
		
		// These lookups index arrays by the enum's integer value, so each array needs an entry at
		// each value that can reach here.
		explanatoryMainLabel.text = TrainingDef.ACHIEVEMENT_TYPE_EXPLANATORY_TXT[(int)type];
		nextTrainingLabel.text = nextTrainingName;
		titleBaseSprite.color = TrainingDef.ACHIEVEMENT_BASE_COLOR[(int)type];
		// The title and the window title share one sprite name; for example, a type value of 2
		// gives "training_text_02".
		titleSprite.spriteName = "training_text_"+ ((int)type).ToString("00");
		windowTitleBaseSprite.spriteName = "training_text_"+ ((int)type).ToString("00");
	}

	public void SetPopUpBtnText(string btnText)
	{
		// The label is looked up on each call and is not cached.
		achievementWindow.transform.FindChild("Window/NextTrainingBtn/Label").GetComponent<UILabel>().text = btnText;
	}

	public void SetPopUpNameText(string text)
	{
		achievementWindow.transform.FindChild("Window/NameLabel").GetComponent<UILabel>().text = text;
	}

	IEnumerator clearVoice()
	{
	    // The voice list is loaded once and cached, so later clears reuse it.
	    if (leaderVoiceList == null)
	    {
	      int charaUserID = AppMgr.userData.leaderCharaID;
	      int charaID = 0;
	      if (AppMgr.charaDataList.ContainsKey(charaUserID))
	      {
	        CharaData userChara = AppMgr.charaDataList[charaUserID];
	        charaID = userChara.masterCharaId;
	      }
	      // If the leader is not in charaDataList, charaID stays 0 and no voice plays.
	      if (charaID == 0)
	        yield break;
	      ASSET asset = new ASSET();
	      // The bundle and the asset use the same name: the prefix plus the id padded to three
	      // digits, so id 12 gives the prefix followed by "012".
	      asset.bundleName = BattleDef.TOUCH_ACTION_VOICE_AB_NAME + charaID.ToString("d3");
	      asset.name = BattleDef.TOUCH_ACTION_VOICE_AB_NAME + charaID.ToString("d3");
	      GameObject obj = null;
	      yield return AssetLoader.Instance.DownloadCoroutine<GameObject>(asset.bundleName, asset.name, temp => obj = temp);
	      // The instantiated voice object belongs to this window and is destroyed in OnDestroy.
	      GameObject voiceObj = Instantiate<GameObject>(obj);
	      leaderVoiceList = voiceObj.GetComponent<VoiceList>();
	    }
	    if (leaderVoiceList != null)
	      mgr.objSound.PlaySE(leaderVoiceList.GetClip(BattleDef.VOICE_KEY_NAME[0]), true, 1f);
	    yield return 0;
	}

	/// <summary>
	/// 報酬ウィンドウを開く
	/// </summary>
	public override void openWindow()
	{
		// Each open returns to the celebration stage and hides both reward views.
		achievementObj.SetActive(true);
		achievementWindow.SetActive(false);
		
		eventGeneralPopUp.gameObject.SetActive(false);

		// ウィンドウのアニメーションを戻す
		windowTween.ResetToBeginning();

	
		eventGeneralPopUp.windowTween.ResetToBeginning();

		// 記録を開く時に記録のテクスチャを読み込み直す
		if ( rewardType == TrainingDef.RewardType.MEMORY ) {

			// This relies on rewardMemoryData stored by an earlier setInfo with a memory reward.
			memoryAssetData = Utility.packageMemoryIconAssetData(
				AssetBundleDef.BundleNameType.MEMORY_S,
				rewardMemoryData,
				-1
			);
			StartCoroutine(loadMemoryTexture(memoryAssetData));

		}
		
		
		base.openWindow();
	}
	
	/// <summary>
	/// 報酬ウィンドウを閉じる
	/// </summary>
	public override void closeWindow()
	{
			// Unlike openWindow, this does not call the base implementation.
			activeOff();
		return;
	}

	/// <summary>
	/// 祝画面から、受け取り画面へ移動するアニメーションを行う
	/// </summary>
	public void tapFirst()
	{
		achievementObj.SetActive(false);
		
		// イベント最終報酬受け渡しの場合、専用ウィンドウを開くように
		
		if( eventType == TrainingDef.AchievementType.EVENT_CLEAR_POPUP ) {
			eventGeneralPopUp.gameObject.SetActive(true);
		}
		else {
			achievementWindow.SetActive(true);
		}

		// Both tweens are started; only the one under the active window is visible.
		windowTween.PlayForward();
		eventGeneralPopUp.windowTween.PlayForward();
	}
	
	public PopUpEventGeneralReward getEventPopUp()
	{
		return eventGeneralPopUp;
	}
	
	void OnDestroy()
	{
		// This destroys the voice object created in clearVoice along with this window.
		if ( leaderVoiceList != null ) {
			Destroy(leaderVoiceList.gameObject);
			leaderVoiceList = null;
		}
	}


	public IEnumerator loadMemoryTexture(ASSET assetData)
	{
		// The main texture always loads first; the event popup's texture is loaded only while it
		// has none, so once it is set it is not replaced.
		yield return StartCoroutine(Utility.texture2DSetUITexture( memoryTexture, assetData, true, true, null, null, false));
		if( eventGeneralPopUp.rewardTexture.mainTexture == null ) {
			yield return StartCoroutine(Utility.texture2DSetUITexture( eventGeneralPopUp.rewardTexture, assetData, true, true, null, null, false));
		}
	}

	public void createFullScreenPanel()
	{
		// At most one detail panel exists, because an earlier one is destroyed before a new one is
		// made.
		if ( rewardMemoryDetail != null ) {
			Destroy(rewardMemoryDetail.gameObject);
			}
		// The panel is parented under the scene's NGUI root, not under this window.
		rewardMemoryDetail = MemoryListDetail.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform, MemoryDef.DETAIL_WINDOW_CREATE_POSITION, false );
		rewardMemoryDetail.gameObject.SetActive(true);
		rewardMemoryDetail.setDetailData(rewardMemoryData, true, true,  true );
		rewardMemoryDetail.setWindowDepth(30);
		
		rewardMemoryDetail.setCloseButton();
		
		rewardMemoryDetail.openWindow();
	}
	
	

}

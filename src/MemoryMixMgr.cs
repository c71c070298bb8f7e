/*
 * Runs the memory mix screen. The user picks a target memory, then levels it with up to five
 * memory materials or with MEMORY_MIX items, or raises its level cap by limit break, and the
 * choice is posted to the server. sceneType and preSceneType record the active sub-screen and
 * drive the header text and back-key handling, while materialType decides how computeGetExp and
 * Mix build their data. SetMemoryData is the central redraw: it reads the target from
 * AppMgr.memoryDataList, shows its stats and previews the level the pending experience would
 * reach. Mix and LimitBreak call the web API, and their callbacks write the reply into AppMgr's
 * data, open a result window and refresh both selection lists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System;
using System.Linq;

/// <summary>
/// header, footer, objNGUIRoot and the scene-change and loading-circle helpers used throughout come
/// from SceneMgr. Start calls base.Start before it touches any of them.
/// </summary>
public class MemoryMixMgr : SceneMgr {
	///////////////////////////////////////////////////////////////////////////
	//メンバー変数
	///////////////////////////////////////////////////////////////////////////

	///プレゼントBOXを開くとき非表示にする
	public new Camera camera3D;
    /// <summary>
    /// Instantiated by CreateItemIcon once for each item that the next limit break stage requires,
    /// as a child of itemIconGrid.
    /// </summary>
    public LimitBreakItemIcon limitBreakItemIconPrefab;
	/// <summary>
	/// Instantiated by webBackLimitBreakSubmit after each successful limit break and placed under
	/// effectsObj.
	/// </summary>
	public MemoryLimitBreakWindow limitBreakWindowPrefab;//限界突破ウインドウ prefabから生成

	/// <summary>
	/// Its int value indexes MEMORYMIX_TITLE_TXT and MEMORYMIX_EXPLANATORY_TXT, so every scene type
	/// that reaches a header update needs an entry in both arrays.
	/// </summary>
	MemoryMixDef.MemoryMixSceneType sceneType = MemoryMixDef.MemoryMixSceneType.TARGET_SELECT;
	/// <summary>
	/// Saved before most changes of sceneType. Only the present box exits in backKey and
	/// presentNoPopupCloseEvent read it back to restore the earlier screen.
	/// </summary>
	MemoryMixDef.MemoryMixSceneType preSceneType = MemoryMixDef.MemoryMixSceneType.TARGET_SELECT;
	/// <summary>
	/// Set by the tabs in tapBtn (MEMORY, ITEM or NONE) and reset to MEMORY by Cancel.
	/// computeGetExp, Mix and webBackMixSubmit branch on it.
	/// </summary>
	MemoryMixDef.MemoryMixMaterialType materialType = MemoryMixDef.MemoryMixMaterialType.MEMORY;
	int targetUserMemoryID = 0;//合成対象のUserMemoryID
	/// <summary>
	/// The experience posted as get_exp. SetMemoryData's preview branch sets it, a running campaign
	/// may scale it, and it is forced to 0 once after a memory mix.
	/// </summary>
	int getExp = 0;
	MemoryData targetMemoryData = null;//合成対象のメモリーデータ
	/// <summary>
	/// Rebuilt on every SetMemoryData call outside limit break mode, and holds the target's status
	/// as it would be after the pending experience.
	/// </summary>
	public MemoryData previewMemoryData = null;

	/// <summary>
	/// Filled in initCorutine from MaterialIcon0 to MaterialIcon4. Slot i is posted by Mix as
	/// memory_id(i+1).
	/// </summary>
	MemoryIcon[] memoryIcons = new MemoryIcon[5];//メモリーアイコン

  

	/// <summary>
	/// Parent of the main window. OnSelectTargetMemory activates it and mixMainTween slides it in
	/// and out.
	/// </summary>
	GameObject mixMain;//合成or限界突破メイン
	MemoryTargetSelect memoryTargetSelect;//合成対象選択
	public MemoryMaterialSelect memoryMaterialSelect;//合成素材選択

	/// <summary>
	/// Only one of mixWindow, itemMixWindow and limitBreakWindow is active at a time; the tab cases
	/// in tapBtn and OnSelectTargetMemory switch them.
	/// </summary>
	GameObject mixWindow;
	GameObject limitBreakWindow;
	/// <summary>
	/// For the active tab the On collider and the Off sprite are disabled, so that tab cannot be
	/// pressed again; the other tabs keep both enabled.
	/// </summary>
	UISprite mixOnTab;//「合成」押下時ON画像に切り替え
	public UISprite mixItemOnTab;
	UISprite limitBreakOnTab;//「限界突破」押下時ON画像に切り替え
	UISprite mixOffTab;//「合成」押下時ON画像に切り替え
	public UISprite mixItemOffTab;
	UISprite limitBreakOffTab;//「限界突破」押下時ON画像に切り替え

	/// <summary>
	/// Shows the target's large image. Its texture name is compared with the five-digit master ID
	/// to decide whether SetMemoryData reloads the image.
	/// </summary>
	public UITexture memoryImg;
	/// <summary>
	/// Created once in Start under memoryImg. It is reset before each image reload and filled again
	/// by loadMemoryImage.
	/// </summary>
	AdditionEffect additionEffect;//追加効果画像用
	public GameObject memoryParent;
	UILabel memoryNameLabel;//メモリー名
	UILabel memoryLvLabel;//メモリーレベル
	UILabel memoryMaxLvLabel;//メモリーレベルMAX値
	UILabel memoryPlusLvLabel;//メモリーMAXレベル加算値
	UILabel memoryExpLabel;//次のレベルに要求されるExp
	UILabel memoryGetExpLabel;//合成時獲得経験値
	/// <summary>
	/// Draws the current stats, scaled against the preview's top stat when a preview is shown. It
	/// is paused while dialogs, the material list or the result window are open.
	/// </summary>
	RadarChart chart;//RadarChart
	RadarChart previewChart;//previewRadarChart

	/// <summary>
	/// fillAmount runs from 0 to 1 and shows the share of the current level's cost already earned.
	/// </summary>
	UISprite expGaugeValue;//経験値ゲージ
	UILabel memoryPowLabel;//パワー
	UILabel memoryJmpLabel;//ジャンプ力
	UILabel memoryStmLabel;//スタミナ
	UILabel memoryBrnLabel;//頭脳
	UILabel memoryTecLabel;//技術
	UILabel memorySpdLabel;//スピード

	/// <summary>
	/// Hidden in Start and again in limit break mode. SetMemoryData resets their text to 0 on every
	/// call.
	/// </summary>
	UILabel memoryPowPlusLabel;//パワー加算
	UILabel memoryJmpPlusLabel;//ジャンプ力加算
	UILabel memoryStmPlusLabel;//スタミナ加算
	UILabel memoryBrnPlusLabel;//頭脳加算
	UILabel memoryTecPlusLabel;//技術加算
	UILabel memorySpdPlusLabel;//スピード加算

	UILabel skillNameLabel;//スキル名
	public UILabel skillLVLabel;//スキルLV
	UILabel skillExplnatoryLabel;//スキル名

	/// <summary>
	/// The mix and limit break buttons start gray and disabled in initCorutine and are enabled only
	/// once the selection allows it.
	/// </summary>
	UIButton mixMixBtn;//合成ボタン
	UIButton limitBreakMixBtn;//限界突破合成ボタン
	UIButton mixCancelBtn;//キャンセルボタン
	UIButton limitBreakCancelBtn;//限界突破キャンセルボタン

	UILabel mixCancelLabel;
	UILabel mixMixLabel;
	UILabel limitBreakCancelLabel;
	UILabel limitBreakMixLabel;
    UILabel limitBreakMixWarningLabel;

	//素材になるメモリのuserMemoryIDを保存しておくリスト
	List<int> sourceUserMemoryIDList = null;
	/// <summary>
	/// Holds only the slots whose setMemoryData call succeeded. For an item mix, webBackMixSubmit
	/// refills it with placeholder entries that carry item IDs in masterMemoryID.
	/// </summary>
	List<MemoryData> sourceMemoryDataList = null;

	/// <summary>
	/// PlayForward slides the main window into view. PlayReverse moves it away while the material
	/// list or the target list is shown.
	/// </summary>
	TweenPosition mixMainTween;

    /// <summary>
    /// Cleared and refilled by CreateItemIcons. CheckLimitBreak checks every entry's stock, and
    /// webBackLimitBreakSubmit subtracts every entry's requirement after a limit break.
    /// </summary>
    List<LimitBreakItemIcon> itemIconList = new List<LimitBreakItemIcon>();//必要素材リスト
	GameObject effectsObj;//エフェクト親
    /// <summary>
    /// Created per mix result in webBackMixSubmit; OnTapMix forwards taps on its background to it.
    /// </summary>
    MemoryMixProduction memoryMixProduction = null;//メモリー合成演出
    MemoryLimitBreakWindow memoryLimitBreakWindow;//限界突破ウインドウ(prefabから生成)
    UIGrid itemIconGrid;//アイテムアイコングリッド

    /// <summary>
    /// There is at most one instance at a time: loadMemoryImage destroys the previous one before
    /// deciding whether to create another.
    /// </summary>
    GameObject addtionEffectRarity6;

    ///アイテム合成に関するパーツ
    public ItemMixWindow itemMixWindow;
    /// <summary>
    /// Optional; every use checks it for null first.
    /// </summary>
    public StatusChangeButton statusChangeButton;
    // アイテム合成スコアリスト
    public Dictionary<int, int> itemMixGetExpList = new Dictionary<int, int>();
    /// <summary>
    /// One-shot flags read and cleared by the next preview pass of SetMemoryData.
    /// </summary>
    bool isMixExecution = false;
    bool isMixItemExecution = false;
    /// <summary>
    /// The last mode passed to SetMemoryData. It is replayed when a campaign ends and when the
    /// memory list is rebuilt after the present box.
    /// </summary>
    SetMemoryDataMode lastMode = SetMemoryDataMode.MixNoSel;
    /// <summary>
    /// Keyed by item ID. CreateMixItemIcons creates each entry once and reuses it on later calls.
    /// </summary>
    Dictionary<int, ItemMixIcon> memoryMixItemIconList = new Dictionary<int, ItemMixIcon>();

	public MemoryMixDef.MemoryMixSceneType GetSceneType() { return sceneType; }

    public ABSprite SpecialIcon;

    /// <summary>
    /// Shown with the campaign's button text only while a campaign is running.
    /// </summary>
    public List<UILabel> mixButtonLabel;


	///入口表示完了時にコールされるコールバック
	protected override IEnumerator exeFadeInEnd() {
		//ツァイガルニクの教え読み込み
		if (TutorialMgr.Instance.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.MEMORYMIX)) {}
        // Runs the base fade-in handling to completion before this coroutine finishes.
        yield return StartCoroutine(base.exeFadeInEnd());
		yield return 0;
	}



	protected void Update()
	{
		// Key 4 repositions the target list.
		if(Input.GetKeyDown(KeyCode.Alpha4))
		{
			memoryTargetSelect.rePosition();
		}
	}

	///Startメソッドのようなもの。
	///シーン開始時に動作する処理はここに書く
	///(コルーチンとして呼び出されるのでyield returnを使って非同期処理を記述可能。)
	protected override void Start() {
		// Must run first: the lookups below rely on objNGUIRoot and header being ready.
		base.Start();
		webClient = WebClient.GetComponent();

		//NGUIヘッダー部分の説明文、メニューボタンコールバックメソッドの指定
		header.setBackKey(backKey, MemoryMixDef.MEMORYMIX_TITLE_TXT[(int)sceneType]);
		header.setExplanatory(MemoryMixDef.MEMORYMIX_EXPLANATORY_TXT[(int)sceneType]);

		//メイン
		mixMain  = objNGUIRoot.transform.FindChild("MixMain").gameObject;
        mixMainTween = mixMain.transform.FindChild("MixMainWindow").GetComponent<TweenPosition>();
		memoryTargetSelect = objNGUIRoot.transform.FindChild("MemoryTargetSelect").GetComponent<MemoryTargetSelect>();
		memoryMaterialSelect = objNGUIRoot.transform.FindChild("MemoryMaterialSelect").GetComponent<MemoryMaterialSelect>();

		//メインウインドウ
		mixWindow = mixMain.transform.FindChild("MixMainWindow/MixWindow").gameObject;
		limitBreakWindow = mixMain.transform.FindChild("MixMainWindow/LimitBreakWindow").gameObject;

		mixOnTab = mixMain.transform.FindChild("MixMainWindow/Tab/MixOn").GetComponent<UISprite>();
		limitBreakOnTab = mixMain.transform.FindChild("MixMainWindow/Tab/LimitBreakOn").GetComponent<UISprite>();
		mixOffTab = mixMain.transform.FindChild("MixMainWindow/Tab/MixOff").GetComponent<UISprite>();
		limitBreakOffTab = mixMain.transform.FindChild("MixMainWindow/Tab/LimitBreakOff").GetComponent<UISprite>();

		memoryNameLabel = mixMain.transform.FindChild("MixMainWindow/Base/MemoryNameLabel").GetComponent<UILabel>();
		memoryLvLabel = mixMain.transform.FindChild("MixMainWindow/Base/Lv/Value").GetComponent<UILabel>();
		memoryMaxLvLabel = mixMain.transform.FindChild("MixMainWindow/Base/Lv/MaxValue").GetComponent<UILabel>();
		memoryPlusLvLabel = mixMain.transform.FindChild("MixMainWindow/Base/Lv/PlusValue").GetComponent<UILabel>();
		memoryExpLabel = mixMain.transform.FindChild("MixMainWindow/Base/Exp/Value").GetComponent<UILabel>();
		// This label sits under MixWindow, so it is inactive in the item and limit break tabs.
		// SetMemoryData therefore checks activeInHierarchy before it registers a campaign callback
		// for it.
		memoryGetExpLabel = mixMain.transform.FindChild("MixMainWindow/MixWindow/Material/GetExpValue").GetComponent<UILabel>();

		chart = mixMain.transform.FindChild("MixMainWindow/Base/Chart").GetComponent<RadarChart>();
		previewChart = mixMain.transform.FindChild("MixMainWindow/Base/PreviewChart").GetComponent<RadarChart>();

		expGaugeValue = mixMain.transform.FindChild("MixMainWindow/Base/ExpGauge/Value").GetComponent<UISprite>();

		memoryPowLabel = mixMain.transform.FindChild("MixMainWindow/Base/Pow/Value").GetComponent<UILabel>();
		memoryJmpLabel = mixMain.transform.FindChild("MixMainWindow/Base/Jmp/Value").GetComponent<UILabel>();
		memoryStmLabel = mixMain.transform.FindChild("MixMainWindow/Base/Stm/Value").GetComponent<UILabel>();
		memoryBrnLabel = mixMain.transform.FindChild("MixMainWindow/Base/Brn/Value").GetComponent<UILabel>();
		memoryTecLabel = mixMain.transform.FindChild("MixMainWindow/Base/Tec/Value").GetComponent<UILabel>();
		memorySpdLabel = mixMain.transform.FindChild("MixMainWindow/Base/Spd/Value").GetComponent<UILabel>();

		memoryPowPlusLabel = mixMain.transform.FindChild("MixMainWindow/Base/Pow/PlusValue").GetComponent<UILabel>();
		memoryJmpPlusLabel = mixMain.transform.FindChild("MixMainWindow/Base/Jmp/PlusValue").GetComponent<UILabel>();
		memoryStmPlusLabel = mixMain.transform.FindChild("MixMainWindow/Base/Stm/PlusValue").GetComponent<UILabel>();
		memoryBrnPlusLabel = mixMain.transform.FindChild("MixMainWindow/Base/Brn/PlusValue").GetComponent<UILabel>();
		memoryTecPlusLabel = mixMain.transform.FindChild("MixMainWindow/Base/Tec/PlusValue").GetComponent<UILabel>();
		memorySpdPlusLabel = mixMain.transform.FindChild("MixMainWindow/Base/Spd/PlusValue").GetComponent<UILabel>();

		skillNameLabel = mixMain.transform.FindChild("MixMainWindow/Skill/SkillNameLabel").GetComponent<UILabel>();
		skillExplnatoryLabel = mixMain.transform.FindChild("MixMainWindow/Skill/SkillExplnatoryLabel").GetComponent<UILabel>();

		// Each button and its label are found under the window that owns them; the two cancel
		// buttons share the name CancelBtn.
		mixMixBtn = mixWindow.transform.FindChild("Btns/MixBtn").GetComponent<UIButton>();
		mixMixLabel = mixWindow.transform.FindChild("Btns/MixBtn/Label").GetComponent<UILabel>();

		mixCancelBtn = mixWindow.transform.FindChild("Btns/CancelBtn").GetComponent<UIButton>();
		mixCancelLabel = mixWindow.transform.FindChild("Btns/CancelBtn/Label").GetComponent<UILabel>();

		limitBreakMixBtn = limitBreakWindow.transform.FindChild("Btns/LimitBreakBtn").GetComponent<UIButton>();
		limitBreakMixLabel = limitBreakWindow.transform.FindChild("Btns/LimitBreakBtn/Label").GetComponent<UILabel>();
        limitBreakMixWarningLabel = limitBreakWindow.transform.FindChild("Btns/LimitBreakBtn/WarningLabel").GetComponent<UILabel>();

		limitBreakCancelBtn = limitBreakWindow.transform.FindChild("Btns/CancelBtn").GetComponent<UIButton>();
		limitBreakCancelLabel = limitBreakWindow.transform.FindChild("Btns/CancelBtn/Label").GetComponent<UILabel>();

        // Limit break requirement icons are created as children of this grid.
        itemIconGrid = limitBreakWindow.transform.FindChild("Material/Grid").GetComponent<UIGrid>();

		//エフェクトオブジェクトを生成
		effectsObj = objNGUIRoot.transform.FindChild("Effects").gameObject;

		//メインウインドウ非表示項目を最初に消しておく
		memoryPlusLvLabel.gameObject.SetActive(false);
		memoryPowPlusLabel.gameObject.SetActive(false);
		memoryJmpPlusLabel.gameObject.SetActive(false);
		memoryStmPlusLabel.gameObject.SetActive(false);
		memoryBrnPlusLabel.gameObject.SetActive(false);
		memoryTecPlusLabel.gameObject.SetActive(false);
		memorySpdPlusLabel.gameObject.SetActive(false);

        // The effect is attached to memoryImg so that it follows the large card image.
        additionEffect = AdditionEffect.createInstance(memoryImg.transform, null);
        //メイン画面の開始

        CreateMixItemIcons();

        // Set replaces any handlers already on the present button, unlike the Add calls in
        // initCorutine.
        EventDelegate.Set(header.presentBtn.onClick, pushPresentBoxBtn);
        // Called when the present box closes from its no-present popup; it restores the earlier
        // scene and refreshes the lists.
        header.presentBox.NoPresentPopUpCloseEvent = presentNoPopupCloseEvent;

        //メモリーMIXボタン表記キャンペーン
        StartCoroutine(AppMgr.setCallBackOnCampaignStatusChanged(
            //開始時処理
                delegate(SurfDef.CampaignData campaignData)
                {
                    // Campaign start: each campaign label is shown with the campaign's
                    // mixButtonText.
                    foreach (var item in mixButtonLabel)
                    {
                        item.gameObject.SetActive(true);
                        item.text = campaignData.mixButtonText;
                    }

                },
            //終了時処理
                delegate
                {
                    // Campaign end: each label is hidden and emptied, and SetMemoryData replays
                    // lastMode so the buttons and experience text return to their normal state.
                    // SetMemoryData returns at once while no target is chosen.
                    foreach (var item in mixButtonLabel)
                    {
                        item.gameObject.SetActive(false);
                        item.text = string.Empty;
                        //ボタンのステータスを再設定する
                        SetMemoryData(lastMode);
                    }
                }
            //全ロジックで実行する
            ,false));


		// The rest of the setup runs as a coroutine, so Start returns before the lists are
		// initialised.
		StartCoroutine(initCorutine());
	}



    /// <summary>
    /// アイテム合成用アイコン作成
    /// </summary>
    private void CreateMixItemIcons()
    {
        // index is one-based and goes to setData. i is zero-based and picks the matching entry of
        // mixUseItemPointList.
        int index = 1;
        int i = 0;
        // Stays true only when no MEMORY_MIX item has an owned count above zero; in that case the
        // window's no-item label is shown.
        bool isUnPosession = true;
        // Set only when this call adds a new icon, which is what triggers the grid reposition
        // below.
        bool isCreate = false;
        foreach (var item in AppMgr.itemMasterDataDictionary.Values)
        {
            // Only items of type MEMORY_MIX appear in the item mix window.
            if (item.itemType != MasterDataItem.ItemType.MEMORY_MIX)
            {
                continue;
            }
            ItemMixIcon itemMixIcon;
            // On a later call the icons already made are reused, and only the owned counts are
            // refreshed.
            if (!memoryMixItemIconList.ContainsKey(item.itemID))
            {   //リストに無ければ新規作成
                // New icons are parented to the item window's grid.
                itemMixIcon = ItemMixIcon.Create(itemMixWindow.iconGrid.transform);
                // The handler is bound by method name, so it is found by reflection at run time;
                // renaming tapItemIcon breaks this link without a compile error.
                itemMixIcon.iconButton.onClick.Add(new EventDelegate(this, "tapItemIcon"));
                // onClick[0] is this scene's handler and onClick[1] is the window's handler. Both
                // receive the icon as their first parameter.
                itemMixIcon.iconButton.onClick[0].parameters[0].obj = itemMixIcon;                                // イベント送信パラメータ設定
                
                itemMixIcon.iconButton.onClick.Add(new EventDelegate(itemMixWindow, "tapItemIcon"));
                itemMixIcon.iconButton.onClick[1].parameters[0].obj = itemMixIcon;                                // イベント送信パラメータ設定

                memoryMixItemIconList.Add(item.itemID, itemMixIcon);
                // The i-th MEMORY_MIX item in dictionary order takes the i-th entry of
                // mixUseItemPointList as its experience per unit.
                itemMixGetExpList.Add(item.itemID, MemoryMixDef.mixAdjustedList.mixUseItemPointList[i]);   
                isCreate = true;                
            }
            else
            {   //リストにあれば取り出し
                itemMixIcon = memoryMixItemIconList[item.itemID];
            }
            // An item missing from itemValueList counts as 0 owned.
            int ownNum = 0;
            if (AppMgr.userData.itemValueList.ContainsKey(item.itemID))
            {   //所持数を保存
                ownNum = AppMgr.userData.itemValueList[item.itemID];
            }
            // Called for new and reused icons alike, so the owned count stays current on each
            // call.
            itemMixIcon.setData(item.itemID, ownNum, index);
            
           
            if (itemMixIcon.ownNum > 0)
            {
                isUnPosession = false;
            }
            index++;
            i++;
        }
        // The grid is repositioned only when a new icon was added.
        if (isCreate)
        {
            itemMixWindow.iconGrid.Reposition();
        }
        itemMixWindow.noItemLabel.gameObject.SetActive(isUnPosession);
    }

	private IEnumerator initCorutine() {
		//合成・限界突破ボタン押下不可処理はここに
		mixMixBtn.setBtnColorInChild(Color.gray);
		mixMixBtn.enabled = false;
		limitBreakMixBtn.setBtnColorInChild(Color.gray);
		limitBreakMixBtn.enabled = false;

        itemMixWindow.mixButton.setBtnColorInChild(Color.gray);
        itemMixWindow.mixButton.enabled = false; 

		//素材スロットはMemoryIconの配列を作っておく
		for(int i = 0; i < 5; i++)
		{
			// The slot names match the MaterialIcon0 to MaterialIcon4 cases in tapBtn.
			string iconName = "Material/MaterialIcon" + i.ToString();
			memoryIcons[i] = mixWindow.transform.FindChild(iconName).GetComponent<MemoryIcon>();
		}

		//ボタンのテキスト部分
		mixMixLabel.text = "合成！";
		limitBreakMixLabel.text = "限界突破！";
		mixCancelLabel.text = "キャンセル";
		limitBreakCancelLabel.text = "キャンセル";

		//メニューウインドウ ボタンのリスナー登録
		EventDelegate.Add(header.menuBtn.onClick, tapMenuBtn);
		EventDelegate.Add(header.recoverAPBtn.onClick, tapMenuBtn);
		EventDelegate.Add(header.TicketBtn.onClick, tapMenuBtn);
		EventDelegate.Add(header.closeBtn.onClick, tapMenuCloseBtn);
		EventDelegate.Add(header.recoverOKBtn.onClick, tapMenuCloseBtn);
		EventDelegate.Add(header.recoverNGBtn.onClick, tapMenuCloseBtn);
		EventDelegate.Add(header.recoverMAXBtn.onClick, tapMenuCloseBtn);
		EventDelegate.Add(header.apResultBtn.onClick, tapMenuCloseBtn);


		isNextLoading = false;
		// Icon setup waits until no asset bundle is downloading.
		yield return new WaitWhile(()=>
				                  {
			return AssetBundleManager.GetDownloadingNum() > 0;
		});
		// A second wait until AssetBundleManager reports no download in progress.
		yield return new WaitWhile(()=>
				                  {
			return AssetBundleManager.isDownloading();
		});
		//ここでIconの初期化処理を行う
		memoryTargetSelect.InitOrganizeScene(this);
        //ここで合成素材の初期化を行う
        memoryMaterialSelect.InitOrganizeScene(this);
        // The material select must finish its own init before the target window opens.
        yield return StartCoroutine(memoryMaterialSelect.coroutineInit());

		// Opens only after both lists are ready. targetUserMemoryID is still 0 here, so no main
		// window content is drawn yet.
		memoryTargetSelect.openWindow();

		yield return 0;
	}

	///バックキーを押下した際の動作
	///基本的にカスタムしてそれぞれの動きを実装していく
	public void backKey() {
		//現在の画面状態(合成対象選択中か、合成素材選択中か)によって動作を変える
		switch (sceneType) {
			// From target selection the back key leaves the scene; the return skips the header
			// update at the end.
			case MemoryMixDef.MemoryMixSceneType.TARGET_SELECT:
				chart.progressStop();
			    changeScene(SurfDef.Scene.SCENE_HOME);
			    return;
			case MemoryMixDef.MemoryMixSceneType.MIX:
			case MemoryMixDef.MemoryMixSceneType.ITEM_MIX:
			case MemoryMixDef.MemoryMixSceneType.LIMIT_BREAK:
				// Cancel sets sceneType to TARGET_SELECT, so the header update below shows the
				// target selection text.
				Cancel();
				break;
			case MemoryMixDef.MemoryMixSceneType.MATERIAL_SELECT:
				// Closing the material list returns to the MIX window.
				preSceneType = sceneType;
				sceneType = MemoryMixDef.MemoryMixSceneType.MIX;
                memoryMaterialSelect.OnBackBtn();
				break;
			// Ignored while a result window is playing; the return leaves the header unchanged.
			case MemoryMixDef.MemoryMixSceneType.MIX_EFFECT:
				return;
            case MemoryMixDef.MemoryMixSceneType.PRESENT_BOX:
                // Leaving the present box restores the previous scene and refreshes the lists,
                // since gifts may have added memories or items.
                sceneType = preSceneType;
                camera3D.gameObject.SetActive(true);
                updateMemoryList();
                updateMixItemCount();
                break;
			default:
				// Any other scene type is logged. The header is still refreshed with the current
				// sceneType.
				AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "unknown sceneType=" + sceneType);
				break;
		}
		// Reached by every case that breaks, with sceneType already updated by that case.
		header.startBackKey(MemoryMixDef.MEMORYMIX_TITLE_TXT[(int)sceneType]);
		header.setExplanatory(MemoryMixDef.MEMORYMIX_EXPLANATORY_TXT[(int)sceneType]);
		return;
	}

	public override void tapBackKeyMgr()
	{
		// The 3D camera is hidden only when it is assigned, then the scene goes home whatever the
		// current sub-screen is.
		if(camera3D != null)
		{
			camera3D.gameObject.SetActive(false);
		}
		changeScene(SurfDef.Scene.SCENE_HOME);
	}

	///メモリー素材選択画面でメモリがタップ/解除された際のコールバック
	public void OnMemoryMaterialSelect(List<int> _sourceUserMemoryIDList) {
		// The list is stored by reference, so later Clear calls in Cancel and Mix act on the same
		// list object that was passed in.
		sourceUserMemoryIDList = _sourceUserMemoryIDList;
		sourceMemoryDataList = new List<MemoryData>();
		//末尾5つによる５スロットはデータ更新処理対象外
		for (int i = 0; i < 5; i++) {
			if (i >= sourceUserMemoryIDList.Count) {
				// Slots beyond the number of chosen materials are emptied.
				memoryIcons[i].clearMemoryTexture();
			}
			else {
				// When setMemoryData returns false, no texture is loaded and nothing is added to
				// sourceMemoryDataList for that slot.
				if (memoryIcons[i].setMemoryData(sourceUserMemoryIDList[i])) {
					StartCoroutine(memoryIcons[i].loadMemoryTexture(memoryIcons[i].GetMemoryData().userMemoryID));
					memoryIcons[i].dispChange(MemoryMixDef.DispType.NON);
					sourceMemoryDataList.Add(memoryIcons[i].GetMemoryData());
				}
			}
		}
		// The button state here depends only on whether any material is chosen.
		if (sourceUserMemoryIDList.Count > 0) {
			SetMemoryData(SetMemoryDataMode.MixSelMaterial);
		}else{
			SetMemoryData(SetMemoryDataMode.MixNoSel);
		}
	}

	///メモリー素材選択画面でメモリが確定された際のコールバック
	public void OnMemoryMaterialSelected(List<int> _sourceUserMemoryIDList) {
		// Confirming brings the main window back into view before the slots are refilled.
		mixMainTween.PlayForward();
		sourceUserMemoryIDList = _sourceUserMemoryIDList;
		sourceMemoryDataList = new List<MemoryData>();
		preSceneType = sceneType;
		// Confirming returns the screen to MIX, whichever sub-screen was active.
		sceneType = MemoryMixDef.MemoryMixSceneType.MIX;
		//末尾5つによる５スロットはデータ更新処理対象外
		for (int i = 0; i < 5; i++) {
			if (i >= sourceUserMemoryIDList.Count) {
				memoryIcons[i].clearMemoryTexture();
			}
			else {
				if (memoryIcons[i].setMemoryData(sourceUserMemoryIDList[i])) {
					StartCoroutine(memoryIcons[i].loadMemoryTexture(memoryIcons[i].GetMemoryData().userMemoryID));
					memoryIcons[i].dispChange(MemoryMixDef.DispType.NON);
					sourceMemoryDataList.Add(memoryIcons[i].GetMemoryData());
				}
			}
		}
		if (sourceUserMemoryIDList.Count > 0) {
			// A target already at its cap cannot be mixed, even with materials selected.
			if (targetMemoryData.memoryStatus.lv >= targetMemoryData.memoryStatus.lvMax) {
				mixMixBtn.setBtnColorInChild(Color.gray);
				mixMixBtn.enabled = false;
				SetMemoryData(SetMemoryDataMode.MixNoSel);
			}
			else {
				mixMixBtn.setBtnColorInChild(Color.white);
				mixMixBtn.enabled = true;
				SetMemoryData(SetMemoryDataMode.MixSelMaterial);
			}

		} else {
			mixMixBtn.setBtnColorInChild(Color.gray);
			mixMixBtn.enabled = false;
			SetMemoryData(SetMemoryDataMode.MixNoSel);
		}

		header.startBackKey(MemoryMixDef.MEMORYMIX_TITLE_TXT[(int)sceneType]);
		header.setExplanatory(MemoryMixDef.MEMORYMIX_EXPLANATORY_TXT[(int)sceneType]);
	}

	///合成対象選択画面によって対象が選択された際のコールバック
	public void OnSelectTargetMemory(int targetID) {
		// Choosing a target always opens the MIX tab.
		preSceneType = sceneType;
		sceneType = MemoryMixDef.MemoryMixSceneType.MIX;
		targetUserMemoryID = targetID;
		// Runs before the windows are shown. It loads the image and stats for the new target and
		// builds a preview with no material.
		SetMemoryData(SetMemoryDataMode.MixNoSel);

		// The Mix tab starts active, so its collider is off; the item and limit break tabs stay
		// pressable.
		mixOnTab.GetComponent<BoxCollider>().enabled = false;
		mixItemOnTab.GetComponent<BoxCollider>().enabled = true;
		limitBreakOnTab.GetComponent<BoxCollider>().enabled = true;

		mixOffTab.enabled = false;
		mixItemOffTab.enabled = true;
		limitBreakOffTab.enabled = true;

		mixMain.SetActive(true);
		mixMainTween.PlayForward();
		mixWindow.SetActive(true);
        itemMixWindow.gameObject.SetActive(false);
		limitBreakWindow.SetActive(false);

		// Starts the chart drawing for the newly shown target.
		chart.progressStart();

		header.startBackKey(MemoryMixDef.MEMORYMIX_TITLE_TXT[(int)sceneType]);
		header.setExplanatory(MemoryMixDef.MEMORYMIX_EXPLANATORY_TXT[(int)sceneType]);
	}

    /// <summary>
    /// 限界突破のチェック
    /// アイテムの所持状況とメモリーレベル
    /// </summary>
    private void CheckLimitBreak()
    {
        //限界突破先があるか
        if (AppMgr.getEvolMasterData(targetMemoryData.evolCount + 1) == null)
        {
            // A null entry for evolCount + 1 means the target has no further stage, so this check
            // comes first.
            limitBreakMixBtn.setBtnColorInChild(Color.gray);
            limitBreakMixBtn.enabled = false;
            limitBreakMixWarningLabel.text = "これ以上限界突破できません";
            limitBreakMixWarningLabel.gameObject.SetActive(true);
            return;
        }
        //MAXレベルに到達しているか
        if (targetMemoryData.memoryStatus.lv < targetMemoryData.memoryStatus.lvMax)
        {
            // Limit break needs the target to be at its current cap; lv below lvMax blocks it.
            limitBreakMixBtn.setBtnColorInChild(Color.gray);
            limitBreakMixBtn.enabled = false;
            limitBreakMixWarningLabel.text = "最大Lvに到達していません";
            limitBreakMixWarningLabel.gameObject.SetActive(true);
            return;
        }
        //素材が足りているか
        foreach (var item in itemIconList)
        {
            // CreateItemIcons is started from SetMemoryData just before this check. StartCoroutine
            // runs it up to its first yield, so itemIconList is already filled here. An empty list
            // passes this step.
            if (!item.IsEnable())
            {
                limitBreakMixBtn.setBtnColorInChild(Color.gray);
                limitBreakMixBtn.enabled = false;
                limitBreakMixWarningLabel.text = "素材が足りません";
                limitBreakMixWarningLabel.gameObject.SetActive(true);
                return;
            }
        }

        //限界突破可能
        limitBreakMixBtn.setBtnColorInChild(Color.white);
        limitBreakMixBtn.enabled = true;
        limitBreakMixWarningLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// 合成獲得経験値計算
    /// </summary>
    /// <returns></returns>
    public int computeGetExp()
    {
        // This local hides the field of the same name; SetMemoryData stores the returned value
        // into the field.
        int getExp = 0;
        switch (materialType)
        {
            case MemoryMixDef.MemoryMixMaterialType.MEMORY:
                // Empty slots are skipped: a slot adds experience only when it holds memory data.
                for (int i = 0; i < 5; i++)
                {
                    if(memoryIcons == null)
                    {
                        break;
                    }

                    if (memoryIcons[i] != null &&
                        memoryIcons[i].GetMemoryData() != null )
                    {
                        // Each material's experience comes from its own getMixExp, given that same
                        // memory's data.
                        getExp += memoryIcons[i].GetMemoryData().getMixExp(memoryIcons[i].GetMemoryData());
                    }
                }
                break;
            // Each selected icon adds its experience per unit times its selected count. Example: 3
            // units at 500 each add 1500.
            case MemoryMixDef.MemoryMixMaterialType.ITEM:
                foreach (var item in memoryMixItemIconList.Values)
                {
                    if (item.getEnable())
                    {
                        getExp += itemMixGetExpList[item.getId()] * item.selectNum;
                    }
                }
                break;
        }
        // NONE, used in limit break mode, matches no case and returns 0.
        return getExp;
    }

    /// <summary>
    /// Inside SetMemoryData, MixNoSel and MixSelMaterial take the same preview path; only
    /// LimitBreak shows the cap increase instead of a level preview.
    /// </summary>
    public enum SetMemoryDataMode
    {
        MixNoSel = 0,
        MixSelMaterial = 1,
        LimitBreak = 2,
    }

	///メモリデータをセットして諸々の表示を切り替える
	///@param mixID 合成対象のメモリID
	public void SetMemoryData(SetMemoryDataMode dataMode){
		// 0 means no target is selected yet, so nothing is shown.
		if(targetUserMemoryID == 0){
			return;
		}
        // Stored only after the zero check, so a call made while no target is chosen leaves
        // lastMode unchanged.
        lastMode = dataMode;
		bool loadTexture = true;
		bool exsistMemory = false;
		//合成対象のメモリを取得

		foreach (int key in AppMgr.memoryDataList.Keys) {
			// Linear search over the keys. When the ID is absent, targetMemoryData keeps whatever
			// it held before and exsistMemory stays false.
			if (key == targetUserMemoryID) {
				exsistMemory = true;
				targetMemoryData = AppMgr.memoryDataList[key];
				break;
			}
		}

        SpecialIcon.gameObject.SetActive(false);
        // The special icon is shown only when the card has special effect text.
        if (targetMemoryData.specialEffectText != string.Empty)
        {
            SpecialIcon.MakePixelPerfect();
            SpecialIcon.gameObject.SetActive(true);
        }


		// The texture name is the master ID padded to 5 digits (for example, 42 gives "00042"). A
		// match skips the reload and the chart rebuild.
		if (memoryImg.mainTexture != null && memoryImg.mainTexture.name == (targetMemoryData.masterMemoryID.ToString("d5"))) {
			loadTexture = false;
		}
		// The preview chart is hidden at the start of every redraw.
		previewChart.gameObject.SetActive(false);


		if (!exsistMemory) {
			// The error is reported through AppMgr.SetError and the rest of the redraw is skipped.
			StartCoroutine(AppMgr.SetError("合成対象のメモリ" + targetUserMemoryID + "が見つからなかった", SurfDef.ErrorType.NULL));
			return;
		}


        // The limit break requirement icons are rebuilt on every redraw, for every mode.
        StartCoroutine(CreateItemIcons());
		if (loadTexture) {
            // Effects belonging to the previous image are cleared before the new image loads.
            additionEffect.resetEffectAll();
			 StartCoroutine(loadMemoryImage());
		}

		
		// These fields show the target's stored values first; the preview branch below overwrites
		// the level, stats and remaining experience.
		memoryNameLabel.text = targetMemoryData.memoryName;
		memoryLvLabel.text = targetMemoryData.memoryStatus.lv.ToString();
		memoryMaxLvLabel.text = targetMemoryData.memoryStatus.lvMax.ToString();
		// At max level the remaining experience shows 0 and the gauge is full.
		if (targetMemoryData.memoryStatus.lv >= targetMemoryData.memoryStatus.lvMax) {
			memoryExpLabel.text = "あと" + 0.ToString();
			expGaugeValue.fillAmount = 1;
		} else {
			// Remaining experience above 9999999 is shown as "9999999+".
			if (targetMemoryData.nextExp - targetMemoryData.exp > 9999999) {
				memoryExpLabel.text = "あと" + 9999999 + "+";
			} else {
				memoryExpLabel.text = "あと" + (targetMemoryData.nextExp - targetMemoryData.exp).ToString();
			}
			// The gauge fill is the fraction of the current level's requirement already earned.
			expGaugeValue.fillAmount = (float)targetMemoryData.exp / (float)targetMemoryData.nextExp;
		}

		memoryPowLabel.text = targetMemoryData.memoryStatus.power.ToString();
		memoryJmpLabel.text = targetMemoryData.memoryStatus.jump.ToString();
		memoryStmLabel.text = targetMemoryData.memoryStatus.staminaMax.ToString();
		memoryBrnLabel.text = targetMemoryData.memoryStatus.brain.ToString();
		memoryTecLabel.text = targetMemoryData.memoryStatus.technique.ToString();
		memorySpdLabel.text = targetMemoryData.memoryStatus.speed.ToString();

		skillNameLabel.text = targetMemoryData.skillData.skillName;
		// additionLV is zero-based, so it is shown plus one.
		skillLVLabel.text = (targetMemoryData.additionLV+1).ToString();
		skillExplnatoryLabel.text = LabelNumberLimit.RemoveBBCode(targetMemoryData.skillData.skillExplnatory);

		// The increase labels and the gained experience label are reset before either branch fills
		// them.
		memoryPlusLvLabel.text = "0";
		memoryPowPlusLabel.text = "0";
		memoryJmpPlusLabel.text = "0";
		memoryStmPlusLabel.text = "0";
		memoryBrnPlusLabel.text = "0";
		memoryTecPlusLabel.text = "0";
		memorySpdPlusLabel.text = "0";
		memoryGetExpLabel.text = "0";

		// Limit break mode shows how much the cap rises, taken from the next evolution entry, and
		// hides the stat increase labels.
		if (dataMode == SetMemoryDataMode.LimitBreak) {
			MasterDataEvol evolMaster = AppMgr.getEvolMasterData(targetMemoryData.evolCount + 1);
			if (evolMaster != null) {
				// Example: a next stage maxLv of 60 with a current cap of 50 shows 10.
				memoryPlusLvLabel.text = (evolMaster.maxLv - targetMemoryData.memoryStatus.lvMax).ToString();
			} else {
				memoryPlusLvLabel.text = "0";
			}
			// In limit break mode the chart shows the target's own stats, scaled to its own top
			// stat.
			chart.initPlane(targetMemoryData.memoryStatus, targetMemoryData.memoryStatus.highStatusPoint() );
			chart.progressStart();
			memoryPowPlusLabel.gameObject.SetActive(false);
			memoryJmpPlusLabel.gameObject.SetActive(false);
			memoryStmPlusLabel.gameObject.SetActive(false);
			memoryBrnPlusLabel.gameObject.SetActive(false);
			memoryTecPlusLabel.gameObject.SetActive(false);
			memorySpdPlusLabel.gameObject.SetActive(false);
		} else {
			// The preview is a separate object, and memoryStatus is a struct, so the preview gets a
			// copy: level changes made to the preview leave targetMemoryData's status as it is.
			previewMemoryData = new MemoryData();
			// Only the fields listed here are copied; other fields of the preview keep their
			// defaults from the constructor.
			previewMemoryData.exp = targetMemoryData.exp;
			previewMemoryData.memoryStatus = targetMemoryData.memoryStatus;
			previewMemoryData.userMemoryID = targetMemoryData.userMemoryID;
			previewMemoryData.masterMemoryID = targetMemoryData.masterMemoryID;
			previewMemoryData.memoryName = targetMemoryData.memoryName;
			previewMemoryData.rarity = targetMemoryData.rarity;
			previewMemoryData.skillData = targetMemoryData.skillData;
			previewMemoryData.direction = targetMemoryData.direction;
			
			previewMemoryData.setCharaId1 = targetMemoryData.setCharaId1;
			previewMemoryData.setCharaId2 = targetMemoryData.setCharaId2;
			previewMemoryData.setCharaId3 = targetMemoryData.setCharaId3;
			previewMemoryData.setCharaId4 = targetMemoryData.setCharaId4;
			previewMemoryData.setCharaId5 = targetMemoryData.setCharaId5;
			previewMemoryData.setCharaId6 = targetMemoryData.setCharaId6;
			
			previewMemoryData.dressId1 = targetMemoryData.dressId1;
			previewMemoryData.dressId2 = targetMemoryData.dressId2;
			previewMemoryData.dressId3 = targetMemoryData.dressId3;
			previewMemoryData.dressId4 = targetMemoryData.dressId4;
			previewMemoryData.dressId5 = targetMemoryData.dressId5;
			previewMemoryData.dressId6 = targetMemoryData.dressId6;

			int exp = previewMemoryData.exp;
			// The cost is computed from level and rarity rather than read from
			// targetMemoryData.nextExp, so every step of the loop below uses the same rule.
			int nextExp = caluculationNeedNextExp(previewMemoryData.memoryStatus.lv, previewMemoryData.rarity);
			int tmpLv = previewMemoryData.memoryStatus.lv;
			int plusLv = 0;
            getExp = computeGetExp();
            // The value before any campaign rate; the campaign end delegate restores it.
            int getExpPre = getExp;
            // The text uses NGUI color codes; only the number changes between calls.
            memoryGetExpLabel.text = string.Format("[3B3B3BFF]獲得EXP   {0}[-]", getExp.ToString());

           
            // The campaign is applied only while the label is visible in the hierarchy.
            if(memoryGetExpLabel.gameObject.activeInHierarchy) { 
            //獲得経験値にキャンペーンが適用中だったら　反映
            StartCoroutine(AppMgr.setCallBackOnCampaignStatusChanged(
//キャンペーン開始時処理
                    delegate(SurfDef.CampaignData campaignData)
                    {
                        // Campaign start: zero experience stays unchanged. Example: 1000
                        // experience at rate 1.5 shows 1000→1500 and sets getExp to 1500, so Mix
                        // posts the raised value.
                        if (getExp != 0)
                        {
                            memoryGetExpLabel.text = string.Format("[3B3B3BFF]獲得EXP   {0}→[-][F57200]{1}[-]", getExp, Mathf.Floor(getExp * campaignData.mixExpRate));
                            getExp = Mathf.FloorToInt(getExp * campaignData.mixExpRate);
                        }
                    },
//キャンペーン終了時処理
                    delegate
                    {
                        // Campaign end: the label and getExp go back to the value saved before the
                        // rate was applied.
                        memoryGetExpLabel.text = string.Format("[3B3B3BFF]獲得EXP   {0}[-]", getExpPre.ToString());
                        getExp = getExpPre;
                    }//キャンペーンステータス変更メソッドの呼び出し
                ,false)); //全ロジックに反映・不反映
            }



            // isMixExecution is set just after Mix() in tapBtn. The next SetMemoryData call
            // therefore shows zero gained experience once and then clears the flag.
            if(isMixExecution)
            {
                getExp = 0;
                isMixExecution = false;
            }

            // isMixItemExecution is set from the item confirm OK. While it is set, the item window
            // label is left as it is for one call, and then the flag is cleared.
            if (!isMixItemExecution)
            {
                // The item window's label shows the same getExp value as the mix window.
                itemMixWindow.getExpLabel.text = string.Format("[3B3B3BFF]獲得EXP   {0}[-]", getExp.ToString());

                if (itemMixWindow.getExpLabel.gameObject.activeInHierarchy)
                {
                    //獲得経験値にキャンペーンが適用中だったら　反映
                    StartCoroutine(AppMgr.setCallBackOnCampaignStatusChanged(
    //キャンペーン開始時処理
                            delegate(SurfDef.CampaignData campaignData)
                            {
                                // The same campaign rule for the item window's label, applied to
                                // getExp as it stands when the delegate runs.
                                if (getExp != 0)
                                {
                                    itemMixWindow.getExpLabel.text = string.Format("[3B3B3BFF]獲得EXP   {0}→[-][F57200]{1}[-]", getExp, Mathf.Floor(getExp * campaignData.mixExpRate));
                                    getExp = Mathf.FloorToInt(getExp * campaignData.mixExpRate);
                                }
                            },
    //キャンペーン終了時処理
                            delegate
                            {
                                // Campaign end: the item label is redrawn with getExp as it stands
                                // at that moment.
                                itemMixWindow.getExpLabel.text = string.Format("[3B3B3BFF]獲得EXP   {0}[-]", getExp.ToString());
                            }//キャンペーンステータス変更メソッドの呼び出し
                        , false)); //全ロジックに反映・不反映
                }
            }


            else
            {
                // The flag is cleared here, so the next call writes the item label normally.
                isMixItemExecution = false;
            }
			
			// exp is now the total available for the preview, the stored experience plus what the
			// mix would add.
			exp += getExp;

            

			// Preview the level-up step by step. Each pass spends nextExp for one level, then
			// recomputes the cost for the new level. Example: exp 30 plus getExp 150 gives 180. If
			// nextExp is 100, the level rises by 1, exp becomes 80, and the loop stops if the next
			// cost is above 80.
			while (exp >= nextExp) {
				if (previewMemoryData.memoryStatus.lv < previewMemoryData.memoryStatus.lvMax) {
					plusLv++;
				}
				tmpLv++;
				//前提条件チェックで限界突破可能なm状態でないはず
				if (tmpLv > previewMemoryData.memoryStatus.lvMax) {
					// Crossing the cap fixes the preview's lvMax at the reached level and sets exp
					// to a full bar. Example: level 49 with cap 50 and a large gain reaches 50 on
					// the first pass, then tmpLv becomes 51 and the loop ends here.
					previewMemoryData.memoryStatus.lvMax = tmpLv - 1;
					exp = nextExp;
					break;
				}
				// tmpLv and the preview level move together, so the next cost is computed for the
				// newly reached level.
				previewMemoryData.memoryStatus.lv++;
				exp -= nextExp;
				//次のレベルに必要な積算値を再計算
				nextExp = caluculationNeedNextExp(tmpLv, previewMemoryData.rarity);
			}
			// The preview keeps the leftover experience and the cost of its next level.
			previewMemoryData.exp = exp;
			previewMemoryData.nextExp = nextExp;
			// The preview compares against the target's cap; the loop above lowers only the
			// preview's copy.
			if (previewMemoryData.memoryStatus.lv >= targetMemoryData.memoryStatus.lvMax) {
				memoryExpLabel.text = "あと" + 0.ToString();
				expGaugeValue.fillAmount = 1;
			} else {
				if (nextExp - exp > 9999999) {
					memoryExpLabel.text = "あと" + 9999999 + "+";
				} else {
					memoryExpLabel.text = "あと" + (nextExp - exp).ToString();
				}
				expGaugeValue.fillAmount = (float)exp / (float)nextExp;
			}


			// Ratio of the current top stat to the previewed top stat, used to scale the current
			// chart against the preview. Example: 200 / 250 = 0.8, so a power of 150 is drawn as
			// 120.
			float mag = (float)targetMemoryData.memoryStatus.highStatusPoint() / (float)previewMemoryData.memoryStatus.highStatusPoint();

			// The level and stat labels now show the preview's values instead of the stored ones.
			memoryLvLabel.text = previewMemoryData.memoryStatus.lv.ToString();
			memoryPowLabel.text = previewMemoryData.memoryStatus.power.ToString();
			memoryJmpLabel.text = previewMemoryData.memoryStatus.jump.ToString();
			memoryStmLabel.text = previewMemoryData.memoryStatus.staminaMax.ToString();
			memoryBrnLabel.text = previewMemoryData.memoryStatus.brain.ToString();
			memoryTecLabel.text = previewMemoryData.memoryStatus.technique.ToString();
			memorySpdLabel.text = previewMemoryData.memoryStatus.speed.ToString();
			if (loadTexture) {
				// The chart is rebuilt only when the image was reloaded, that is for a different
				// target or after Cancel cleared the texture.
				Character.Status tmpStatus;
				tmpStatus = new Character.Status();
				// Each stat is scaled by mag and truncated toward zero by the int cast.
				tmpStatus.power = (int)((float)targetMemoryData.memoryStatus.power * mag);
				tmpStatus.jump = (int)((float)targetMemoryData.memoryStatus.jump * mag);
				tmpStatus.staminaMax = (int)((float)targetMemoryData.memoryStatus.staminaMax * mag);
				tmpStatus.brain = (int)((float)targetMemoryData.memoryStatus.brain * mag);
				tmpStatus.technique = (int)((float)targetMemoryData.memoryStatus.technique * mag);
				tmpStatus.speed = (int)((float)targetMemoryData.memoryStatus.speed * mag);
				// The chart is drawn against the scaled status's own top stat.
				chart.initPlane(tmpStatus, tmpStatus.highStatusPoint() );
			}
			// A target already at its cap shows no level gain.
			if(targetMemoryData.memoryStatus.lv >= targetMemoryData.memoryStatus.lvMax){
				memoryPlusLvLabel.text = "0";
			}
			// The chart is restarted only together with the rebuild above.
			if(loadTexture){
			chart.progressStart();
			}
            if (statusChangeButton != null)
            {
                // Called after every preview redraw when the button exists.
                statusChangeButton.TapChangeButton(true);
            }
		}
	}

	///合成補正値を求める
	int caluculationMixParamater(int rarity, int Lv) {
		// Rarities other than 1 to 5 keep mixValue at 0.
		int mixValue = 0;
		//Value of conversion rate for parameter
		switch (rarity) {
			case 1:
				mixValue = MemoryMixDef.mixAdjustedList.paramUpRarity.rarity1;
				break;
			case 2:
				mixValue = MemoryMixDef.mixAdjustedList.paramUpRarity.rarity2;
				break;
			case 3:
				mixValue = MemoryMixDef.mixAdjustedList.paramUpRarity.rarity3;
				break;
			case 4:
				mixValue = MemoryMixDef.mixAdjustedList.paramUpRarity.rarity4;
				break;
			case 5:
				mixValue = MemoryMixDef.mixAdjustedList.paramUpRarity.rarity5;
				break;
			default:
				break;
		}
		// Rarities that have a level table return 0 here; the formula below is reached only for
		// rarities without one.
		if (AppMgr.memoryLvNeedExpList.ContainsKey(rarity)) {
			return 0;
		}

		// The result never drops below minRate. Example: paramUpRate1 2, mixValue 10, Lv 5 and
		// paramUpRate2 1 give max(20 - 5, minRate).
		return (int)Mathf.Max(MemoryMixDef.mixAdjustedList.paramUpRate1 * mixValue - Lv * MemoryMixDef.mixAdjustedList.paramUpRate2, MemoryMixDef.mixAdjustedList.minRate);
	}

	///次のレベルに必要な経験値を算出
	int caluculationNeedNextExp(int _Lv, int _Rarity) {
		// With a table, the per-level entry is read directly, indexed by level.
		if (AppMgr.memoryLvNeedExpList.ContainsKey(_Rarity)) {
			// _Lv must have an entry in that rarity's table.
			return AppMgr.memoryLvNeedExpList[_Rarity][_Lv].nextExp;
		}
		// Fallback when the rarity has no table, with integer division. Example: Lv 10, rate1 0,
		// rate2 2 gives 100 / 2 = 50.
		return (int)((_Lv * _Lv + MemoryMixDef.mixAdjustedList.needExpRate1) / MemoryMixDef.mixAdjustedList.needExpRate2);
	}

	///指定レベルから最大レベルまで到達するに必要な積算経験値を取得
	public int caluculationNeedNextExp_MaxLevel(int _Lv, int _LvMax, int rarity) {
		// Starts at 0, so a level already at or above the cap adds nothing.
		int retNeedNextExp = 0;
		// Sums the costs from _Lv up to _LvMax - 1. When _Lv is at or above _LvMax the result is
		// 0.
		for (; _Lv < _LvMax; _Lv++) {
			// Example: level 8 with cap 10 adds the costs of levels 8 and 9.
			retNeedNextExp += caluculationNeedNextExp(_Lv, rarity);
		}
		return retNeedNextExp;
	}

	IEnumerator loadMemoryImage() {
		// The old texture is dropped first, so the previous card does not stay on screen while the
		// new one loads.
		memoryImg.mainTexture = null;
		// Raid effect objects left under the image are destroyed before the new card is shown.
		var effets = memoryImg.GetComponentsInChildren<RaidMemoryEffect>();
		if(effets!=null)
		{
			foreach(var effect in effets)
			{
				Destroy(effect.gameObject);
			}
		}
		memoryImg.mainTexture = null;
		ASSET data = default(ASSET);
        // The large bundle variant is used for this window.
        data = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_L, targetMemoryData,-1);
		// The effects below are set up only after the texture has finished loading.
		yield return StartCoroutine(Utility.texture2DSetUITexture(memoryImg, data));
		// The addition effect is filled for the new target and then sized to the loaded texture.
		additionEffect.setData(targetMemoryData,AdditionEffect.MemorySizeType.L,true);
		additionEffect.changeTexSize(memoryImg);
        if (addtionEffectRarity6 != null)
        {
            Destroy(addtionEffectRarity6);
        }
		// The extra effect appears only at maximum rarity with enough additions. It is rotated -90
		// degrees for cards that are not horizontal.
		if (targetMemoryData.rarity >= SurfDef.RARITY_MAX && targetMemoryData.addition >= MemoryDef.RARITY6_NEED_ADDITION)
		{ // 6凸実装
			// The prefab is loaded by its Resources path and placed under memoryParent at the
			// local origin.
			addtionEffectRarity6 = Instantiate(Resources.Load("Prefab/Common/Dynamic/AdditionEffectRarity6L")) as GameObject;
			addtionEffectRarity6.gameObject.transform.parent = memoryParent.transform;
			addtionEffectRarity6.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			// Fixed scale for the extra effect, independent of the direction scale applied below.
			addtionEffectRarity6.gameObject.transform.localScale = new Vector3(0.97f, 1.5f, 1f);
			if (targetMemoryData.direction == MemoryDef.MemoryDirection.HORIZONTAL)
			{
				addtionEffectRarity6.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
			}
			else
			{
				addtionEffectRarity6.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, -90.0f));
			}
		}
        // The card frame is scaled by its direction.
        memoryParent.transform.localScale = MemoryDef.MEMORY_DIRECTION_SIZE[(int)targetMemoryData.direction];
		yield return 0;
	}


	public int GetTargetMemoryUserId(){
		return targetUserMemoryID;
	}

    /// <summary>
    /// アイテム合成の確認ウインドウ
    /// </summary>
    public void ItemMixConfirm()
    {
        // Ignored while a result window is playing.
        if(sceneType == MemoryMixDef.MemoryMixSceneType.MIX_EFFECT)
        {
            return;
        }

        // The chart is paused while the dialog is open; both buttons restart it.
        chart.progressStop();
        // The name and count come from the icon currently selected in the item window.
        string name = AppMgr.getItemMasterData(itemMixWindow.selected.getId()).itemName;
        int num = itemMixWindow.selected.getSelectNum();
        // The message shows the item name and count taken from the currently selected icon.
        MessageBox confirmWindowitem = MessageBox.Create(objNGUIRoot.transform,MessageBoxDef.MessageBoxType.CANCEL_OK, string.Format("{0}を{1}個消費して合成を行います。\nよろしいですか？",name, num), "確認", true);
        confirmWindowitem.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK,() =>
        {
            // Set before Mix, so the next SetMemoryData call leaves the item window's experience
            // label as it is.
            isMixItemExecution = true;
            chart.progressStart();
            // With materialType ITEM, Mix shows no warning and sends the request straight away.
            Mix();
            confirmWindowitem.hideAnimation();
        });
        confirmWindowitem.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.CANCEL,
                                         () =>
                                         {
                                             chart.progressStart();
                                             confirmWindowitem.hideAnimation();
                                         });
    }

	///合成を実施
	void Mix() {
		// Opens the loading circle; a cancel in the warning dialog closes it again.
		openCircleLoading(0.502f);
		// Every mix button is disabled until the reply arrives or the warning dialog is cancelled.
		mixMixBtn.setBtnColorInChild(Color.gray);
		mixMixBtn.enabled = false;
		mixCancelBtn.setBtnColorInChild(Color.gray);
		mixCancelBtn.enabled = false;
        itemMixWindow.mixButton.setBtnColorInChild(Color.gray);
        itemMixWindow.mixButton.enabled = false;
		// Both charts are paused while the request runs.
		previewChart.progressStop();
		chart.progressStop();

		WWWForm mixForm = new WWWForm();
		// get_exp is the field as SetMemoryData last computed it, including any campaign rate.
		mixForm.AddField("get_exp", getExp);
		mixForm.AddField("up_memory_id", targetUserMemoryID);
        // Counts slots from 1 to build the memory_id key names.
        int loopCount = 0;

        bool equip_flg = false;
        bool rarity_flg = false;

        bool isDressMemory = false;
        string conform_message = string.Empty;

		switch (materialType) {
			case MemoryMixDef.MemoryMixMaterialType.MEMORY:
				// All five slots are visited, so five memory_id fields are always posted in memory
				// mode.
				foreach (MemoryIcon m in memoryIcons) {
                    loopCount++;
					int id = 0;
					if(m.GetMemoryData() != null){
						id = m.GetMemoryData().userMemoryID;

                        if (m.GetMemoryData().isEquipment)
                        {
                            equip_flg = true;
                        }
                        // Rarity above 2 is what the message calls ★3 or higher.
                        if (m.GetMemoryData().rarity > 2)
                        {
                            rarity_flg = true;
                        }

                        // Any nonzero dress ID marks the material as a dress memory, which adds a
                        // separate warning.
                        if (m.getMemoryData().dressId1 != 0 ||
                            m.getMemoryData().dressId2 != 0 || 
                            m.getMemoryData().dressId3 != 0 ||
						    m.getMemoryData().dressId4 != 0 ||
						    m.getMemoryData().dressId5 != 0 ||
						    m.getMemoryData().dressId6 != 0)
                        {
                            isDressMemory = true;
                        }
					}
					// Slots are posted as memory_id1 to memory_id5, one-based. An empty slot posts
					// 0.
					string keyName = "memory_id" + loopCount;
					mixForm.AddField(keyName, id);
				}

                //警告メッセージ
                if (equip_flg || rarity_flg || isDressMemory)
                {
                    // At most one of the equipped and rarity warnings is added, combined into one
                    // line when both apply.
                    if (equip_flg && rarity_flg)
                    {
                        conform_message += "[EE3B44]装備中[-][565656FF]および[-][EE3B44]★3以上[-][565656FF]のメモリーが\n合成素材に含まれています。\n[-]";
                    }
                    else if (equip_flg)
                    {
                        conform_message += "[EE3B44]装備中[-][565656FF]のメモリーが合成素材に含まれています。\n[-]";
                    }
                    else if(rarity_flg)
                    {
                        conform_message += "[EE3B44]★3以上[-][565656FF]のメモリーが合成素材に含まれています。\n[-]";
                    }

					// The dress warning is appended after the others.
					if (isDressMemory) {
                        conform_message += "\n[EE3B44]きせかえメモリー[-][565656FF]が合成素材に含まれています。\nメモリーに対応する衣装へきせかえを\n行うことができなくなります。\n[-]";
			        }

                	conform_message += "\n[565656FF]本当に合成してよろしいですか？[-]";
                	// The message text carries its own color codes, and the label color is set to
                	// white.
                	MessageBox confirmWindow = MessageBox.Create(objNGUIRoot.transform, MessageBoxDef.MessageBoxType.CANCEL_OK, conform_message, "確認", true);
                	confirmWindow.textLabel.color = Color.white;
                    confirmWindow.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, () =>
                    {
                        // OK posts the same form built above and closes the dialog.
                        webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "memory/mix", webBackMixSubmit, mixForm);
                        confirmWindow.hideAnimation();
                    });
                    confirmWindow.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.CANCEL, () =>
                    {
                        // Cancel restores the buttons that Mix() grayed out and closes the loading
                        // circle opened at its start.
                        confirmWindow.hideAnimation();
                        conform_message = string.Empty;
                        equip_flg = false;
                        rarity_flg = false;
                        mixMixBtn.setBtnColorInChild(Color.white);
                        mixMixBtn.enabled = true;
                        mixCancelBtn.setBtnColorInChild(Color.white);
                        mixCancelBtn.enabled = true;
                        itemMixWindow.mixButton.setBtnColorInChild(Color.white);
                        itemMixWindow.mixButton.enabled = true; 
                        hideCircleLoading();
                    });


                    // Returns so the send at the end is skipped; with a warning, the request goes
                    // out only through the OK handler.
                    return;
                }

				// With no warning, the switch ends and the request is sent at once.
				break;
            // Item mode clears the memory slots so no memory is consumed along with the items.
            case MemoryMixDef.MemoryMixMaterialType.ITEM:
                // アイテム合成時はメモリ素材を空にしておく
                for(int i = 0 ; i < 5; i++)
                {
                    // The memory slots are emptied first, so no memory is used along with the
                    // items.
                    memoryIcons[i].clearMemoryTexture();
                }
                if(sourceUserMemoryIDList != null)
                {
                    sourceUserMemoryIDList.Clear();
                }
                // In item mode all five memory slots are still posted, each as 0.
                foreach (var m in memoryIcons)
                {
                    loopCount++;
                    string keyName = "memory_id" + loopCount;
                    mixForm.AddField(keyName, 0);
                }
                // Only icons whose getEnable is true are posted and subtracted.
                foreach (var item in memoryMixItemIconList.Values)
                {
                    if (item.getEnable())
                    {
                        // Each selected item is posted as item_id_<itemID> with its count. The
                        // local stock is reduced right away, before the server reply.
                        string keyName = "item_id_" + item.getId();
                        mixForm.AddField(keyName, item.getSelectNum());
                        AppMgr.userData.itemValueList[item.getId()] -= item.getSelectNum();
                    }
                }
                
                break;
		}
		// Both material types end here, except a memory mix that showed a warning.
		webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "memory/mix", webBackMixSubmit, mixForm);
	}

	///限界突破を実施する
	void LimitBreak() {
		// Opens the loading circle and disables both limit break buttons until the reply arrives.
		openCircleLoading(0.502f);
		limitBreakMixBtn.setBtnColorInChild(Color.gray);
		limitBreakMixBtn.enabled = false;
		limitBreakCancelBtn.setBtnColorInChild(Color.gray);
		limitBreakCancelBtn.enabled = false;
		// The chart is hidden during the request; OnTapLimitBreak shows it again.
		chart.gameObject.SetActive(false);

		WWWForm limitBreakForm = new WWWForm();
		// Only the target ID is posted; the server decides what the limit break consumes.
		limitBreakForm.AddField("memory_id", targetUserMemoryID);
		webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "memory/evol", webBackLimitBreakSubmit, limitBreakForm);
	}

	///合成内容をキャンセルして初期化する
	public void Cancel() {
		// Clears the chosen material IDs before the screen resets.
		if(sourceUserMemoryIDList != null)
		{
			sourceUserMemoryIDList.Clear();
		}
		mixMixBtn.setBtnColorInChild(Color.gray);
		mixMixBtn.enabled = false;
        itemMixWindow.mixButton.setBtnColorInChild(Color.gray);
        itemMixWindow.mixButton.enabled = false;
        itemMixWindow.noItemLabel.gameObject.SetActive(false);
		// Cancel always leads back to target selection.
		preSceneType = sceneType;
		sceneType = MemoryMixDef.MemoryMixSceneType.TARGET_SELECT;
		chart.progressStop();
		for (int i = 0; i < 5; i++) {
			memoryIcons[i].clearMemoryTexture();
		}
        foreach (ItemMixIcon item in memoryMixItemIconList.Values)
        {
            // Every item icon is deselected.
            item.releaseIcon();
        }
		// The material list's own selection is cleared as well.
		memoryMaterialSelect.OnClearBtn();
		// The main window slides out while the target list slides in.
		mixMainTween.PlayReverse();
		memoryTargetSelect.openWindow();
        memoryTargetSelect.rePosition();
		memoryTargetSelect.tweenPlayForward();
        // Cancel always returns to memory material mode.
        materialType = MemoryMixDef.MemoryMixMaterialType.MEMORY;
        // A null texture fails the name check in SetMemoryData, so the next target's image is
        // always reloaded, even for the same memory.
        memoryImg.mainTexture = null;
        // The item window is put back into its item selection mode.
        itemMixWindow.SetMode(ItemMixWindow.MODE.IETM_SELECT);
	}

    //アイテムアイコン生成
    public IEnumerator CreateItemIcon(int itemId, int itemNum)
    {
        // Each requirement gets its own icon created from the prefab.
        var itemIcon = ((LimitBreakItemIcon)Instantiate(limitBreakItemIconPrefab, Vector3.zero, Quaternion.identity));
        itemIcon.transform.parent = itemIconGrid.transform;
        itemIcon.transform.localScale = Vector3.one;
        int ownNum;
        // TryGetValue leaves ownNum at 0 when the item is not owned.
        AppMgr.userData.itemValueList.TryGetValue(itemId, out ownNum);
        // The icon gets the item ID, the required count and the owned count.
        itemIcon.SetData(itemId, itemNum, ownNum);
        // Added before the first yield, so StartCoroutine leaves the icon in the list by the time
        // it returns.
        itemIconList.Add(itemIcon);
        yield return 0;
    }

    //アイテムアイコン作成
    public IEnumerator CreateItemIcons()
    {
        // The grid's current children are removed before the new requirement icons are made.
        var childList = itemIconGrid.GetChildList();
        // Iterates backwards, so each Remove does not shift entries still to be visited.
        for(int i = childList.Count - 1 ; i >= 0 ; --i)
        {
            Transform trans = childList[i];
            // Destroy takes effect only at the end of the frame. Detaching first keeps the grid
            // from still listing the old icons.
            trans.transform.parent = null;          	//nullを入れないとGetChildListの取得値がおかしくなる
            childList.Remove(trans);
            Destroy(trans.gameObject);
        }

        // The list is emptied so that only the icons created below are checked.
        itemIconList.Clear();
		MasterDataEvol evolMaster = AppMgr.getEvolMasterData(targetMemoryData.evolCount + 1);
        // The first three entries are the item IDs for the first, second and third requirement.
        var evolItemData = AppMgr.getEvolItemData();
		if (evolMaster != null) {
			// needItem arrays are indexed by rarity - 1, so rarity 1 reads index 0. An icon is
			// made only when the count is nonzero and the item exists in evolItemData.
			if (evolMaster.needItemFirst[targetMemoryData.rarity - 1] != 0 && evolItemData.Count > 0) {
				StartCoroutine(CreateItemIcon(evolItemData[0], evolMaster.needItemFirst[targetMemoryData.rarity - 1]));
			}
			if (evolMaster.needItemSecond[targetMemoryData.rarity - 1] != 0 && evolItemData.Count > 1) {
				StartCoroutine(CreateItemIcon(evolItemData[1], evolMaster.needItemSecond[targetMemoryData.rarity - 1]));
			}
			if (evolMaster.needItemThird[targetMemoryData.rarity - 1] != 0 && evolItemData.Count > 2) {
				StartCoroutine(CreateItemIcon(evolItemData[2], evolMaster.needItemThird[targetMemoryData.rarity - 1]));
			}
		}
        // Runs after the CreateItemIcon coroutines have already added their icons.
        itemIconGrid.Reposition();

		yield return 0;
	}

	///合成Web通信処理終了時のコールバック処理
	public void webBackMixSubmit(string text) {
		//通信に成功した時の処理はここ
		Dictionary<string, object> dic = Json.Deserialize(text) as Dictionary<string, object>;
		// Both charts are hidden while the result window plays.
		chart.gameObject.SetActive(false);
		previewChart.gameObject.SetActive(false);
		// The material list drops the consumed memories from its icons.
		memoryMaterialSelect.RemoveMaterialMemory();

		preSceneType = sceneType;
		// MIX_EFFECT blocks the back key, the mix, limit break and cancel buttons, and the header
		// updates in tapBtn.
		sceneType = MemoryMixDef.MemoryMixSceneType.MIX_EFFECT;
		SceneMgr sceneBase = AppMgr.getSceneBaseManager();
		// The header and footer stay hidden while the result effect plays.
		sceneBase.ixheaderEdit(true);
		sceneBase.ixfooterEdit(true);
		//合成演出生成
		GameObject temp = (GameObject)Instantiate(Resources.Load("Prefab/MemoryMix/Dynamic/MemoryMixProduction"),
		                                          Vector3.zero, Quaternion.identity);
		

		// The result window is placed under effectsObj with unit scale at the local origin.
		memoryMixProduction = temp.GetComponent<MemoryMixProduction>();
		
		memoryMixProduction.transform.parent = effectsObj.transform;
		memoryMixProduction.transform.localScale = Vector3.one;
		memoryMixProduction.transform.localPosition = Vector3.zero;
		// The result window is given the main chart.
		memoryMixProduction.m_Chart = chart;
		//演出のタップ受付
		UIButton proBtn = memoryMixProduction.transform.FindChild("Window/BG").GetComponent<UIButton>();
		// Taps on the result window's background go to OnTapMix.
		EventDelegate.Add(proBtn.onClick, OnTapMix);
		
		// This copy is taken before the server reply is written into AppMgr.memoryDataList. The
		// production can then show both the before and the after status.
		MemoryData memoryData = new MemoryData(AppMgr.memoryDataList[targetUserMemoryID]);
		
		//SerializeData処理
		header.gameObject.SetActive(false);
		footer.gameObject.SetActive(false);
		// Reply fields are converted with Convert.ToInt32, since MiniJSON returns numbers as long
		// or double.
		if (dic.ContainsKey("user_memory_id")) {
			int key = System.Convert.ToInt32(dic["user_memory_id"]);
			if (AppMgr.memoryDataList.ContainsKey(key)) {
				AppMgr.memoryDataList[key].memoryStatus.lv = System.Convert.ToInt32(dic["lv"]);
				AppMgr.memoryDataList[key].memoryStatus.lvMax = System.Convert.ToInt32(dic["max_lv"]);
				AppMgr.memoryDataList[key].exp = System.Convert.ToInt32(dic["exp"]);
				AppMgr.memoryDataList[key].nextExp = System.Convert.ToInt32(dic["next_exp"]);
				AppMgr.memoryDataList[key].memoryStatus.power = System.Convert.ToInt32(dic["memory_pow"]);
				AppMgr.memoryDataList[key].memoryStatus.speed = System.Convert.ToInt32(dic["memory_spd"]);
				AppMgr.memoryDataList[key].memoryStatus.technique = System.Convert.ToInt32(dic["memory_tec"]);
				AppMgr.memoryDataList[key].memoryStatus.brain = System.Convert.ToInt32(dic["memory_brn"]);
				AppMgr.memoryDataList[key].memoryStatus.staminaMax = System.Convert.ToInt32(dic["memory_stm"]);
				AppMgr.memoryDataList[key].memoryStatus.jump = System.Convert.ToInt32(dic["memory_jmp"]);
			} else {
				// A reply for a memory not held locally is only logged.
				string errorText = "メモリー合成結果の更新に失敗。UserMemoryID：" + key + "を所持していません";
				AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, errorText);
			}
		} else {
			// A reply without user_memory_id is only logged, and the stored memory keeps its old
			// values.
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "メモリー合成結果の取得に失敗");
		}

		// The production requires a list, even an empty one.
		if (sourceMemoryDataList == null) {
			sourceMemoryDataList = new List<MemoryData>();
		}
        // True for a memory mix and false for an item mix.
        bool isItemResultPopup = true;
        // アイテム合成時は使用アイテムの情報を表示する。
        if (materialType == MemoryMixDef.MemoryMixMaterialType.ITEM)
        {
            isItemResultPopup = false;
            // For an item mix, the list is refilled with one placeholder per selected item,
            // holding the item ID in masterMemoryID.
            sourceMemoryDataList.Clear();
            foreach (var item in memoryMixItemIconList.Values)
            {
                if (item.getEnable())
                {
                    MemoryData memoryData1 = new MemoryData();
                    memoryData1.masterMemoryID = item.getId();
                    sourceMemoryDataList.Add(memoryData1);
                }
            }
        }
        // Receives the status before the reply, the updated memory, the experience sent and the
        // materials used.
        memoryMixProduction.SetInfo(memoryData.memoryStatus,
                                    AppMgr.memoryDataList[targetUserMemoryID],
		                            getExp,
		                            sourceMemoryDataList,
		                            sourceUserMemoryIDList,
                                    isItemResultPopup,
                                new EventDelegate.Callback(()=>
        {
			// Clears the five slot images when the result window calls back.
			for(int i = 0; i < 5; i++)
			{
				memoryIcons[i].clearMemoryTexture();
			}
		}));
		// The target's icon is refreshed in both lists with the new values.
		memoryMaterialSelect.RenewIcon(targetUserMemoryID);
		memoryTargetSelect.RenewIcon(targetUserMemoryID);
		if (sourceUserMemoryIDList != null) {
			// Runs only for memory materials; after an item mix this list was already cleared in
			// Mix.
			foreach (int userID in sourceUserMemoryIDList) {
				memoryMaterialSelect.DisableIcon(userID);
				memoryTargetSelect.DisableIcon(userID);
				// Consumed materials are dropped from the local list. A character dressed with one
				// of them has its DressMemory cleared as well.
				AppMgr.memoryDataList.Remove(userID);
                
                //Appdata.Charadatas3Dで着せ替えしているメモリーが合成素材に含まれていたら、同じくサーバー側で削除されているので、ローカル側もnullにしておきます。
                foreach (CharaData charaData in AppMgr.charaDataList.Values)
                {
                    // Looks at every character for a dress memory with the consumed ID.
                    if (charaData.DressMemory != null && charaData.DressMemory.userMemoryID == userID)
                    {
                        AppMgr.charaDataList[charaData.userCharaId].DressMemory = null;
                    }
                }
                
			}
		}
        // アイテム合成情報取得
        updateMixItemCount();
		// Counts are refreshed after the consumed memories were removed.
		memoryMaterialSelect.setMemoryCount(AppMgr.memoryDataList.Count, AppMgr.userData.memoryBoxValue);
		memoryTargetSelect.setMemoryCount(AppMgr.memoryDataList.Count, AppMgr.userData.memoryBoxValue);
		// Recalculates the player's status from the updated memory data.
		AppMgr.statusCalc();
		// The item window is put back into its item selection mode.
		itemMixWindow.SetMode(ItemMixWindow.MODE.IETM_SELECT);

        if (statusChangeButton != null)
        {
            statusChangeButton.TapChangeButton(true);
        }

	}

	///限界突破Web通信処理終了時のコールバック処理
	public void webBackLimitBreakSubmit(string text) {
		//通信に成功した時の処理はここ
		Dictionary<string, object> dic = Json.Deserialize(text) as Dictionary<string, object>;
		// Both charts are hidden and the slot images cleared while the result window plays.
		chart.gameObject.SetActive(false);
		previewChart.gameObject.SetActive(false);
		memoryMaterialSelect.RemoveMaterialMemory();
		for (int i = 0; i < 5; i++) {
			memoryIcons[i].clearMemoryTexture();
		}
		// Stays 0 if the target is not found in the list.
		int preMaxLv = 0;
		// preMaxLv keeps the cap from before the server value is applied, so the window can show
		// the old cap and the new one.
		foreach (int key in AppMgr.memoryDataList.Keys) {
			if (key == targetUserMemoryID) {
                preMaxLv = AppMgr.memoryDataList[key].memoryStatus.lvMax;
				// The new cap and the next level's cost come from the server reply.
				AppMgr.memoryDataList[key].memoryStatus.lvMax = System.Convert.ToInt32(dic["max_lv"]);
                AppMgr.memoryDataList[key].nextExp = System.Convert.ToInt32(dic["next_exp"]);
				// Moving to the next stage makes later getEvolMasterData calls look one stage
				// further.
				AppMgr.memoryDataList[key].evolCount++;
				break;
			}
		}
        // Holds the IDs of the items used, in icon order, for the result window.
        List<int> consumeItemList = new List<int>();
        foreach (var icon in itemIconList)
        {
            // After the limit break, every required item count is subtracted from local stock.
            AppMgr.userData.itemValueList[icon.GetId()] -= icon.GetRequireNum();
            consumeItemList.Add(icon.GetId());
        }
		preSceneType = sceneType;
		sceneType = MemoryMixDef.MemoryMixSceneType.MIX_EFFECT;
        // The result window is placed under effectsObj with unit scale at the local origin.
        memoryLimitBreakWindow = (MemoryLimitBreakWindow)Instantiate(limitBreakWindowPrefab, Vector3.zero, Quaternion.identity);
        memoryLimitBreakWindow.transform.parent = effectsObj.transform;
        memoryLimitBreakWindow.transform.localScale = Vector3.one;
        memoryLimitBreakWindow.transform.localPosition = Vector3.zero;
        UIButton proBtn = memoryLimitBreakWindow.transform.FindChild("Window/BG").GetComponent<UIButton>();
        // Taps on the window's background go to OnTapLimitBreak.
        EventDelegate.Add(proBtn.onClick, OnTapLimitBreak);
        // Receives the updated memory, the items used and the cap from before the limit break.
        memoryLimitBreakWindow.SetInfo(AppMgr.memoryDataList[targetUserMemoryID], consumeItemList,preMaxLv);

        // The header and footer stay hidden while the result window plays.
        SceneMgr sceneBase = AppMgr.getSceneBaseManager();
        sceneBase.ixheaderEdit(true);
        sceneBase.ixfooterEdit(true);
        
        header.gameObject.SetActive(false);
        footer.gameObject.SetActive(false);
		memoryMaterialSelect.RenewIcon(targetUserMemoryID);
		memoryTargetSelect.RenewIcon(targetUserMemoryID);
		// Recalculates the player's status after the cap change.
		AppMgr.statusCalc();
        if (statusChangeButton != null)
        {
            statusChangeButton.TapChangeButton(true);
        }
	}

	///フェードアウトして次のシーンに遷移する。
	///シーン開始時にやりたいことは、シーン単位で違ってくるのでstartメソッドを使わない
	///シーン開始メソッドとは対になる(ここにあるメソッドで、break_freeを呼び出す。！！)
	public override IEnumerator EndScene() {
		// The chart is stopped and the loading circle opened before the base class ends the scene.
		chart.progressStop();
		openCircleLoading(0.502f);
		//終了時にしかできない処理もこっち
		yield return StartCoroutine(base.EndScene());
		yield return 0;
	}

	///ボタンが押された時のコールバック
	///ボタン共通のコールバックはここに書いて、個別のボタンはパラメータで判別をして、
	///各メソッドにコールバックを流し込む。新規ボタンの追加は下のメソッド内に直書きする。
	///ボタン毎にメソッドを作る必要は無いよ
	public void tapBtn() {
		// Handlers are chosen by the pressed button's GameObject name, so renaming an object in
		// the prefab sends it to the default case.
		switch (UIButton.current.name) {
		//Menu
			case "MixOn":
				// Mix tab: memory materials, the mix window shown, the other two windows hidden.
				preSceneType = sceneType;
				sceneType = MemoryMixDef.MemoryMixSceneType.MIX;
                materialType = MemoryMixDef.MemoryMixMaterialType.MEMORY;
				mixWindow.SetActive(true);
                itemMixWindow.gameObject.SetActive(false);
				limitBreakWindow.SetActive(false);

				mixOnTab.GetComponent<BoxCollider>().enabled = false;
				mixItemOnTab.GetComponent<BoxCollider>().enabled = true;
				limitBreakOnTab.GetComponent<BoxCollider>().enabled = true;

				mixOffTab.enabled = false;
				mixItemOffTab.enabled = true;
				limitBreakOffTab.enabled = true;

				// Redraws the preview for the memory mode, with materialType already set.
				SetMemoryData(SetMemoryDataMode.MixNoSel);
				break;
            // Item mix tab: the item window is shown with its selected count set to 0 and its
            // button disabled until an item is tapped.
            case "ItemMixOn":
                preSceneType = sceneType;
                sceneType = MemoryMixDef.MemoryMixSceneType.ITEM_MIX;
                materialType = MemoryMixDef.MemoryMixMaterialType.ITEM;
                mixWindow.SetActive(false);
                itemMixWindow.gameObject.SetActive(true);
                itemMixWindow.ChangeUseNum(0);
                itemMixWindow.mixButton.setBtnColorInChild(Color.gray);
                itemMixWindow.mixButton.enabled = false; 
                limitBreakWindow.SetActive(false);

                mixOnTab.GetComponent<BoxCollider>().enabled = true;
                mixItemOnTab.GetComponent<BoxCollider>().enabled = false;
                limitBreakOnTab.GetComponent<BoxCollider>().enabled = true;

                mixOffTab.enabled = true;
                mixItemOffTab.enabled = false;
                limitBreakOffTab.enabled = true;

                // Redraws with item materials; with nothing selected the preview gains no
                // experience.
                SetMemoryData(SetMemoryDataMode.MixNoSel);
                break;
			// Limit break tab: only the limit break window is shown.
			case "LimitBreakOn":
				preSceneType = sceneType;
				sceneType = MemoryMixDef.MemoryMixSceneType.LIMIT_BREAK;
                // Limit break uses no material, so experience computed in this mode is 0.
                materialType = MemoryMixDef.MemoryMixMaterialType.NONE;
				mixWindow.SetActive(false);
                itemMixWindow.gameObject.SetActive(false);
				limitBreakWindow.SetActive(true);

				mixOnTab.GetComponent<BoxCollider>().enabled = true;
                mixItemOnTab.GetComponent<BoxCollider>().enabled = true;
				limitBreakOnTab.GetComponent<BoxCollider>().enabled = false;

				mixOffTab.enabled = true;
                mixItemOffTab.enabled = true;
				limitBreakOffTab.enabled = false;

				// Rebuilds the requirement icons that CheckLimitBreak reads next.
				SetMemoryData(SetMemoryDataMode.LimitBreak);
                // Check order: evolution target exists, then cap reached, then items owned. The
                // first failure sets the warning.
                CheckLimitBreak();
				break;
		//Mix
			case "MaterialIcon0":
			case "MaterialIcon1":
			case "MaterialIcon2":
			case "MaterialIcon3":
			case "MaterialIcon4":
				//素材を追加する
				preSceneType = sceneType;
				sceneType = MemoryMixDef.MemoryMixSceneType.MATERIAL_SELECT;
                
				// The main window slides out while the material list opens, and the chart is
				// paused.
				mixMainTween.PlayReverse();
                memoryMaterialSelect.openWindow();
				chart.progressStop();

				break;
			case "MixBtn":
				// Presses during the result effect are ignored.
				if (sceneType != MemoryMixDef.MemoryMixSceneType.MIX_EFFECT) {
					Mix();
					isMixExecution = true;
				}
				break;

		//Limit Break
			case "LimitBreakBtn":
				// Presses during the result window are ignored.
				if (sceneType != MemoryMixDef.MemoryMixSceneType.MIX_EFFECT) {
					LimitBreak();
				}
				break;
		//Cancel
			case "CancelBtn":
				// Both windows' cancel buttons share this name and do the same thing.
				if (sceneType != MemoryMixDef.MemoryMixSceneType.MIX_EFFECT) {
					Cancel();
				}
				break;
			default:
				// Unknown names are logged and return before the header update.
				AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "unknown UIButton.current.name=" + UIButton.current.name);
				return;
		}
		// During the result effect the header text is left as it is.
		if (sceneType != MemoryMixDef.MemoryMixSceneType.MIX_EFFECT) {
			header.startBackKey(MemoryMixDef.MEMORYMIX_TITLE_TXT[(int)sceneType]);
			header.setExplanatory(MemoryMixDef.MEMORYMIX_EXPLANATORY_TXT[(int)sceneType]);
		}
	}

    /// <summary>
    /// Single choice: the tapped item is selected if owned, and every other icon is released.
    /// </summary>
    public void tapItemIcon(ItemMixIcon tapIcon)
    {
        // Becomes true only when the tapped item is owned.
        bool exsist = false;
        foreach (var item in memoryMixItemIconList.Values)
        {
            if (item.getId() == tapIcon.getId())
            {
                // When none of the tapped item is owned, the no-item label is shown and the icon
                // is not selected.
                if (!(AppMgr.userData.itemValueList.ContainsKey(item.getId())) || AppMgr.userData.itemValueList[item.getId()] <= 0)
                {
                    // An item that is not owned is not selected; its selection objects are
                    // switched on and the no-item label shown.
                    itemMixWindow.noItemLabel.gameObject.SetActive(true);
                    foreach (Transform var in item.selectObjs)
                    {
                        var.gameObject.SetActive(true);
                    }
                }
                else
                {
                    exsist = true;
                    item.tapIcon();
                    itemMixWindow.noItemLabel.gameObject.SetActive(false);
                }
            }
            else
            {
                // Every icon other than the tapped one is released.
                item.releaseIcon();
            }
        }

        //アイテム合成ボタンの有効・無効
        if (exsist &&
            targetMemoryData.memoryStatus.lv < targetMemoryData.memoryStatus.lvMax)
        {
            // Enabled only when an owned item was picked and the target is still below its cap.
            itemMixWindow.mixButton.setBtnColorInChild(Color.white);
            itemMixWindow.mixButton.enabled = true;
            SetMemoryData(SetMemoryDataMode.MixSelMaterial);
        }
        else
        {
            itemMixWindow.mixButton.setBtnColorInChild(Color.gray);
            itemMixWindow.mixButton.enabled = false;
            SetMemoryData(SetMemoryDataMode.MixNoSel);
        }
    }

    public void tapMenuBtn() 
    {
        // Pauses both charts while a header dialog is open.
        chart.progressStop();
        previewChart.progressStop();
    }

    public void tapMenuCloseBtn() 
    {
        // Resumes both charts when a header dialog closes.
        chart.progressStart();
        previewChart.progressStart();
    }

    public void OnTapMix()
    {   
        // Redraws on every tap, so the main window behind the result shows the updated target.
        SetMemoryData(SetMemoryDataMode.MixNoSel);
        previewChart.progressStart();
        chart.progressStart();
        // The scene returns to MIX only after OnTap returns true. The MIX check keeps this from
        // running twice.
        if (memoryMixProduction.OnTap() && sceneType != MemoryMixDef.MemoryMixSceneType.MIX)
        {
            SceneMgr sceneBase = AppMgr.getSceneBaseManager();
            // Shows the header and footer again once the result window is done.
            sceneBase.ixheaderEdit(false);
            sceneBase.ixfooterEdit(false);
            preSceneType = sceneType;
            sceneType = MemoryMixDef.MemoryMixSceneType.MIX;
            header.gameObject.SetActive(true);
            footer.gameObject.SetActive(true);
            chart.gameObject.SetActive(true);
            chart.progressStart();

            // Only cancel is enabled again here; the mix button stays gray until a new selection
            // enables it.
            mixCancelBtn.setBtnColorInChild(Color.white);
            mixCancelBtn.enabled = true;
        }

    }

    public void OnTapLimitBreak()
    {
        // The same rule as OnTapMix, returning to LIMIT_BREAK.
        if(memoryLimitBreakWindow.OnTap() && sceneType != MemoryMixDef.MemoryMixSceneType.LIMIT_BREAK)
        {
            // Shows the header and footer again once the result window is done.
            SceneMgr sceneBase = AppMgr.getSceneBaseManager();
            sceneBase.ixheaderEdit(false);
            sceneBase.ixfooterEdit(false);
            preSceneType = sceneType;
            sceneType = MemoryMixDef.MemoryMixSceneType.LIMIT_BREAK;
            header.gameObject.SetActive(true);
            footer.gameObject.SetActive(true);
            chart.gameObject.SetActive(true);
            chart.progressStart();

            // Redraws and checks again, since the cap and stage have changed.
            SetMemoryData(SetMemoryDataMode.LimitBreak);
            CheckLimitBreak();


            // The cancel button disabled by LimitBreak is enabled again.
            limitBreakCancelBtn.setBtnColorInChild(Color.white);
            limitBreakCancelBtn.enabled = true;
        }
    }

    ///アニメーション終了時に呼ばれる。
	public void OnMaterialSelectTweenFinished() 
    {
		// Ignored when the tween ends in any scene other than MIX.
		if (sceneType == MemoryMixDef.MemoryMixSceneType.MIX) 
        {
			// Charts resume only when the tween ends back in MIX.
			chart.progressStart();
			if(previewChart.isActiveAndEnabled) 
            {
				previewChart.progressStart();
			}
		}
	}

    private void updateMemoryList()
    {
        // Rebuilds the target list, then repositions it and updates its count.
        StartCoroutine(memoryTargetSelect.createIcon());
        memoryTargetSelect.rePosition();
        memoryTargetSelect.setMemoryCount(AppMgr.memoryDataList.Count, AppMgr.userData.memoryBoxValue);
        // The material list is rebuilt, sorted with its current sort type and given the new count.
        memoryMaterialSelect.createMemoryIcons();
        memoryMaterialSelect.Sort(memoryMaterialSelect.sortType);
        memoryMaterialSelect.setMemoryCount(AppMgr.memoryDataList.Count, AppMgr.userData.memoryBoxValue);
        // Redraws with the last mode, which does nothing while no target is chosen.
        SetMemoryData(lastMode);
        // Adds icons for any new MEMORY_MIX items and refreshes all owned counts.
        CreateMixItemIcons();
        // The auto-mix list is cleared after the lists have been rebuilt from it.
        PresentBox.autoMixMemoryIdList.Clear();
    }


    private void updateMixItemCount()
    {
        foreach (var item in memoryMixItemIconList.Values)
        {
            // Every icon is released; an item missing from itemValueList keeps its old owned
            // count.
            item.releaseIcon();
            if (AppMgr.userData.itemValueList.ContainsKey(item.getId()))
            {
                item.updateOwnNum(AppMgr.userData.itemValueList[item.getId()]);
            }
        }
    }


    private void pushPresentBoxBtn()
    {
        // The header shows the present box title while it is open.
        header.startBackKey("プレゼント");
        header.presentBox.openWindow();
        // The previous scene is saved so backKey and the close callback can return to it.
        preSceneType = sceneType;
        sceneType = MemoryMixDef.MemoryMixSceneType.PRESENT_BOX;
        // The 3D camera is hidden while the present box is open.
        camera3D.gameObject.SetActive(false);
    }

    private void presentNoPopupCloseEvent()
    {
        // Updates the balloon and closes the present window before the scene is restored.
        header.presentBox.updateBalloon();
        header.presentBox.closePresnetWindow();
        // Returns to the scene that was active before the present box opened.
        sceneType = preSceneType;
        header.startBackKey(MemoryMixDef.MEMORYMIX_TITLE_TXT[(int)sceneType]);
        header.setExplanatory(MemoryMixDef.MEMORYMIX_EXPLANATORY_TXT[(int)sceneType]);
        // Rebuilds the lists and counts, since gifts may have added memories or items.
        updateMemoryList();
        updateMixItemCount();
    }
}

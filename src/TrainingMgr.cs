/*
 * Runs the training menu scene. It builds normal-area and event-training entries from AppMgr data,
 * then moves the player through the area, menu, character and battle-preparation screens, with
 * sceneType recording which screen is current. Start wires up the UI and launches createTraining,
 * which waits for AppMgr.trainingDataList, creates the area windows and then opens the normal or
 * event tab. The tap handlers change sceneType and the header text, and tapBackBtn walks the same
 * states backward, restoring preSceneType after popups. nowAreaID, nowTrainingID and
 * AppMgr.nowSelectedEventId link a tapped menu to the later progress update and to battle setup.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MiniJSON;

//練習メニュースクリーン
public class TrainingMgr : SceneMgr
{
    public Camera camera3D;//流石にここに置くか……
    // 画面情報モード
    public TrainingDef.TrainingSceneType sceneType;
    /// <summary>
    /// Screen to return to when a reward detail, reward list or the present box closes.
    /// tapRewardIcon and pushPresentBoxBtn save it, and tapBackBtn or presentNoPopupCloseEvent
    /// restore it.
    /// </summary>
    public TrainingDef.TrainingSceneType preSceneType;
    public TrainingDef.TrainingMenuType trainingMenu;

    //準備ものたち
    public UIGrid areaGridNormal = null;
    public UIGrid eventAreaGrid = null;
    public UIGrid fieldGrid = null;
    public TrainingFieldList fieldWindow;
    public EventTrainingFieldList eventFieldWindow;
    public EventRewardPopUpWindow eventRewardPopUp;
    public TrainingCharaSelectWindow charaSelectWindow;//キャラ選択用ウィンドウ
    public TrainingAction actionCourtWindow;//メインのウィンドウ
    public UILabel eventOpenLabel;//イベントが解放された時の表記
    public UILabel eventOpenGrayLabel;//イベント期間外
    public List<UILabel> normalOpenLabels;

    private GameObject areaWindowNormal;//通常エリアの紐づけ
    private GameObject areaWindowEvent;//イベントエリアの紐づけ
    private UISprite tabSpriteNormal;//タブ用
    private UISprite tabSpriteEvent;//タブ用
    /// <summary>
    /// Keyed by areaID. Filled once per created area in createTraining, and read back by
    /// updateTrainingInfoProgress and tapTrainingMenu for the current nowAreaID.
    /// </summary>
    public Dictionary<int, TrainingAreaWindow> areaList = new Dictionary<int, TrainingAreaWindow>();//プレファブ紐づけ用リスト
    /// <summary>
    /// Read once createTraining has built the areas, then reset to 0 so a later visit to the scene
    /// does not reopen the same area.
    /// </summary>
    public static int openAreaMenuID = 0;//外部シーン（ストーリーシーン）から来た時用
    public int nowAreaID = 0;//現在のエリアID
    /// <summary>
    /// Set by tapTrainingMenu. It selects which menu updateTrainingInfoProgress writes progress
    /// into, and it is passed to battle setup.
    /// </summary>
    private int nowTrainingID = 0;//現在のトレーニングID
    /// <summary>
    /// Reset to 0 when the normal tab opens. Set to the menu's trainingID by tapEventTrainingMenu,
    /// then handed to battlePrep.setBattleData.
    /// </summary>
    public int nowEventID = 0;
    /// <summary>
    /// Reset to 0 for each normal menu. A battle menu or event menu overwrites it before
    /// tapBattlePrepFriend passes it on.
    /// </summary>
    private int battleBGMID = 0;//対戦するときに参照するBGM

    public Team trainingTeam = new Team();//選択したチームを格納しておく

    private CharacterOrganizeChangeWindow changeWindow;//操作を委譲
    public SortStatusList sortStatusList;//ステータスリスト
    public Dictionary<BattleDef.StandCharaPosType, CharacterIcon> teamCharaIconList = new Dictionary<BattleDef.StandCharaPosType, CharacterIcon>();//紐づけ用

    private SortDef.SortType sortType = SortDef.SortType.LV;//ソート方法を保存しておく
    public int needMoney = 1;
    private PopUpExplanatory popUpExplanatory;

    private bool isEventNow = false;

    //追加分

    //AutoBtn
    public UIButton autoBtn;

    

    
    public Transform feverEffectTween;
    public Transform feverLightTween;
    public UITweener feverBGTween;
    public UIButton feverBtn;
    public GameObject guerrillaObj;
    public UILabel guerrillaTimeLabel;
    
    
    
    

    //特別フィーバー
    public TweenPosition feverTweenPos;
    public UILabel feverTimeLabel = null;
    public MemoryListDetail rewardMemoryDetail = null;
    /// <summary>
    /// Memory reward last shown by tapTrainingReward or tapAreaRewardBtn. tapRewardIcon later opens
    /// its detail window.
    /// </summary>
    private MemoryData rewardMemorydata = null;



    private Dictionary<int, Texture2D> charaTextureList = new Dictionary<int, Texture2D>();

    //Top系(通常イベント)
    private Dictionary<int, EventTrainingTop> EventTrainingTopList = new Dictionary<int, EventTrainingTop>();

    /// <summary>
    /// Keyed by eventID, parallel to EventTrainingTopList. tapBackBtn closes the board of the
    /// selected event when it leaves POINT_REWARD_LIST.
    /// </summary>
    private Dictionary<int, EventTrainingPointRewardBoard> EventTrainingRewardBoardList = new Dictionary<int, EventTrainingPointRewardBoard>();

    // 経験値ブースト表記
    public UILabel expBonusText;
    /// <summary>
    /// When true, the next CHARACTER_SELECT frame in Update reapplies the fever sprites, marquee
    /// and tweens. Update then clears it, so that setup runs once per raise.
    /// </summary>
    public bool feverUpdateFlag = true;

    public static Dictionary<int, ASSET> assetMemoryList = new Dictionary<int, ASSET>();//だだ漏れようにおいておく

    //virtical以間はこちらで使う
    public MarqueeObj marqueeSpecialText;

    // ソートポップアップ
    private PopUpSort popupSort;

    // ランキングウィンドウ
    public TweenPosition rankingTop50WindowTween;
    public TweenPosition rankingRewardListWindowTween;
    public UILabel rankingTop50EmptyLabel;
    public UILabel rankingRewardEmptyLabel;
    public UILabel rankingNameLabel;
    public UILabel rankingLevelLabel;
    public UILabel rankingContentLabel;

    public List<UIButton> eventTrainingRewardBtnList = new List<UIButton>();
    public List<UIButton> areaRewardBtnList = new List<UIButton>();
    public List<UIButton> menuRewardBtnList = new List<UIButton>();

    //集会系
    public List<UILabel> campaignLabels = null;

    /// <summary>
    /// Requests the training list from the server. The reply is parsed in callBackTrainingList and
    /// handed to TitleMgr.inputTraining.
    /// </summary>
    public static void callTrainingList()
    {
        WWWForm form = new WWWForm();
        WebClient.GetComponent().callWebApi(AppMgr.GetWebServerApiAddr() + "training/list", callBackTrainingList, form);
    }

    /// <summary>
    /// Parses the JSON reply as a dictionary. If the text is not a JSON object, the cast gives null
    /// and that null is what TitleMgr.inputTraining receives.
    /// </summary>
    private static void callBackTrainingList(string text)
    {
        Dictionary<string, object> data = Json.Deserialize(text) as Dictionary<string, object>;
        TitleMgr.inputTraining(data);
    }

    //ポップアップ開いてます？
    public bool isPopUpExplanator()
    {
        // True only when an explanatory popup exists and is active in the hierarchy. A destroyed
        // or hidden popup reads as closed.
        return popUpExplanatory != null && popUpExplanatory.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Lets the base fade-in finish before yielding one more frame.
    /// </summary>
    protected override IEnumerator exeFadeInEnd()
    {
        yield return StartCoroutine(base.exeFadeInEnd());

        yield return 0;
    }

    //主に生成する通常方式
    protected override void Start()
    {
        base.Start();

        //万が一、データが存在しない場合は取りに行かせる
        if(AppMgr.trainingDataList == null)
        {
            // Only requests the list here. createTraining waits with WaitUntil until
            // AppMgr.trainingDataList becomes non-null.
            callTrainingList();
        }

        // Everything below locates child objects by fixed hierarchy paths under objTraining.
        // Renaming or moving any of them in the prefab makes FindChild return null, and the
        // following GetComponent call then fails.
        footer.setPanelDepth(TrainingDef.FOOTER_DEPTH);
        // canvasの取得
        GameObject canvas = objNGUIRoot.transform.FindChild("objTraining").gameObject;


        charaSelectWindow = canvas.transform.FindChild("Training/CharacterSelectWindow").GetComponent<TrainingCharaSelectWindow>();
        fieldWindow = canvas.transform.FindChild("FieldWindow").GetComponent<TrainingFieldList>();
        areaWindowNormal = canvas.transform.FindChild("AreaWindow/NormalWindow").gameObject;
        areaWindowEvent = canvas.transform.FindChild("AreaWindow/EventWindow").gameObject;
        tabSpriteNormal = canvas.transform.FindChild("AreaWindow/Tab/NormalOff").GetComponent<UISprite>();//色変え用
        tabSpriteEvent = canvas.transform.FindChild("AreaWindow/Tab/EventOff").GetComponent<UISprite>();//色変え用

        areaGridNormal = canvas.transform.FindChild("AreaWindow/NormalWindow/Scroll View/Grid").GetComponent<UIGrid>();
        fieldGrid = canvas.transform.FindChild("FieldWindow/Scroll View/Grid").GetComponent<UIGrid>();

        actionCourtWindow = canvas.transform.FindChild("Training").GetComponent<TrainingAction>();

        // The change window comes from inside the character select window, so charaSelectWindow
        // must be assigned first.
        changeWindow = charaSelectWindow.transform.FindChild("Change/ChangeWindow").GetComponent<CharacterOrganizeChangeWindow>();
        changeWindow.InitTrainingScene();
        // Routes the reward popup's close button to tapBtn, which dispatches on the button name
        // "EventRewardCloseBtn".
        eventRewardPopUp.setCloseBtn(this, "tapBtn");

        // Every menu starts from 0. Battle menus overwrite it in tapTrainingMenu or
        // tapEventTrainingMenu before setBattleData reads it.
        battleBGMID = 0;//トレーニング用固定BGM(暫定)
        // createTraining later sets sortType to TOTAL before its first updateSortView, so TOTAL is
        // the order the list first shows.
        sortType = SortDef.SortType.JMP;
        charaSelectWindow.setManualBonus(TrainingDef.MANUAL_BONUS);//ガイドボーナスの表示倍率

        header.changeMenuBtnHomeBtn();

        // Started before the event loop, but it waits for training data and several frames, so the
        // event tops below exist before it opens any tab.
        StartCoroutine(createTraining());

        //イベント系の表示
        foreach (var eventData in AppMgr.eventTrainingDataList.Values)
        {
            // Skips events not yet started or already ended. An event whose startDate or endDate
            // equals now still gets a top and a reward board here.
            if(eventData.startDate > AppMgr.nowDateTime || eventData.endDate < AppMgr.nowDateTime)
            {
                continue;
            }

            // Each live event gets one reward board under the event window and one top entry in
            // eventAreaGrid. The two are linked, and both are stored under the same eventID
            // further down.
            EventTrainingPointRewardBoard eventTrainingPointRewardBoard = EventTrainingPointRewardBoard.Create(areaWindowEvent.transform, Vector3.one, eventData.eventID);
            eventTrainingPointRewardBoard.setTrainingMgr(this);

            var eventTrainingTop = EventTrainingTop.Create(eventAreaGrid.transform, Vector3.zero, eventData, areaWindowEvent.transform, this, eventTrainingPointRewardBoard);
            eventTrainingTop.UpdateView();

            //驚きのお正月イベX
            if(AppMgr.nowDateTime > AppMgr.newYearStart && AppMgr.nowDateTime < AppMgr.newYearEnd)
            {
                // The new-year block is shown only for the event whose ID matches
                // AppMgr.newYearEventId, and only while now lies strictly between newYearStart and
                // newYearEnd. Every other case hides it.
                if(AppMgr.newYearEventId == eventData.eventID)
                {
                    eventTrainingTop.newYearBlock.setInfo();
                    eventTrainingTop.newYearBlock.gameObject.SetActive(true);
                }
                else
                {
                    eventTrainingTop.newYearBlock.gameObject.SetActive(false);
                }
            }
            else
            {
                eventTrainingTop.newYearBlock.gameObject.SetActive(false);
            }
            
            // NGUI runs onClick delegates in the order they were added, so the top's own tapBtn
            // runs before tapEventStartBtn. tapEventStartBtn reads AppMgr.nowSelectedEventId.
            EventDelegate.Add(eventTrainingTop.charangeBtn.onClick, eventTrainingTop.tapBtn);
            EventDelegate.Add(eventTrainingTop.charangeBtn.onClick, tapEventStartBtn);
            // Dictionary.Add throws if two live events share an eventID.
            EventTrainingTopList.Add(eventTrainingTop.eventData.eventID, eventTrainingTop);
            EventTrainingRewardBoardList.Add(eventTrainingTop.eventData.eventID, eventTrainingPointRewardBoard);
        }
        
        // Set replaces any delegates already on the present button, so only pushPresentBoxBtn
        // fires from this scene.
        EventDelegate.Set(header.presentBtn.onClick, pushPresentBoxBtn);
        header.presentBox.NoPresentPopUpCloseEvent = presentNoPopupCloseEvent;

        rankingRewardEmptyLabel.text = TrainingDef.RANKING_REWADE_EMPTY_TEXT;
        rankingTop50EmptyLabel.text = TrainingDef.RANKING_EMPTY_TEXT;
        rankingNameLabel.text = TrainingDef.RANKING_NAME_TEXT;
        rankingLevelLabel.text = TrainingDef.RANKING_LEVEL_TEXT;
        rankingContentLabel.text = TrainingDef.RANKING_CONTENT_TEXT;

        // Called after the loop so the grid lays out all event tops created above in one pass.
        eventAreaGrid.Reposition();

        //集会モード用
        StartCoroutine(AppMgr.setCallBackOnCampaignStatusChanged(campaignData =>
        {
            // The first callback shows the campaign text on every normal-open label, but only
            // after the tutorial is cleared. The second callback hides and empties the labels.
            if (TutorialMgr.Instance.isCleared())
            {
                foreach (UILabel label in normalOpenLabels)
                {
                    label.gameObject.SetActive(true);
                    label.text = campaignData.normalTrainingText;
                }
            }
        }, () =>
        {
            foreach (UILabel label in normalOpenLabels)
            {
                label.gameObject.SetActive(false);
                label.text = string.Empty;
            }
        }, true));
    }

    /// <summary>
    /// Drives the fever display, but only while the character select screen is open. Every other
    /// sceneType returns at once.
    /// </summary>
    private void Update()
    {
        if (sceneType != TrainingDef.TrainingSceneType.CHARACTER_SELECT)
            return;

        //Fever
        if (AppMgr.nowSelectedEventId != 0 && AppMgr.eventFeverCountList[AppMgr.nowSelectedEventId] > 0)
        {
            // Fever applies when an event is selected and its remaining fever count is above zero.
            // The count is shown in the label, e.g. 3 gives "あと3回".
            feverTimeLabel.text = string.Format("あと{0}回", AppMgr.eventFeverCountList[AppMgr.nowSelectedEventId].ToString());
            feverTweenPos.PlayReverse();
            feverEffectTween.gameObject.SetActive(true);
            feverLightTween.gameObject.SetActive(true);

            // The sprite, marquee text and tween restart run only on the first frame after
            // feverUpdateFlag is raised. Later frames only refresh the count label and tween
            // state.
            if (feverUpdateFlag)
            {
                feverBtn.normalSprite = "btn_fever_on";
                switch((EventData.EventType)AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].eventType)
                {
                    case EventData.EventType.SP_TRAINING:
                        header.setExplanatory(TrainingDef.EVENT_FEVER_MARQUEE);
                        break;

                    case EventData.EventType.CLUB_DIARY:
                        header.setExplanatory(TrainingDef.EVENT_FEVER_MARQUEE_CLUB_DIARY);
                        break;

                    default:
                        break;
                }
                

                // The tweens are switched off and on again around the background restart so the
                // fever effects play from the beginning each time the flag is raised.
                Utility.activeAllTween(feverEffectTween, false, false);
                Utility.activeAllTween(feverLightTween, false, false);
                feverBGTween.gameObject.SetActive(true);
                feverBGTween.ResetToBeginning();
                feverBGTween.PlayForward();
                
                Utility.activeAllTween(feverEffectTween, false, true);
                Utility.activeAllTween(feverLightTween, false, true);
            }
        }
        else
        {
            // Outside fever, the effects are hidden every frame, the scale is reset and the
            // marquee shows the current menu's training name.
            feverEffectTween.gameObject.SetActive(false);
            feverEffectTween.transform.localScale = Vector3.one;
            feverLightTween.gameObject.SetActive(false);
            feverTweenPos.PlayForward();
            feverBtn.normalSprite = "btn_fever_off";
            header.setExplanatory(actionCourtWindow.nowMenu.trainingName);
            if (feverUpdateFlag)
            {
                Utility.activeAllTween(feverEffectTween, false, false);
                Utility.activeAllTween(feverLightTween, false, false);
                feverBGTween.gameObject.SetActive(false);
            }
        }

        // Cleared after both branches so the one-time setup cannot repeat until tapBackBtn raises
        // the flag again.
        feverUpdateFlag = false;
    }

    //テーブルから生成(広がりやすし)
    private IEnumerator createTraining()
    {

        // Blocks until Start's request (or earlier data) fills the training list. The character
        // icons are created only after that.
        yield return new WaitUntil(() => AppMgr.trainingDataList != null);
        
        //キャラアイコン作成
        yield return StartCoroutine(changeWindow.createCharaIcon());

        // Member window creation depends on the icons created by the coroutine above.
        charaSelectWindow.createMember();//メンバーウィンドウ作成
        //エリアの数繰り返し生成する
        foreach (var areaData in AppMgr.trainingDataList.Values)
        {
            // Finds the smallest training ID in the area, using 0 to mean none found yet. E.g.
            // keys {12, 10, 11} give 10.
            int trainingID = 0;
            foreach (var id in areaData.trainingList.Keys)
            {
                if(trainingID == 0 || trainingID > id)
                {
                    trainingID = id;
                }
            }

            // The loop stops at the first area whose lowest training ID is beyond the user's
            // trainingIDNow. E.g. lowest 10 with trainingIDNow 9 stops here, so that area and
            // every area after it are not created.
            if (areaData.trainingList[trainingID].trainingID > AppMgr.userData.trainingIDNow) break;
            // Each area window is named by its areaID padded to 10 digits, e.g. 7 becomes
            // "0000000007". CompareByName parses these names back to integers.
            TrainingAreaWindow areaWindow = Instantiate(Resources.Load<TrainingAreaWindow>("Prefab/Training/AreaMenu"));
            areaWindow.name = areaData.areaID.ToString("d10");
            areaWindow.transform.parent = areaGridNormal.transform;
            areaWindow.transform.localScale = Vector3.one;
            areaWindow.transform.localPosition = Vector3.zero;
            areaWindow.setInfo(areaData);

            //ボタンイベント登録
            UIButton button = areaWindow.transform.FindChild("BG").GetComponent<UIButton>();
            // Binds the area window as the argument of the first onClick delegate, so tapAreaBtn
            // receives that window when the background is tapped.
            button.onClick.Add(new EventDelegate(this, "tapAreaBtn"));
            EventDelegate.Parameter param = button.onClick[0].parameters[0];
            param.obj = areaWindow;

            button = areaWindow.rewardSprite.GetComponent<UIButton>();
            button.onClick.Add(new EventDelegate(this, "tapAreaRewardBtn"));
            param = button.onClick[0].parameters[0];
            param.obj = areaWindow;

            // The reward sprite and the memory background both open tapAreaRewardBtn. Only the one
            // that matches the area's reward type joins areaRewardBtnList, so
            // RewardBtnChangeActive toggles that one.
            if (areaData.rewardType == TrainingDef.RewardType.ITEM)
            {
                areaRewardBtnList.Add(button);
            }

            button = areaWindow.memoryBGSprite.GetComponent<UIButton>();
            button.onClick.Add(new EventDelegate(this, "tapAreaRewardBtn"));
            param = button.onClick[0].parameters[0];
            param.obj = areaWindow;

            if (areaData.rewardType == TrainingDef.RewardType.MEMORY)
            {
                areaRewardBtnList.Add(button);
            }

            // Dictionary.Add throws if two areas share an areaID.
            areaList.Add(areaData.areaID, areaWindow);

            // Yields one frame per area, spreading the creation of the area windows across frames.
            yield return 0;
        }

        // 紐づけされているプレファブを名前順に並び直す
        areaGridNormal.onCustomSort = this.CompareByName;
        // CompareByName orders the windows by the numeric value of their names, larger areaIDs
        // first.
        areaGridNormal.Reposition();


        //外部からの場合の選択式
        if (openAreaMenuID != 0)
        {
            // Opening an area requested by another scene reuses tapAreaBtn, which switches to
            // TRAINING_SELECT and slides in the field window.
            foreach (var area in areaList)
            {
                if (area.Key == openAreaMenuID)
                {
                    //ストーリーの画面から来た場合の処理。パラメータ指定だとしょれなかったため……
                    tapAreaBtn(area.Value);
                }
            }
        }

        //Nomalだけ開いておく
        openWindowType(TrainingDef.TrainingWindowType.NORMAL);

        // Reset only after the lookup above, so the request applies to this one scene load.
        openAreaMenuID = 0;

        // The event tab is opened when an event is open and no battle result is being returned,
        // when a banner asked for an event, or when the returning battle belonged to an event.
        if ((getEventTrainingOpen() && AppMgr.battleData == null) || BannerList.eventSceneChangeID != 0 || (AppMgr.battleData != null && AppMgr.battleData.nowEventID != 0))
        {
            // If the banner ID is 0, tapEventStartBtn returns at once unless 0 is a key of
            // eventTrainingDataList.
            AppMgr.nowSelectedEventId = BannerList.eventSceneChangeID;
            // openWindowType returns false when no event is open; it shows a popup instead, and
            // tapEventStartBtn is skipped.
            if (openWindowType(TrainingDef.TrainingWindowType.EVENT))
            {
                tapEventStartBtn();
            }

            // Cleared so the banner request is not applied again on a later load.
            BannerList.eventSceneChangeID = 0;
        }


        //他のシーンから来た場合の処理を実装
        AppMgr.battleData = null;
        //ソート方法を変更？
        sortType = SortDef.SortType.TOTAL;
        // Applies the TOTAL order set just above to the status list and every icon.
        updateSortView();
        // Header text comes from per-scene arrays indexed by the sceneType enum value, so the enum
        // order must match TITLE_NAME and EXPLANATORY_NAME.
        header.setBackKey(tapBackBtn, TrainingDef.TITLE_NAME[(int)sceneType]);
        header.setExplanatory(TrainingDef.EXPLANATORY_NAME[(int)sceneType]);

        // isNextLoading is cleared only after the tutorial is cleared; during the tutorial it is
        // left as it is.
        if (TutorialMgr.Instance.isCleared())
        {
            isNextLoading = false;
        }

        yield return 0;
    }

    //実際ここでprogressMaxとdefaultが合致しているクリア扱いにしているっぽい。
    public bool updateTrainingInfoProgress(int progress)
    {

        // Returns true only when this call clears a normal-area menu for the first time. Event
        // menus and repeat clears return false.
        bool isNewClear = false;
        TrainingData.TrainingMenuInfo menu = new TrainingData.TrainingMenuInfo();
        //今回の更新対象となる情報を取得
        if (AppMgr.nowSelectedEventId == 0)
        {
            // Normal training reads the menu from the current area. Event training reads it from
            // the selected event, using the same nowTrainingID.
            menu = AppMgr.trainingDataList[nowAreaID].trainingList[nowTrainingID];
        }
        else
        {
            menu = AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].eventTrainingList[nowTrainingID].trainingData;
        }

        //進行度を更新
        menu.progressNow = Mathf.Min(progress, menu.progressMax);

        //ここで二回目以降として処理される。
        menu.isNew = false;
        // The menu counts as cleared once progress reaches the maximum. After the clamp above that
        // means progressNow equals progressMax.
        if (menu.progressNow >= menu.progressMax)
        {
            //ここから下は通常イベそっこおけ
            if (AppMgr.nowSelectedEventId == 0)
            {
                //ここは通常のマスターデータまで影響を及ぼすので通常イベのみ
                TrainingData area = AppMgr.trainingDataList[nowAreaID];

                // For normal areas, the area's progress and the user's trainingIDNow are advanced
                // only when the menu was not already marked clear. A repeat clear leaves both
                // counters unchanged.
                if (menu.isClear == false)
                {
                    //サーバーでクリアフラグONになっていない時のみ処理
                    isNewClear = true;//新規クリアフラグを立てる
                    // Raising trainingIDNow is what lets createTraining create later areas on the
                    // next load, because its loop stops at the first area whose lowest training ID
                    // exceeds this value.
                    area.progressNow++;
                    AppMgr.userData.trainingIDNow++;
                    AppMgr.trainingDataList[nowAreaID] = area;
                    areaList[nowAreaID].areaInfo = area;
                    menu.isClear = true;

                }
            }
            else
            {
                // Event menus are only flagged as clear; no area or user counters change.
                menu.isClear = true;
            }
            //ここまで
        }

        if (AppMgr.nowSelectedEventId == 0)
        {
            //更新情報をデータへ反映させる
            areaList[nowAreaID].areaInfo.trainingList[nowTrainingID] = menu;
            // Writes the updated menu into the area window's data and back into AppMgr, then
            // redraws the field list and the area window so they show the new progress.
            AppMgr.trainingDataList[nowAreaID] = areaList[nowAreaID].areaInfo;
                        
            fieldWindow.setInfo(AppMgr.trainingDataList[nowAreaID]);
            fieldWindow.trainingArea.updateInfo();
            areaList[nowAreaID].updateInfo();
        }
        else
        {
            // The updated menu is stored in the event entry's trainingData, and the entry is
            // written back into the selected event's list.
            EventTrainingData.EventTrainingMenuInfo eventMenu = AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].eventTrainingList[nowTrainingID];
            eventMenu.trainingData = menu;

            AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].eventTrainingList[nowTrainingID] = eventMenu;
        }       
        
        return isNewClear;
    }

    //チームデータを出す
    public Team getNowTeam()
    {
        return trainingTeam;
    }

    //AP回復
    public void recoveryAP()
    {
        // Asks the header to recover AP on the server, then closes the action window's event
        // window.
        header.WebCallRecoveryAP();

        this.actionCourtWindow.closeEventWindow();
    }

    // 練習ボタン関係の更新
    public void updateTrainingBtn()
    {
        // Shows AP as current over maximum, and fills the bar with the same ratio. E.g. 30 of 50
        // sets 0.6.
        actionCourtWindow.startBtnAPLabel.text = string.Format("AP {0}/{1}", AppMgr.userData.apNow, AppMgr.userData.apMax);
        actionCourtWindow.startBtnAPBar.setValue(AppMgr.userData.apNow / (float)AppMgr.userData.apMax);
    }


    // ソート用ボタン
    public void OnSortBtn()
    {
        // The sort popup is built on the first tap and reused after that; later taps only reopen
        // it.
        if (popupSort == null)
        {
            // Sort types whose integer value is below 18 are offered, starting from TOTAL. RARITY,
            // GET, FAVORITE and ID are left out of the choices.
            const int sortTypeCount = 18;
            Dictionary<SortDef.SortType, string> correctSortionInfo = new Dictionary<SortDef.SortType, string>();
            for (SortDef.SortType type = SortDef.SortType.TOTAL; (int)type < sortTypeCount; ++type)
            {
                switch (type)
                {
                    case SortDef.SortType.RARITY:
                    case SortDef.SortType.GET:
                    case SortDef.SortType.FAVORITE:
                    case SortDef.SortType.ID:
                        continue;
                }
                // GetHashCode on an enum gives the hash of its underlying value, which for an int
                // enum is the value itself, so it indexes SORT_NAME like a cast to int.
                correctSortionInfo.Add(type, SortDef.SORT_NAME[type.GetHashCode()]);
            }
            // Opens with TOTAL preselected and 17 as the count passed to PopUpSort.
            // DecisionSortBtn runs when a choice is confirmed.
            popupSort = PopUpSort.createInstance(objNGUIRoot.transform, SortDef.SORT_NAME[0], SortDef.SortType.TOTAL, sortTypeCount - 1);
            popupSort.setInfo(correctSortionInfo, DecisionSortBtn, null);
        }
        popupSort.openPopup();
    }

    // 決定ボタン
    private void DecisionSortBtn()
    {
        // Reads the choice from the static PopUpSort.nowSortType and redraws the list with it.
        sortType = PopUpSort.nowSortType;
        updateSortView();
    }

    // ソートビュー
    public void updateSortView()
    {
        //脳筋式にソートをかける
        sortStatusList.Sort(SortDef.SortType.LV);
        // Sorts by level first, then by the chosen type, so the chosen sort starts from a
        // level-ordered list.
        sortStatusList.Sort(sortType);

        // Null slots in the icon list are skipped. Every other icon switches its displayed stat to
        // match the sort.
        foreach(CharacterIcon icon in changeWindow.charaIconList)
        {
            if (icon == null)
                continue;

            icon.changeViewStatus(sortType);
        }

        changeWindow.sortNameLabel.text = SortDef.SORT_NAME[sortType.GetHashCode()];
        // Header collision is turned off whenever the sort view is refreshed.
        header.collideEnableAll(false);
    }

    /// <summary>
    /// Opens the menu list of a tapped area. The area reward buttons are disabled while the list is
    /// open, and tapBackBtn enables them again.
    /// </summary>
    public void tapAreaBtn(TrainingAreaWindow areaInfo)
    {
        RewardBtnChangeActive(TrainingDef.RewardIconButtonActive.NORMAL_AREA, false);

        sceneType = TrainingDef.TrainingSceneType.TRAINING_SELECT;
        nowAreaID = areaInfo.areaInfo.areaID;
        fieldWindow.setInfo(areaInfo.areaInfo);
        fieldWindow.posTween.PlayForward();
        header.startBackKey(TrainingDef.TITLE_NAME[(int)sceneType]);
        header.setExplanatory(TrainingDef.EXPLANATORY_NAME[(int)sceneType]);
    }

    /// <summary>
    /// Opens the menu list of the selected event, or shows an out-of-period popup when no event is
    /// currently open.
    /// </summary>
    public void tapEventStartBtn()
    {
        //一応ありえないと思うけれどチェック入れとく
        if (!AppMgr.eventTrainingDataList.ContainsKey(AppMgr.nowSelectedEventId))
        {
            return;
        }

        // getEventTrainingOpen checks whether any event is open, not only the selected one.
        if (getEventTrainingOpen() == false)
        {
            TrainingPopUp popUp = TrainingPopUp.createInstance(objNGUIRoot, TrainingDef.POPUP_TITLE, "現在、イベントは開催期間外です。\n次回開催をお待ちください。");
        }
        else
        {
            sceneType = TrainingDef.TrainingSceneType.TRAINING_SELECT;
            eventFieldWindow.setInfo();
            eventFieldWindow.posTween.PlayForward();
            header.startBackKey(TrainingDef.TITLE_NAME[(int)sceneType]);
            header.setExplanatory(TrainingDef.EXPLANATORY_NAME[(int)sceneType]);
        }
    }

    /// <summary>
    /// Opens the header's recovery window with the item type that matches the selected event's
    /// type. Other event types do nothing.
    /// </summary>
    public void tapFeverBtn()
    {
        switch ((EventData.EventType)AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].eventType)
        {
            case EventData.EventType.SP_TRAINING:
                header.openAPRecoveryWindow(MasterDataItem.ItemType.EVENT_FEVER);
                break;

            case EventData.EventType.CLUB_DIARY:
                header.openAPRecoveryWindow(MasterDataItem.ItemType.EVENT_CLUB_SPECIAL);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Steps back one screen according to sceneType. Cases that end in return set the header text
    /// themselves, while cases that end in break fall through to the shared header update at the
    /// bottom.
    /// </summary>
    public void tapBackBtn()
    {
        switch (sceneType)
        {
            // From area selection, back leaves the scene for home.
            case TrainingDef.TrainingSceneType.AREA_SELECT:
                //編成終了、ホームへ戻る
                changeScene(SurfDef.Scene.SCENE_HOME);
                return;
            case TrainingDef.TrainingSceneType.TRAINING_SELECT:
                //トレーニング選択時は練習の種類を一覧へ戻る
                RewardBtnChangeActive(TrainingDef.RewardIconButtonActive.NORMAL_AREA, true);
                sceneType = TrainingDef.TrainingSceneType.AREA_SELECT;
                fieldWindow.posTween.PlayReverse();
                eventFieldWindow.posTween.PlayReverse();
                // Returning to the area list refreshes the clear and new flags of every event top,
                // so progress made inside a menu shows there.
                foreach (EventTrainingTop top in EventTrainingTopList.Values)
                {
                    top.updateClearNewFlag(top.eventData.eventID);
                    top.UpdateView();
                }
                break;
            // Leaving character select closes the action window and enables the reward buttons of
            // whichever list, event or normal, is showing.
            case TrainingDef.TrainingSceneType.CHARACTER_SELECT:
                //パネルを閉じてCHARACTER_SELECT
                sceneType = TrainingDef.TrainingSceneType.TRAINING_SELECT;

                //前の状態に戻す
                actionCourtWindow.backWindow();

                if (AppMgr.nowSelectedEventId != 0)
                {
                    RewardBtnChangeActive(TrainingDef.RewardIconButtonActive.EVENT_TRAINING, true);
                    eventFieldWindow.setInfo();
                }
                else
                {
                    RewardBtnChangeActive(TrainingDef.RewardIconButtonActive.NORMAL_MENU, true);
                }

                break;
            case TrainingDef.TrainingSceneType.CHARACTER_LIST_SELECT:
                //パネルを閉じてCHARACTER_SELECT
                if (nowAreaID != 0)
                {
                    // Inside an area the back key shows the area name. Event training, where
                    // openWindowType set nowAreaID to 0, shows the menu name instead.
                    header.startBackKey(AppMgr.trainingDataList[nowAreaID].areaName);
                }
                else
                {
                    header.startBackKey(actionCourtWindow.nowMenu.trainingName);
                }
                header.setExplanatory(actionCourtWindow.nowMenu.trainingName);

                // Returning to character select rebuilds the special-boost marquee and raises
                // feverUpdateFlag, so Update redraws the fever state on its next frame.
                specialMarqueeSetting();
                feverUpdateFlag = true;

                sceneType = TrainingDef.TrainingSceneType.CHARACTER_SELECT;

                //前の状態に戻す
                changeWindow.backWindow();
                return;
            // Leaving opponent selection re-enables the reward buttons of the current list and
            // closes the battle preparation window.
            case TrainingDef.TrainingSceneType.BATTLE_PREP_FRIEND:
                if(AppMgr.nowSelectedEventId != 0)
                {
                    RewardBtnChangeActive(TrainingDef.RewardIconButtonActive.EVENT_TRAINING, true);
                }
                else
                {
                    RewardBtnChangeActive(TrainingDef.RewardIconButtonActive.NORMAL_MENU, true);
                }
                
                sceneType = TrainingDef.TrainingSceneType.TRAINING_SELECT;
                battlePrep.closeWindow();
                break;
            // From team selection, back returns to opponent selection inside the same battlePrep
            // window.
            case TrainingDef.TrainingSceneType.BATTLE_PREP_TEAM:
                //チーム選択をしていたら、対戦相手の選択へ戻る
                sceneType = TrainingDef.TrainingSceneType.BATTLE_PREP_FRIEND;
                battlePrep.backTeam();
                break;
            case TrainingDef.TrainingSceneType.POINT_REWARD_LIST:
                sceneType = TrainingDef.TrainingSceneType.AREA_SELECT;
                // Closes the reward board of the selected event; the board dictionary must hold
                // that eventID.
                EventTrainingRewardBoardList[AppMgr.nowSelectedEventId].Close(true);
                break;
            // Both reward detail cases return to the screen saved in preSceneType. The popup case
            // keeps header collision on, because the reward popup beneath it is still open.
            case TrainingDef.TrainingSceneType.REWARD_POPUP_DATEIL:
                sceneType = preSceneType;
                if (rewardMemoryDetail != null)
                {
                    rewardMemoryDetail.closeWindow();
                }
                header.collideEnableAll(true);
                break;
            case TrainingDef.TrainingSceneType.REWARD_LIST_DATEIL:
                sceneType = preSceneType;
                if (rewardMemoryDetail != null)
                {
                    rewardMemoryDetail.closeWindow();
                }
                header.collideEnableAll(false);
                break;
            // Closing the present box restores the saved screen and header text, and reloads the
            // character list, which received items may have changed.
            case TrainingDef.TrainingSceneType.PRESENT_BOX:
                sceneType = preSceneType;
                changeWindow.updateCharacterList();
                header.startBackKey(header.preTitleText);
                header.setExplanatory(header.preExplanatoryText);
                return;
            case TrainingDef.TrainingSceneType.RANKING_TOP50:
                sceneType = TrainingDef.TrainingSceneType.TRAINING_SELECT;
                rankingTop50WindowTween.PlayReverse();
                break;
            case TrainingDef.TrainingSceneType.RANKING_REWARD:
                sceneType = TrainingDef.TrainingSceneType.TRAINING_SELECT;
                rankingRewardListWindowTween.PlayReverse();
                break;
            default:
                //他終了
                break;
        }
        // Shared header update for every case that ends in break, using the sceneType just set.
        header.startBackKey(TrainingDef.TITLE_NAME[(int)sceneType]);
        header.setExplanatory(TrainingDef.EXPLANATORY_NAME[(int)sceneType]);
    }

    /// <summary>
    /// Hardware back key: it is ignored while a training action is playing. Otherwise it stops the
    /// chart progress, closes the event window, hides the 3D camera and returns home from any
    /// screen.
    /// </summary>
    public override void tapBackKeyMgr()
    {
        if (actionCourtWindow.isAction)
        {
            return;
        }


        if(changeWindow != null && changeWindow.confWindow != null)
        {
            changeWindow.confWindow.chartProgressStop();
        }

        if (actionCourtWindow != null)
        {
            actionCourtWindow.closeEventWindow();
        }

        if (camera3D != null)
        {
            camera3D.gameObject.SetActive(false);
        }
        changeScene(SurfDef.Scene.SCENE_HOME);
    }


    // 長押し検出
    public void longTapCharaIcon(CharacterIcon icon)
    {
    }


    public void tapTrainingReward(TrainingMenu icon)
    {
        // If the tapped menu's ID belongs to the selected event's list, that event's reward list
        // popup is shown. Otherwise a single-reward explanatory popup is built.
        if (AppMgr.nowSelectedEventId != 0 && AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].eventTrainingList.ContainsKey(icon.trainingMenu.trainingID))
        {
            eventRewardPopUp.openWindow();
            eventRewardPopUp.setData(AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].eventTrainingList[icon.trainingMenu.trainingID].rewardList, this);
            eventRewardPopUp.setEventType((EventData.EventType)AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].eventType);
            header.collideEnableAll(true);
        }
        else
        {

            // Any previous explanatory popup is destroyed first, so only one exists at a time.
            if (popUpExplanatory != null)
                Destroy(popUpExplanatory.gameObject);

            popUpExplanatory = PopUpExplanatory.createPopUpExplanatory(objNGUIRoot.transform);

            string rewardText = string.Empty;
            switch (icon.trainingMenu.rewardType)
            {
                case TrainingDef.RewardType.ITEM:
                    // Item rewards show "name × count" with an icon name padded to three digits,
                    // e.g. icon ID 7 becomes "item_007".
                    popUpExplanatory.setDataIcon(TrainingDef.REWARD_POPUP_TITLE, icon.trainingMenu.rewardName + " × " + icon.trainingMenu.rewardValue, "item_" + AppMgr.getItemIconId(icon.trainingMenu.rewardItemID).ToString("000"));
                    break;
                case TrainingDef.RewardType.MEMORY:
                    // The memory is kept in rewardMemorydata so that tapping its icon can open the
                    // detail window through tapRewardIcon.
                    rewardMemorydata = icon.trainingMenu.rewardMemoryData;
                    rewardText = icon.trainingMenu.rewardMemoryData.memoryName + " × " + icon.trainingMenu.rewardValue.ToString();
                    bool isSetSpecialEffect = false;
                    // The special-effect mark is shown only when the memory's effect text is
                    // neither null nor empty.
                    if (icon.trainingMenu.rewardMemoryData.specialEffectText != null && icon.trainingMenu.rewardMemoryData.specialEffectText != string.Empty)
                        isSetSpecialEffect = true;

                    popUpExplanatory.setMemoryIcon(TrainingDef.REWARD_POPUP_TITLE, rewardText, icon.trainingMenu.rewardItemID, icon.trainingMenu.rewardMemoryData.rarity, icon.trainingMenu.rewardMemoryData.direction, isSetSpecialEffect);
                    popUpExplanatory.setRewardIconBtnEvent(() => tapRewardIcon());
                    break;
            }

            // The close button is routed to tapBtn, which closes the popup under the name
            // "PopUpExplantoryCloseBtn".
            popUpExplanatory.setCloseBtn(this, "tapBtn");

            header.collideEnableAll(true);
        }
    }

    //特殊イベ用
    public void tapEventTrainingReward(EventTrainingMenu icon)
    {
        // Shows the event menu's reward list, styled for the selected event's type, and turns
        // header collision on while it is open.
        eventRewardPopUp.openWindow();
        eventRewardPopUp.setData(icon.trainingMenu.rewardList, this);
        eventRewardPopUp.setEventType((EventData.EventType)AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].eventType);

        header.collideEnableAll(true);
    }

    //地域毎の報酬表示機能 
    public void tapAreaRewardBtn(TrainingAreaWindow areaInfo)
    {
        // Same popup flow as the single-reward branch of tapTrainingReward, but it reads the
        // reward of the tapped area.
        if (popUpExplanatory != null)
            Destroy(popUpExplanatory.gameObject);

        popUpExplanatory = PopUpExplanatory.createPopUpExplanatory(objNGUIRoot.transform);

        string rewardText = string.Empty;
        switch (areaInfo.areaInfo.rewardType)
        {
            case TrainingDef.RewardType.ITEM:
                popUpExplanatory.setDataIcon(TrainingDef.REWARD_POPUP_TITLE, areaInfo.areaInfo.rewardName + " × " + areaInfo.areaInfo.rewardValue, "item_" + AppMgr.getItemIconId(areaInfo.areaInfo.rewardItemID).ToString("000"));
                break;
            case TrainingDef.RewardType.MEMORY:
                // Stored so that tapRewardIcon shows this memory if its icon is tapped.
                rewardMemorydata = areaInfo.areaInfo.rewardMemoryData;
                rewardText = areaInfo.areaInfo.rewardMemoryData.memoryName + " × " + areaInfo.areaInfo.rewardValue.ToString();
                bool isSetSpecialEffect = false;
                if (areaInfo.areaInfo.rewardMemoryData.specialEffectText != null && areaInfo.areaInfo.rewardMemoryData.specialEffectText != string.Empty)
                    isSetSpecialEffect = true;

                popUpExplanatory.setMemoryIcon(TrainingDef.REWARD_POPUP_TITLE, rewardText, areaInfo.areaInfo.rewardItemID, areaInfo.areaInfo.rewardMemoryData.rarity, areaInfo.areaInfo.rewardMemoryData.direction, isSetSpecialEffect);
                popUpExplanatory.setRewardIconBtnEvent(() => tapRewardIcon());
                break;
        }

        popUpExplanatory.setCloseBtn(this, "tapBtn");

        header.collideEnableAll(true);
    }

    //リストを渡すスタイルに変更
    public void UpdateExpBonusIcon(List<CharacterIcon> iconList)
    {
        // メモリーによる加算！
        float specialBoostRate = 0;
        // The special boost is the sum, over team members, of every memory effect tied to the
        // selected event, and it is computed only for SP_TRAINING events. Members or memories
        // missing from AppMgr are skipped.
        if (AppMgr.nowSelectedEventId > 0 && AppMgr.eventTrainingDataList.ContainsKey(AppMgr.nowSelectedEventId))
        {
            switch ((EventData.EventType)AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].eventType)
            {
                case EventData.EventType.SP_TRAINING:
                    foreach (int charaID in trainingTeam.memberIDList.Values)
                    {
                        CharaData charaData = null;
                        if (!AppMgr.charaDataList.TryGetValue(charaID, out charaData))
                            continue;

                        // Example: one member with memory effects 1.0 and 0.5 and another with 0.5
                        // gives a total boost of 2.0.
                        float charaTotal = 0;
                        foreach (int memoryID in charaData.MemoryIDList)
                        {
                            MemoryData memory = null;
                            if (!AppMgr.memoryDataList.TryGetValue(memoryID, out memory))
                                continue;

                            float memoryEffect = 0;
                            if (memory.specialEffectRateList.TryGetValue(AppMgr.nowSelectedEventId, out memoryEffect))
                                charaTotal += memoryEffect;
                        }

                        if (charaTotal > 0)
                        {
                            specialBoostRate += charaTotal;
                        }
                    }
                    break;
            }
        }

        // チームが9人超えたら無し
        if (iconList.Count > 9)
            specialBoostRate = 0;


        // Only characters listed in the current menu's charaExpBonusList show a badge. The shown
        // multiplier is the menu rate, multiplied by the boost when the boost is above zero; e.g.
        // rate 2 with boost 2.0 shows 4. A list of more than nine icons sets the boost to 0 just
        // above, so only the plain rate shows.
        foreach (var charaIcon in iconList)
        {
            if (actionCourtWindow.nowMenu.charaExpBonusList != null
                && actionCourtWindow.nowMenu.charaExpBonusList.ContainsKey(charaIcon.charaData.masterCharaId))
            {
                var bonusInfo = actionCourtWindow.nowMenu.charaExpBonusList[charaIcon.charaData.masterCharaId];
                var expInfo = bonusInfo.rate;
                if (specialBoostRate > 0)
                {
                    expInfo = bonusInfo.rate * specialBoostRate;
                    charaIcon.expBonusLabel.gradientBottom = new Color(255, 0, 0, 1);
                }
                else
                {
                    charaIcon.expBonusLabel.gradientBottom = new Color(255, 241, 0, 1);
                }

                charaIcon.expBonusLabel.gameObject.transform.parent.gameObject.SetActive(true);
                charaIcon.expBonusLabel.text = string.Format("EXP\n{0}倍!!", expInfo);
            }
            else
            {
                // Characters without a bonus have their badge's parent hidden.
                charaIcon.expBonusLabel.gameObject.transform.parent.gameObject.SetActive(false);
            }
        }
    }

    //メモリによる部活日誌ブーストアイコン
    public void updateSpecialUPIcon(List<CharacterIcon> iconList, bool isActiveDefault= true)
    {
        

        // For each icon, the current frame effect is reapplied with a blank sprite name when
        // isActiveDefault is set. A light effect then overrides it if the character holds a memory
        // listed in the selected event's memorySpecialUPList.
        foreach (var charaIcon in iconList)
        {
            string eff = " ";
            // The effect state is read before isEffectAllTime is reset, so the default pass keeps
            // whatever was already showing.
            bool isEffect = charaIcon.getCharaSpriteEffectObj().activeSelf;
            charaIcon.isEffectAllTime = false;

            if (isActiveDefault == true)
                charaIcon.frameEffectEnable(isEffect, eff);
            foreach (var memoryId in charaIcon.charaData.MemoryIDList)
            {
                // Matches on the memory's master ID. If no event is selected or the ID is not in
                // eventTrainingDataList, the check is false for every memory.
                bool isDL = AppMgr.eventTrainingDataList.ContainsKey(AppMgr.nowSelectedEventId) && AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].memorySpecialUPList.ContainsKey(AppMgr.memoryDataList[memoryId].masterMemoryID);
                if (isDL)
                {
                    eff = "chara_icon_light_03";
                    isEffect = true;
                    charaIcon.isEffectAllTime = true;
                    break;
                }
            }
            // The second call happens only when a boosted memory was found, so icons without one
            // keep the default pass result.
            if(charaIcon.isEffectAllTime == true)
                charaIcon.frameEffectEnable(isEffect, eff);
        }
    }

    // 練習ボタンタップ処理
    public void tapTrainingMenu(TrainingMenu icon)
    {
        // The bonus text is shown only when the menu has at least one character bonus entry.
        if (icon.trainingMenu.charaExpBonusList != null && icon.trainingMenu.charaExpBonusList.Count > 0)
        {
            expBonusText.gameObject.SetActive(true);
            expBonusText.text = icon.trainingMenu.charaExpBonusText;
        }
        else
        {
            expBonusText.gameObject.SetActive(false);
        }


        // General training disables the event reward buttons; every other type disables the normal
        // menu reward buttons. tapBackBtn enables them again.
        if (icon.trainingMenu.trainingType == TrainingDef.TrainingMenuType.GENERAL_TRAINING)
        {
            RewardBtnChangeActive(TrainingDef.RewardIconButtonActive.EVENT_TRAINING, false);
        }
        else
        {
            RewardBtnChangeActive(TrainingDef.RewardIconButtonActive.NORMAL_MENU, false);
        }

        //トレーニングの情報を現在トレーニング中の情報へと上書きする
        if (icon.trainingMenu.progressNow >= icon.trainingMenu.progressMax)
        {
            // A fully completed menu starts again from 0, so replaying a cleared menu shows an
            // empty progress bar.
            icon.trainingMenu.progressNow = 0;
        }
        actionCourtWindow.nowMenu = icon.trainingMenu;
        // Remembered for updateTrainingInfoProgress and for battle setup.
        nowTrainingID = icon.trainingMenu.trainingID;
        battleBGMID = 0;

        //対戦の時だけは相手メンバーを探索しに行く
        if (icon.trainingMenu.trainingType == TrainingDef.TrainingMenuType.BATTLE)
        {
            // Battle menus need enough AP up front: AP minus cost must not go negative. E.g. 8 AP
            // and cost 10 opens the recovery window instead of opponent selection.
            if ((AppMgr.userData.apNow - icon.trainingMenu.getCostAp()) < 0)
            {
                //AP足りない時は使用不可
                if (icon.trainingMenu.trainingType == TrainingDef.TrainingMenuType.GENERAL_TRAINING)
                {
                    RewardBtnChangeActive(TrainingDef.RewardIconButtonActive.EVENT_TRAINING, true);
                }
                else
                {
                    RewardBtnChangeActive(TrainingDef.RewardIconButtonActive.NORMAL_MENU, true);
                }
                header.openAPRecoveryWindow(MasterDataItem.ItemType.RECOVERY_AP);
                header.collideEnableAll(false);

            }
            else
            {
                // The menu's BGM is recorded only for a battle that is going ahead, and is passed
                // on later in tapBattlePrepFriend.
                battleBGMID = icon.trainingMenu.battleBGMID;
                webCallBattleFriendList(icon);
            }
        }
        else
        {
            // Non-battle menus go straight to character select. The exp badges on both icon lists
            // are refreshed before the marquee, which reads the same team data.
            actionCourtWindow.gameObject.SetActive(true);
            sceneType = TrainingDef.TrainingSceneType.CHARACTER_SELECT;
            UpdateExpBonusIcon(changeWindow.charaIconList);
            UpdateExpBonusIcon(charaSelectWindow.GetAllIcon());
            specialMarqueeSetting();

            //チュートリアル
            if (AppMgr.nowSelectedEventId == 0 && TutorialMgr.Instance.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.TRAINING))
            {
                // Plays the training sub tutorial for normal (non-event) menus when
                // TutorialMgr.SetPass returns true for that tutorial.
                SubTutorial.Play(TutorialDef.SERIF_CAT.TRAINING, this, 20);
            }

            //トレーニングの表示をウィンドウへ伝える
            actionCourtWindow.nowMenu = icon.trainingMenu;
            //サーブ・レシーブ練習はリベロ自動レシーブ
            if (icon.trainingMenu.trainingType == TrainingDef.TrainingMenuType.SERVE_RECEIVE
                || icon.trainingMenu.trainingType == TrainingDef.TrainingMenuType.GENERAL_TRAINING)
            {
                // Serve-receive and general training put the libero in; every other menu type
                // takes it out.
                charaSelectWindow.liberoInOut(true);
            }
            else
            {
                charaSelectWindow.liberoInOut(false);
            }

            actionCourtWindow.openWindow();

            // Both icon lists get the memory highlight, so the member window and the change window
            // match.
            updateSpecialUPIcon(charaSelectWindow.GetAllIcon(), true);
            updateSpecialUPIcon(changeWindow.charaIconList, true);

            // Bar fill is progressNow over progressMax, e.g. 3 of 5 gives 0.6.
            actionCourtWindow.progressUpdateBar.setValue(icon.trainingMenu.progressNow / (float)icon.trainingMenu.progressMax);

            // Inside an area the back key shows the area name; otherwise it shows the menu name.
            if (areaList.ContainsKey(nowAreaID))
            {
                header.startBackKey(areaList[nowAreaID].areaInfo.areaName);
            }
            else
            {
                header.startBackKey(icon.trainingMenu.trainingName);
            }
            header.setExplanatory(icon.trainingMenu.trainingName);
        }

    }

    // 練習ボタンタップ処理
    public void tapEventTrainingMenu(EventTrainingMenu icon)
    {
        // Event menus always go to battle preparation, after the same AP check as normal battle
        // menus.
        if ((AppMgr.userData.apNow - icon.trainingMenu.trainingData.getCostAp()) < 0)
        {
            header.openAPRecoveryWindow(MasterDataItem.ItemType.RECOVERY_AP);
            header.collideEnableAll(false);
        }
        else
        {
            battleBGMID = icon.trainingMenu.trainingData.battleBGMID;
            //トレーニングの情報を現在トレーニング中の情報へと上書きする
            RewardBtnChangeActive(TrainingDef.RewardIconButtonActive.EVENT_TRAINING, false);
            // Stores the event menu's trainingID as nowEventID; tapBattlePrepFriend passes it to
            // setBattleData.
            nowEventID = icon.trainingMenu.trainingData.trainingID;
            webCallBattleFriendList(icon.trainingMenu);
        }
    }

    //キャラICON長押し検出
    public void tapCharaIcon(CharacterIcon icon)
    {
        // Character taps are ignored while a training is playing; otherwise they open the change
        // window for that character.
        if (sceneType == TrainingDef.TrainingSceneType.TRAINING)
        {
            return;
        }

        sceneType = TrainingDef.TrainingSceneType.CHARACTER_LIST_SELECT;
        changeWindow.openWindow(icon);
        header.startBackKey(TrainingDef.TITLE_NAME[(int)sceneType]);
        header.setExplanatory(TrainingDef.EXPLANATORY_NAME[(int)sceneType]);
    }

    //すみません、通常練習と一緒です
    //トレーニング情報をサーバに送る
    public void webCallBattleFriendList(TrainingMenu nowMenu)
    {
        // The battle preparation window is created on first use and then reused for later battles
        // in this scene.
        if (battlePrep == null)
        {
            battlePrep = BattlePreparation.createInstance(objNGUIRoot.transform);
        }
        battlePrep.setTrainingData(nowMenu.trainingMenu);

        // sceneType moves to opponent selection before the list arrives, so the back key already
        // closes battle preparation.
        sceneType = TrainingDef.TrainingSceneType.BATTLE_PREP_FRIEND;

        //既に同じウィンドウであるなら、新しく取得する必要はない
        if (battlePrep.getFriendListExist())
        {
            // A friend list already loaded in battlePrep is reopened without a server call.
            battlePrep.openWindow(null);
        }
        else
        {
            //通信開始
            openCircleLoading(0.502f);
            // Otherwise a loading circle is shown and the support list is requested;
            // openBattlePrep handles the reply and hides the loader.
            WWWForm form = new WWWForm();
            webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "battle/supportlist", openBattlePrep, form);
        }

        header.startBackKey(TrainingDef.TITLE_NAME[(int)sceneType]);
        header.setExplanatory(TrainingDef.EXPLANATORY_NAME[(int)sceneType]);
    }
    //イベント版トレーニングデータの情報をサーバへ送る
    public void webCallBattleFriendList(EventTrainingData.EventTrainingMenuInfo menu)
    {
        // Same flow as the normal overload, for an event menu entry; here the header text is set
        // before the request.
        if (battlePrep == null)
        {
            battlePrep = BattlePreparation.createInstance(objNGUIRoot.transform);
        }
        battlePrep.setTrainingData(menu);

        sceneType = TrainingDef.TrainingSceneType.BATTLE_PREP_FRIEND;

        header.startBackKey(TrainingDef.TITLE_NAME[(int)sceneType]);
        header.setExplanatory(TrainingDef.EXPLANATORY_NAME[(int)sceneType]);

        //既に同じウィンドウであるなら、新しく取得する必要はない
        if (battlePrep.getFriendListExist())
        {
            battlePrep.openWindow(null);
        }
        else
        {
            //通信開始
            openCircleLoading(0.502f);
            WWWForm form = new WWWForm();
            webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "battle/supportlist", openBattlePrep, form);
        }
    }
    //動的切り替えを行うためのバトル用コールバック
    public void openBattlePrep(string text)
    {
        // The reply must be a JSON object with a "chara_list" array, which fills the opponent
        // list.
        Dictionary<string, object> data = Json.Deserialize(text) as Dictionary<string, object>;

        //対戦前の準備ウィンドウを開く
        battlePrep.openWindow(null);
        battlePrep.createFriendWindow((IList)data["chara_list"]);

        hideCircleLoading();
        // The colliders are turned on by a coroutine after the window opens.
        StartCoroutine(battlePrep.activeCollider());
    }

    //トレーニング開始
    public void tapBattlePrepFriend(FriendIcon obj)
    {
        // Ignored while battlePrep.isChanging is set, which eventlongTapCharaList does just before
        // leaving for a profile.
        if (!battlePrep.isChanging)
        {
            sceneType = TrainingDef.TrainingSceneType.BATTLE_PREP_TEAM;
            battlePrep.openTeam();

            //バトル用のチーム作成ウィンドウを開く
            //自分のチームリストから、現在位置したチームへ移動させる。無ければ何もしない
            int i = 0;
            // Turns to the page of the user's main team, counting pages in teamDataList order. If
            // no team matches, the page is left unchanged.
            foreach (var team in AppMgr.teamDataList)
            {
                if (team.teamNo == AppMgr.userData.mainTeamNo)
                {
                    battlePrep.setPage(i);
                    break;
                }
                ++i;
            }

            //対戦時にだけ使用するBGMを取得
            battlePrep.setBattleData(obj, nowAreaID, nowTrainingID, nowEventID, 0, battleBGMID);

            // Header shows the team selection titles once the team page is open.
            header.startBackKey(TrainingDef.TITLE_NAME[(int)sceneType]);
            header.setExplanatory(TrainingDef.EXPLANATORY_NAME[(int)sceneType]);
        }
    }

    //通常か、イベントを開く
    public bool openWindowType(TrainingDef.TrainingWindowType type)
    {
        // Returns whether the requested tab opened. Only the EVENT tab can fail, and it fails when
        // no event is open.
        bool result = false;


        //とりあえず呪文
        isEventNow = getEventTrainingOpen();
        // The event-open label is refreshed on every call. A guerrilla event, when
        // EventData.getGuerrilla(-1) returns one, replaces the text on both labels.
        eventOpenLabel.gameObject.SetActive(isEventNow);
        eventOpenLabel.text = TrainingDef.EVENT_OPEN_TEXT;
        eventOpenGrayLabel.text = TrainingDef.EVENT_OPEN_TEXT;

        if(EventData.getGuerrilla(-1).eventData != null)
        {
            eventOpenLabel.text = HeaderDef.FOOTER_EVENT_GUERRILLA_TXT;
            eventOpenGrayLabel.text = HeaderDef.FOOTER_EVENT_GUERRILLA_TXT;
        }

        switch (type)
        {
            //通常方式
            case TrainingDef.TrainingWindowType.NORMAL:
                // The "Off" sprite of the active tab is hidden and the other tab's is shown, so
                // the tab sprites mirror which window is active.
                areaWindowEvent.SetActive(false);
                areaWindowNormal.SetActive(true);
                tabSpriteEvent.enabled = true;
                tabSpriteNormal.enabled = false;
                nowEventID = 0;
                result = true;
                // Switching to normal clears the selected event, so later code reads the normal
                // training data.
                AppMgr.nowSelectedEventId = 0;
                break;
            //イベント
            case TrainingDef.TrainingWindowType.EVENT:

                if (isEventNow == false)
                {
                    TrainingPopUp popUp = TrainingPopUp.createInstance(objNGUIRoot, TrainingDef.POPUP_TITLE, "現在、イベントは開催期間外です。\n次回開催をお待ちください。");
                }
                else
                {
                    // nowAreaID is cleared for events, so tapTrainingMenu and tapBackBtn show menu
                    // names instead of an area name.
                    nowAreaID = 0;
                    areaWindowEvent.SetActive(true);
                    areaWindowNormal.SetActive(false);
                    tabSpriteEvent.enabled = false;
                    tabSpriteNormal.enabled = true;
                    result = true;
                }
                break;
        }

        return result;
    }


    /// <summary>
    /// True when the tutorial is cleared and at least one event's window strictly contains the
    /// current time. A null entry stops the scan and returns what was found up to that point.
    /// </summary>
    public static bool getEventTrainingOpen()
    {
        bool result = false;

        //チュートリアル中は閉じてます
        if (TutorialMgr.Instance.isCleared() == false)
            return result;

        foreach (var eventData in AppMgr.eventTrainingDataList.Values)
        {
            //NULL場合は閉じてます
            if (eventData == null)
                return result;

            if (eventData.startDate < AppMgr.nowDateTime && eventData.endDate > AppMgr.nowDateTime)
            {
                result = true;
            }
        }

        return result;
    }

    // ボタンタップ
    public void tapBtn()
    {
        //演出中はボタンが反応しないように選択数を絞る。
        if (sceneType == TrainingDef.TrainingSceneType.TRAINING)
        {
            // All button taps are ignored while a training is playing.
            return;
        }


        // Dispatches on the tapped button's GameObject name, so renaming a button in a prefab
        // silently disconnects it from its case here.
        switch (UIButton.current.name)
        {
            //エリア選択中に常時存在する戻るボタン
            case "BackBtn":
                tapBackBtn();
                break;

            //通常モード側の表示　通兆方式自体を切り替える
            case "NormalOn":
                openWindowType(TrainingDef.TrainingWindowType.NORMAL);
                break;

            //イベント側の表示　イベント方式全体を切り替える
            case "EventOn":
                openWindowType(TrainingDef.TrainingWindowType.EVENT);
                break;



            //練習開始ボタン
            case "TrainingStartBtn":
                // The start button does nothing while the character list is open.
                if (sceneType == TrainingDef.TrainingSceneType.CHARACTER_LIST_SELECT)//キャラ一覧表示中
                {
                    break;
                }

                // sceneType is set to TRAINING before tapStart, which makes tapBtn and
                // tapCharaIcon ignore taps while it plays.
                sceneType = TrainingDef.TrainingSceneType.TRAINING;
                actionCourtWindow.tapStart();
                break;

            //キャラ選択一覧を閉じる
            case "CharaListCloseBtn":
                // Closing the character list returns to character select. Only the title is
                // updated here, not the explanatory text.
                sceneType = TrainingDef.TrainingSceneType.CHARACTER_SELECT;
                header.startBackKey(TrainingDef.TITLE_NAME[(int)sceneType]);
                changeWindow.backWindow();
                break;


            // 練習報酬画面を閉じる
            case "EventRewardCloseBtn":
                // Closing the event reward popup also turns header collision off.
                eventRewardPopUp.closeWindow();
                header.collideEnableAll(false);
                break;

            //エリア選択へ戻る
            case "BackAreaBtn":
                // Recognised but does nothing.
                break;

            //練習へ
            case "NextTrainingBtn":
            case "BackTrainingMenuBtn":

                // Both buttons close the action window's event window and turn header collision
                // off.
                actionCourtWindow.closeEventWindow();
                header.collideEnableAll(false);
                break;

            //ショップ購入シーンに移動
            case "ShopBtn":
                changeScene(SurfDef.Scene.SCENE_PAYMENT);
                break;

            case "PopUpExplantoryCloseBtn":
                popUpExplanatory.closeWindow();
                break;

            case "APRecoverCancelBtn":
                header.closeAPWindow();
                break;

            default:
                break;

        }

    }

    // 名前順の並び替え
    private int CompareByName(Transform a, Transform b)
    {
        // Parses the 10-digit names given in createTraining and compares b with a, which gives
        // descending numeric order. E.g. "0000000003" sorts before "0000000001". A name that is
        // not a number makes int.Parse throw.
        int result = 0;
        result = int.Parse(b.name).CompareTo(int.Parse(a.name));
        return result;
    }

    //破棄するとき
    void OnDestroy()
    {
        // Sets the application frame rate to 30 when this scene is destroyed. The references are
        // dropped and the lists emptied.
        Application.targetFrameRate = 30;
        charaSelectWindow = null;
        actionCourtWindow = null;
        changeWindow = null;
        trainingTeam = null;
        sortStatusList = null;
        fieldWindow = null;
        battlePrep = null;
        popUpExplanatory = null;//なかったら作ってないケースは？
        areaList.Clear();
        teamCharaIconList.Clear();
        charaTextureList.Clear();
    }

    //使用報酬のアイコンをタップした時
    public void tapRewardIcon()
    {
        //着る前のシーンタイプ保存
        preSceneType = sceneType;
        // Opens the memory detail over the reward popup; tapBackBtn returns to the screen saved in
        // preSceneType.
        sceneType = TrainingDef.TrainingSceneType.REWARD_POPUP_DATEIL;
        header.collideEnableAll(true, false);
        header.startBackKey(TrainingDef.TITLE_NAME[(int)sceneType]);
        header.setExplanatory(TrainingDef.EXPLANATORY_NAME[(int)sceneType]);

        // Any earlier detail window is destroyed so only one exists at a time.
        if (rewardMemoryDetail != null)
        {
            Destroy(rewardMemoryDetail.gameObject);
        }

        rewardMemoryDetail = MemoryListDetail.createInstance(objNGUIRoot.transform, MemoryDef.DETAIL_WINDOW_CREATE_POSITION, false);
        rewardMemoryDetail.gameObject.SetActive(true);
        // Shows whichever memory reward was stored last by tapTrainingReward or tapAreaRewardBtn.
        rewardMemoryDetail.setDetailData(rewardMemorydata, true, false, true);
        rewardMemoryDetail.openWindow();
    }

    //イベントランキングポップアップ開く様
    public void eventlongTapRankingDeteil(EventTrainingRankingDetail detailIcon)
    {
        // The user's own entry opens their own profile; any other entry loads that user's profile
        // by ID.
        if (detailIcon.charaIcon.userId == AppMgr.userData.userID)
        {
            //自身のデータ
            ProfileMgr.setMyData();
        }
        else
        {
            ProfileMgr.setUserData(detailIcon.charaIcon.userId);
        }

        objSound.PlaySE(SurfDef.SE.BUTTON_OK, true);
        changeScene(SurfDef.Scene.SCENE_PROFILE);
    }

    //"eventTrainingGridList";の上位版
    public void eventlongTapCharaList(FriendIcon friendIcon)
    {
        // isChanging is set before leaving, so tapBattlePrepFriend ignores taps during the scene
        // change.
        if (battlePrep != null)
        {
            battlePrep.isChanging = true;
        }

        if (friendIcon.getFriendId() == AppMgr.userData.userID)
        {
            //自身のデータ
            ProfileMgr.setMyData();
        }
        else
        {
            ProfileMgr.setUserData(friendIcon.getFriendId());
        }

        objSound.PlaySE(SurfDef.SE.BUTTON_OK, true);
        changeScene(SurfDef.Scene.SCENE_PROFILE);
    }

    //報酬ボタンの有効・無効を切り替える
    private void RewardBtnChangeActive(TrainingDef.RewardIconButtonActive rewardIconType, bool isActive)
    {
        // Picks the button list for the given group. Unknown groups and empty lists return without
        // changes.
        List<UIButton> targetList = null;
        switch (rewardIconType)
        {
            case TrainingDef.RewardIconButtonActive.NORMAL_AREA:
                // Iterates over a copy of the chosen list.
                targetList = new List<UIButton>(areaRewardBtnList);
                break;
            case TrainingDef.RewardIconButtonActive.NORMAL_MENU:
                targetList = new List<UIButton>(menuRewardBtnList);
                break;
            case TrainingDef.RewardIconButtonActive.EVENT_TRAINING:
                targetList = new List<UIButton>(eventTrainingRewardBtnList);
                break;

            default:
                break;
        }

        if (targetList == null || targetList.Count <= 0) return;
        foreach(UIButton rewardButton in targetList)
        {
            // Disabling the UIButton component stops its clicks while the object stays visible.
            rewardButton.enabled = isActive;
        }
    }

    /// <summary>
    /// プレゼント箱押した時に呼ばれる処理です。
    /// </summary>
    private void pushPresentBoxBtn()
    {
        // The current header texts and screen are saved first, so closing the box can restore them
        // exactly.
        header.preExplanatoryText = header.explanatoryLabel.text;
        header.preTitleText = header.titleLabel.text;
        header.presentBox.openWindow();
        preSceneType = sceneType;
        sceneType = TrainingDef.TrainingSceneType.PRESENT_BOX;
    }

    /// <summary>
    /// Runs when the present box reports that it has no presents: it updates the balloon, closes
    /// the window and restores the saved screen and header text.
    /// </summary>
    private void presentNoPopupCloseEvent()
    {
        header.presentBox.updateBalloon();
        header.presentBox.closePresnetWindow();
        sceneType = preSceneType;
        changeWindow.updateCharacterList();
        header.startBackKey(header.preTitleText);
        header.setExplanatory(header.preExplanatoryText);
    }

    /// <summary>
    /// Rebuilds the special-boost marquee for the selected event. It is hidden first, and shown
    /// again only when there is a message to show.
    /// </summary>
    public void specialMarqueeSetting()
    {
        marqueeSpecialText.gameObject.SetActive(false);
        marqueeSpecialText.textLabel.text = string.Empty;

        bool isActiveEvent = false;
        // isActiveEvent records whether any owned memory has an effect for the selected event,
        // whether or not it is on the team.
        foreach (var memory in AppMgr.memoryDataList.Values)
        {
            float effect = 0;
            if (memory.specialEffectRateList.TryGetValue(AppMgr.nowSelectedEventId, out effect))
            {
                isActiveEvent = true;
            }
        }

        float isSpecialFlag = 0;
        string messageCharacterData = string.Empty;
        // Sums the team's memory effects for the selected event and lists each boosted member,
        // e.g. two members with 1.5 and 0.5 give 2.0 and two bracketed names.
        foreach (int charaID in trainingTeam.memberIDList.Values)
        {
            CharaData charaData = null;
            if (!AppMgr.charaDataList.TryGetValue(charaID, out charaData))
                continue;

            float charaTotal = 0;
            foreach (int memoryID in charaData.MemoryIDList)
            {
                MemoryData memory = null;
                if (!AppMgr.memoryDataList.TryGetValue(memoryID, out memory))
                    continue;

                float memoryEffect = 0;
                if (memory.specialEffectRateList.TryGetValue(AppMgr.nowSelectedEventId, out memoryEffect))
                    charaTotal += memoryEffect;
            }

            if (charaTotal > 0)
            {
                isSpecialFlag += charaTotal;
                messageCharacterData += string.Format("「{0}」", charaData.familyName + " " + charaData.firstName);
            }
        }

        // A boosted team scrolls the names and the total multiplier, with SP_TRAINING using its
        // own format string. The selected event must exist in eventTrainingDataList here.
        if (messageCharacterData != string.Empty)
        {
            switch ((EventData.EventType)AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].eventType)
            {
                case EventData.EventType.SP_TRAINING:
                    marqueeSpecialText.textLabel.text = "[3B3B3BFF]" + messageCharacterData;
                    marqueeSpecialText.textLabel.text += string.Format(TrainingDef.EVENT_MARQUEE_SP_TRAINING, isSpecialFlag);
                    marqueeSpecialText.startMarquee();
                    break;

                default:
                    marqueeSpecialText.textLabel.text = "[3B3B3BFF]" + messageCharacterData;
                    marqueeSpecialText.textLabel.text += string.Format("特殊ブースト発動中!! 獲得部活日誌Pt[C41F00]{0}倍中!![3B3B3BFF]", isSpecialFlag);
                    marqueeSpecialText.startMarquee();
                    break;
            }

        }
        else if (isActiveEvent == true)
        {
            // If boost memories exist but none is on the team, a fixed notice is shown without
            // scrolling. If no memory has an effect, the marquee stays hidden.
            marqueeSpecialText.textLabel.text = "[3B3B3BFF]特殊ブーストが発動するメモリーがチームにセットされていません。";
            marqueeSpecialText.nonMoveMarquee();
        }
    }

    /// <summary>
    /// Enables or disables the fever button, and tints its first child widget white when enabled or
    /// gray when disabled.
    /// </summary>
    public void setFeverBtnEnabled(bool enabled) {
        feverBtn.enabled = enabled;
        Color targetColor = Color.white;
        if (!enabled) {
            targetColor = Color.gray;
        }
        feverBtn.transform.GetChild(0).GetComponent<UIWidget>().color = targetColor;
    }

    public struct CharaChibiInfo
    {
        public int charaID;
        public TrainingDef.TrainingCharaActionType actionType;
        public TrainingDef.CharacterDirection direction;
        public Vector2 position;
        public float delay;
    }
    public struct trainingExpInfo
    {
        public int userCharaID;
        public int newCharaLv;
        public int newCharaExp;
        public int newBondsLv;
        public int newBondsExp;
        public int newNextBondsExp;
        public int newNextCharaExp;
        public int wasBondsLv;
        public int wasBondsExp;
        public int wasNextBondsExp;
        public int wasCharaLv;
        public int wasCharaExp;
        public int wasNextCharaExp;
    }
}

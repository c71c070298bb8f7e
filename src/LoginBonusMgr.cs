/*
 * Runs the login bonus screen. createInstance builds it from a server dictionary and switches the
 * scene's 3D camera to login-bonus settings. The screen stamps today's reward, shows a character
 * with speech windows and reward popups, then fades out and restores the camera. Up to three bonus
 * kinds (NORMAL, EVENT, COMEBACK) share per-state arrays indexed by LoginBonusState, and
 * bonusState picks the active one. Each step hands control to the next through tween onFinished
 * callbacks and tap events, named by method string: ProductionStart, EventTweenEndStamp,
 * EventTapScreenFirst, EventTweenEndLive2D, EventTweenEndPopUp, EventTweenEndCharaToday,
 * EventTapScreenSecond, EventTweenEndTodayPopUp, waitTimeCallBack, EventTweenEndPopUpNext,
 * EventTweenEndCharaNext, then EventTapScreenNext. EventTapScreenNext moves from COMEBACK to
 * NORMAL to EVENT, or fades out; callers can poll checkLive2DLoaded and checkLoginBonusEnd.
 */
using MiniJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BounsIconState = LoginBonusDef.BounsIconState;
using BounsRewardType = LoginBonusDef.BounsRewardType;
using Camera3DStruct = LoginBonusDef.Camera3DStruct;
using Live2DState = LoginBonusDef.Live2DState;
using LoginBonusData = LoginBonusDef.LoginBonusData;
using LoginBonusState = LoginBonusDef.LoginBonusState;

/// <summary>
/// Several steps are wired to private methods by name through EventDelegate strings, so renaming
/// any of these methods silently breaks the chain.
/// </summary>
public class LoginBonusMgr : MonoBehaviour
{
    //ID指定したやつら
    public ABSprite[] titleLabels;
    /// <summary>
    /// Indexed by LoginBonusState; initUI rewrites the EVENT and COMEBACK entries from each bonus's
    /// expansion info.
    /// </summary>
    public ABSprite[] bgLabels;
    //背景
    public UITexture TextureBG;

    /// <summary>
    /// Disabled in Awake; each step of the flow replaces its tap event and toggles its label.
    /// </summary>
    public LoginBonusScreenTap tapPanelButton;
    /// <summary>
    /// These four are taken from the stamped icon in ProductionStart so EventTweenEndStamp can tint
    /// them once the stamp lands.
    /// </summary>
    private UISprite bonusIconSprite;
    private ABSprite bonusMemoryBG;
    private ABSprite bonusMemoryRarity;
    private UITexture bounsMemoryTexture;
    public TweenAlpha tweenAlpha;

    /// <summary>
    /// Starts as COMEBACK so a comeback bonus plays first; initUI drops to NORMAL when no comeback
    /// data exists.
    /// </summary>
    private LoginBonusDef.LoginBonusState bonusState = LoginBonusState.COMEBACK;

    private GameObject live2DCharacterObj;

    private LAppModel live2dModel;
    public GameObject live2DObj;
    /// <summary>
    /// For NORMAL this holds the server's end_count and is compared with each icon's day_num; for
    /// EVENT and COMEBACK it holds login_count and is compared with the 1-based position in the
    /// list.
    /// </summary>
    private int[] loginCount = new int[(int)LoginBonusState.MAX];

    private string[] todayText = new string[(int)LoginBonusState.MAX];
    private string[] nextText = new string[(int)LoginBonusState.MAX];

    /// <summary>
    /// Today's reward per state. A NORMAL sprite_id of 0 hides the whole screen, and a count of 0
    /// turns EVENT or COMEBACK off.
    /// </summary>
    private LoginBonusData[] bounsData = new LoginBonusData[(int)LoginBonusState.MAX];
    /// <summary>
    /// Tomorrow's reward per state; a count of 0 makes waitTimeCallBack skip the "next" popup and
    /// go straight to EventTapScreenNext.
    /// </summary>
    private LoginBonusData[] nextBounsData = new LoginBonusData[(int)LoginBonusState.MAX];

    /// <summary>
    /// One board tween per state. Playing one forward and the previous one in reverse swaps the
    /// visible board when the state changes.
    /// </summary>
    public TweenScale[] loginBonusBordTween = new TweenScale[(int)LoginBonusState.MAX];
    /// <summary>
    /// Slides the character in for today's reward, and slides it back out when EventTapScreenNext
    /// changes state.
    /// </summary>
    public TweenPosition live2DTween;

    private GameObject Live2DTextWindow;

    public UIPanel popUpPanel;
    /// <summary>
    /// Holds only the most recently created popup; each CreateLoginPopUp call overwrites it, so
    /// later steps tween and destroy only the newest one.
    /// </summary>
    private GameObject loginBonusPopUpObj;

    /// <summary>
    /// Every popup ever created, walked by hideItemPopup. Entries destroyed elsewhere compare equal
    /// to null under Unity's equality and are skipped.
    /// </summary>
    private List<GameObject> loginBonusPopupList = new List<GameObject>();

    private TweenScale stampTweenScale;
    private TweenAlpha stampTweenAlpha;

    /// <summary>
    /// TODAY and NEXT are one-frame requests that Update consumes and turns back into WAIT.
    /// </summary>
    private Live2DState live2DState;

    private Camera camera3D;

    /// <summary>
    /// Snapshot of the camera's position, clear flags and field of view, taken before the login
    /// settings overwrite them; HOME restores from it.
    /// </summary>
    private Camera3DStruct cameraDataBefore;

    private GameObject objNGUIRoot;

    /// <summary>
    /// Set at the end of CreateLive2D; stays false if initUI returns early for a missing normal
    /// bonus.
    /// </summary>
    private bool isLive2DLoaded = false;

    /// <summary>
    /// Stays true until FadeOutEnd finishes tearing down the screen.
    /// </summary>
    private bool isLoginBonusNow = true;

    /// <summary>
    /// Whether each state has usable data. EventTapScreenNext reads the EVENT entry, and initUI
    /// reads the COMEBACK entry to choose the starting state.
    /// </summary>
    private bool[] isLoginBonus = new bool[(int)LoginBonusState.MAX];

    // ボイス
    private ASSET voiceAsset1 = new ASSET();

    /// <summary>
    /// The five clips below are downloaded one after another in CreateLive2D and played at the
    /// speech steps.
    /// </summary>
    private ASSET voiceAsset2 = new ASSET();

    private ASSET voiceAssetComeBackToday = new ASSET();
    private ASSET voiceAssetComeBackItem = new ASSET();
    private ASSET voiceAssetComeBackNext = new ASSET();

    private AudioClip voiceAudio1;

    private AudioClip voiceAudio2;

    private AudioClip voiceAudioComeBackToday;

    private AudioClip voiceAudioComeBackItem;

    private AudioClip voiceAudioComeBackNext;

    //背景
    private ASSET BGAsset = new ASSET();

    //記憶背景
    private List<ASSET> rewardMemoryList = new List<ASSET>();

    /// <summary>
    /// Parallel to rewardMemoryList: entry i of this list loads the texture described by entry i of
    /// that list.
    /// </summary>
    private List<LoginBonusIcon> rewardMemoryIconList = new List<LoginBonusIcon>();

    //通常
    private Dictionary<int, LoginBonusIcon> loginBonusIconList = new Dictionary<int, LoginBonusIcon>();

    /// <summary>
    /// Normal icons fill the first-tab parents in order, then the second-tab parents; any further
    /// icons stay under this object.
    /// </summary>
    public List<GameObject> loginBonusFirtsTabParent = new List<GameObject>();
    public List<GameObject> loginBonusSecondTabParent = new List<GameObject>();
    /// <summary>
    /// These three lists are indexed by the server's week_count to highlight the current week's
    /// tab.
    /// </summary>
    public List<ABSprite> loginBonusWeekTabList = new List<ABSprite>();
    public List<ABSprite> loginBonusWeekTabLabelBGList = new List<ABSprite>();
    public List<GameObject> loginBonusWeekTabEffectList = new List<GameObject>();

    //イベント
    public GameObject bonusIconGridEvent;

    public UILabel eventScheduleLabel;

    /// <summary>
    /// Keyed by zero-based position in the event list, not by day_num.
    /// </summary>
    private Dictionary<int, LoginBonusIcon> eventLoginBonusIconList = new Dictionary<int, LoginBonusIcon>();

    //カムバック
    public GameObject bonusIconGridComeBack;

    /// <summary>
    /// Keyed by zero-based position like the event dictionary.
    /// </summary>
    private Dictionary<int, LoginBonusIcon> comeBackLoginBonusIconList = new Dictionary<int, LoginBonusIcon>();

    /// <summary>
    /// Extra comeback message shown once after today's message; EventTapScreenSecond sets it to
    /// null after showing it, so the next tap takes the normal path.
    /// </summary>
    private string comeBackItemExplanatory = string.Empty;

    /// <summary>
    /// When an entry is non-null, EventTapScreenFirst plays that state's story instead of sliding
    /// the character in.
    /// </summary>
    private IDictionary[] storyData = new IDictionary[(int)LoginBonusState.MAX];

    /// <summary>
    /// Players are created in initUI with this component as their message target.
    /// </summary>
    private StoryPlayer[] storyPlayer = new StoryPlayer[(int)LoginBonusState.MAX];

    // NGUIオブジェクトの生成
    public static LoginBonusMgr createInstance(GameObject _parentObj, IDictionary _serverData)
    {
        // The order matters: find3DCamera must snapshot the camera before set3DCameraType
        // overwrites it, and initUI may deactivate the object if there is no normal bonus.
        LoginBonusMgr launch = Instantiate<LoginBonusMgr>(Resources.Load<LoginBonusMgr>("Prefab/LoginBonus/LoginBonusPanel"));

        launch.objNGUIRoot = _parentObj;

        launch.gameObject.transform.parent = _parentObj.transform;
        // Scale is reset to 1 after reparenting so the panel is not scaled by the parent's
        // transform.
        launch.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);

        //ログインのためのカメラ設定変えたい
        launch.find3DCamera();
        //ログインのためのカメラ設定に変更
        launch.set3DCameraType(LoginBonusDef.Camera3DType.LOGIN_BONUS);

        //サーバーから持ってきたデータを代入
        launch.initUI(_serverData);

        return launch;
    }

    private void find3DCamera()
    {
        // Looks the camera up by object name; the snapshot below is what HOME later restores.
        camera3D = GameObject.Find("3DCamera").transform.GetComponent<Camera>();

        cameraDataBefore.position = camera3D.gameObject.transform.localPosition;
        cameraDataBefore.clearFlag = camera3D.clearFlags;
        cameraDataBefore.fieldView = camera3D.fieldOfView;
    }

    private void set3DCameraType(LoginBonusDef.Camera3DType _type)
    {
        // HOME restores the saved snapshot, and LOGIN_BONUS applies the LoginBonusDef constants;
        // any other value leaves the camera unchanged.
        switch (_type)
        {
            case LoginBonusDef.Camera3DType.HOME:
                camera3D.gameObject.transform.localPosition = cameraDataBefore.position;
                camera3D.clearFlags = cameraDataBefore.clearFlag;
                camera3D.fieldOfView = cameraDataBefore.fieldView;
                break;

            case LoginBonusDef.Camera3DType.LOGIN_BONUS:
                camera3D.gameObject.transform.localPosition = LoginBonusDef.CAMERA3D_LOCAL_POS;
                camera3D.clearFlags = LoginBonusDef.CAMERA3D_CLEAR_FLAG;
                camera3D.fieldOfView = LoginBonusDef.CAMERA3D_FIELD_VIEW;
                break;
        }
    }

    private void Awake()
    {
        // Taps stay off until the flow enables them.
        tapPanelButton.enabled = false;
    }

    public void showItemPopupNow()
    {
        // Builds a new popup for the current state's today reward each time it is called, with no
        // finish callback name.
        CreateLoginPopUp(bounsData[(int)bonusState], LoginBonusDef.TODAY_POPUP_TITLE, null);
    }

    public void showItemPopupNext()
    {
        // Same as showItemPopupNow but for tomorrow's reward, passing "Update" as the method name
        // the popup's tween calls on finish.
        CreateLoginPopUp(nextBounsData[(int)bonusState], LoginBonusDef.NEXT_POPUP_TITLE, "Update");
    }

    public void hideItemPopup()
    {
        // Plays each popup's scale tween in reverse. The final true registers the destroy handler
        // as one-shot, so it runs once, when that tween ends.
        foreach (GameObject child in loginBonusPopupList)
        {
            // Copied into a local so each lambda captures its own popup rather than the shared
            // loop variable.
            GameObject popup = child;
            if (popup != null)
            {
                var tweenScale = popup.GetComponent<TweenScale>();

                EventDelegate.Add(tweenScale.onFinished, () =>
                {
                    //破棄
                    DestroyImmediate(popup);
                }, true);

                tweenScale.PlayReverse();
            }
        }
    }

    public void nextProduction()
    {
        // Public entry to the same state switch or fade-out that a tap runs after the "next"
        // message.
        EventTapScreenNext();
    }

    private void Update()
    {
        // A TODAY or NEXT request shows the tap label once: TODAY uses tap sprite 1 and NEXT uses
        // tap sprite 0. Then the state returns to WAIT so this block does not run again next
        // frame.
        switch (live2DState)
        {
            case Live2DState.TODAY:
            case Live2DState.NEXT:

                tapPanelButton.setSpriteName(SurfDef.TAP_SPRITE[1]);

                if (live2DState == Live2DState.NEXT)
                {
                    tapPanelButton.setSpriteName(SurfDef.TAP_SPRITE[0]);
                }

                tapPanelButton.setLabelActive(true);

                live2DState = Live2DState.WAIT;
                break;
        }

        //リップシンク設定
        if (live2dModel != null)
        {
            // Every frame after the model loads, lip sync follows the voice audio source, so
            // spoken clips move the mouth.
            live2dModel.lipSyncFlag = true;
            live2dModel.SetLipValue(AppMgr.getSceneBaseManager().objSound.VOsource, 0.5f);
        }
    }

    private void initUI(IDictionary _serverData)
    {
        var sceneManager = AppMgr.getSceneBaseManager();

        // NORMAL data comes from top-level keys. The event and comeback blocks below read their
        // own nested dictionaries with the same layout.
        loginCount[(int)LoginBonusState.NORMAL] = System.Convert.ToInt32(_serverData["end_count"]);

        todayText[(int)LoginBonusState.NORMAL] = (string)_serverData["today_text"];
        nextText[(int)LoginBonusState.NORMAL] = (string)_serverData["next_text"];

        // Holds week_count and the per-day bonus_list used to build the normal icons.
        IDictionary bonusClist = (IDictionary)_serverData["bouns_list"];

        bounsData[(int)LoginBonusState.NORMAL] = packageBonusItemData((IDictionary)_serverData["today_bonus_data"]);
        nextBounsData[(int)LoginBonusState.NORMAL] = packageBonusItemData((IDictionary)_serverData["next_bonus_data"]);

        // 周ごとに進む度に吸着エフェクト変化
        int week_count = System.Convert.ToInt32(bonusClist["week_count"]);

        // week_count must be a valid index into all three week-tab lists, or this throws.
        loginBonusWeekTabList[week_count].spriteName = "week_tab_magnet_01";
        loginBonusWeekTabLabelBGList[week_count].color = new Color(255, 251, 182);
        loginBonusWeekTabEffectList[week_count].SetActive(true);

        isLoginBonus[0] = false;

        //アイコンを生成
        int count = 1;
        //一日ごとのアイコンをセット
        foreach (IDictionary bonusData in (IList)bonusClist["bonus_list"])
        {
            var iconParent = gameObject;
            if (loginBonusFirtsTabParent.Count > (count - 1))
            {
                iconParent = loginBonusFirtsTabParent[(count - 1)];
            }
            else if (loginBonusFirtsTabParent.Count + loginBonusSecondTabParent.Count > (count - 1))
            {
                iconParent = loginBonusSecondTabParent[count - loginBonusFirtsTabParent.Count - 1];
            }

            LoginBonusIcon bonusIcon = LoginBonusIcon.createInstance(iconParent.transform);

            // ICON_DEPTH is indexed by position, so its length caps how many normal icons can be
            // built.
            bonusIcon.setSpriteDepth(LoginBonusDef.ICON_DEPTH[count - 1]);

            //何日の報酬か（仮）
            int dayNum = System.Convert.ToInt32(bonusData["day_num"]);

            bonusIcon.setNo(dayNum);

            //すでに受け取っているスタンプを赤色に
            if (dayNum < loginCount[(int)LoginBonusState.NORMAL])
            {
                bonusIcon.setState(BounsIconState.ACHIEVED);
            }

            //アイテムか記憶か
            BounsRewardType type = (BounsRewardType)System.Convert.ToInt32(bonusData["reward_type"]);

            //報酬ID(蓄積するもの)
            int rewardID = System.Convert.ToInt32(bonusData["reward_id"]);
            int rewardCount = System.Convert.ToInt32(bonusData["reward_count"]);

            //名前
            string itemName = (string)bonusData["reward_name"];

            bonusIcon.setItemValue(itemName, rewardCount);

            //辞書に登録しておく
            loginBonusIconList.Add(dayNum, bonusIcon);

            //背景をセット
            bonusIcon.setIconBG((System.Convert.ToInt32(bonusData["bg_id"])));

            // Only replaced and used in the MEMORY branch.
            ASSET assetData = new ASSET();

            // ITEM icons get their sprite now. MEMORY icons only record an asset descriptor, and
            // CreateLive2D loads their textures later; any other type gets neither.
            switch (type)
            {
                case LoginBonusDef.BounsRewardType.ITEM:

                    //アイテムならIDを入れる
                    bonusIcon.setSpriteId(rewardID);
                    break;

                case LoginBonusDef.BounsRewardType.MEMORY:

                    MemoryData memoryData = new MemoryData();

                    memoryData.masterMemoryID = rewardID;
                    memoryData.rarity = System.Convert.ToInt32(bonusData["reward_rarity"]);

                    bonusIcon.setMemoryRarity(memoryData.rarity);

                    //添付テクスチャを設定
                    assetData = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_S, memoryData, -1);

                    //リストに受け皿を追加
                    rewardMemoryList.Add(assetData);

                    //リストに追加
                    rewardMemoryIconList.Add(bonusIcon);
                    break;
            }

            count++;
        }

        // 通常のボーナスないとき終了
        if (bounsData[(int)LoginBonusState.NORMAL].sprite_id == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        // イベントログインボーナス(存在しないなら null)
        IDictionary eventClist = null;
        // The key may be missing or hold null; both leave eventClist null and the event state off.
        if (_serverData.Contains("event_bonus_data") && (_serverData["event_bonus_data"] != null))
        {
            eventClist = (IDictionary)_serverData["event_bonus_data"];
        }

        isLoginBonus[(int)LoginBonusState.EVENT] = false;

        if (eventClist != null)
        {
            isLoginBonus[(int)LoginBonusState.EVENT] = true;

            //イベント文言
            eventScheduleLabel.text = (string)eventClist["schedule"];

            //イベントログインカウント
            loginCount[(int)LoginBonusState.EVENT] = System.Convert.ToInt32(eventClist["login_count"]);

            //イベント通常ログインボーナス
            var bonusList = (IList)(eventClist["event_login_bonus"]);

            todayText[(int)LoginBonusState.EVENT] = (string)eventClist["event_today_text"];
            nextText[(int)LoginBonusState.EVENT] = (string)eventClist["event_next_text"];

            bounsData[(int)LoginBonusState.EVENT] = packageBonusItemData((IDictionary)eventClist["event_today_bonus"]);
            nextBounsData[(int)LoginBonusState.EVENT] = packageBonusItemData((IDictionary)eventClist["event_next_bonus"]);

            //アイコンを生成
            count = 1;
            //一日ごとのアイコンをセット
            foreach (IDictionary bonusData in bonusList)
            {
                // Each event icon goes under grid child count-1, so the grid needs at least as
                // many children as there are entries.
                LoginBonusIcon bonusIcon = LoginBonusIcon.createInstance(
                    bonusIconGridEvent.transform.GetChild(count - 1));

                // Event icons are numbered by list position, not by a server day number.
                bonusIcon.setNo(count);

                //すでに受け取っているスタンプを赤色に
                if (count < loginCount[(int)LoginBonusState.EVENT])
                {
                    bonusIcon.setState(BounsIconState.ACHIEVED);
                }

                //アイテムか記憶か
                BounsRewardType type = (BounsRewardType)System.Convert.ToInt32(bonusData["reward_type"]);

                //報酬ID(蓄積するもの)
                int rewardID = System.Convert.ToInt32(bonusData["reward_id"]);
                int rewardCount = System.Convert.ToInt32(bonusData["reward_count"]);

                //名前
                string itemName = (string)bonusData["reward_name"];

                bonusIcon.setItemValue(itemName, rewardCount);

                //背景をセット
                bonusIcon.setIconBG((System.Convert.ToInt32(bonusData["bg_id"])));

                ASSET assetData = new ASSET();

                switch (type)
                {
                    case LoginBonusDef.BounsRewardType.ITEM:

                        //アイテムならIDを入れる
                        bonusIcon.setSpriteId(rewardID);
                        break;

                    case LoginBonusDef.BounsRewardType.MEMORY:

                        MemoryData memoryData = new MemoryData();

                        memoryData.masterMemoryID = rewardID;
                        memoryData.rarity = System.Convert.ToInt32(bonusData["reward_rarity"]);

                        bonusIcon.setMemoryRarity(memoryData.rarity);

                        //添付テクスチャを設定
                        assetData = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_S, memoryData, -1);

                        //リストに受け皿を追加
                        rewardMemoryList.Add(assetData);

                        //リストに追加
                        rewardMemoryIconList.Add(bonusIcon);
                        break;
                }

                eventLoginBonusIconList.Add((count - 1), bonusIcon);
                count++;
            }

            // イベントログインのデータないとき
            if (bounsData[(int)LoginBonusState.EVENT].count == 0)
            {
                isLoginBonus[(int)LoginBonusState.EVENT] = false;
            }

            // 拡張情報
            if (eventClist.Contains("expantion_info"))
            {
                IDictionary eventExpData = (IDictionary)eventClist["expantion_info"];

                //イベントログインの背景とタイトルを変更
                int bgId = System.Convert.ToInt32(eventExpData["bg_id"]);
                int titleId = System.Convert.ToInt32(eventExpData["title_id"]);

                // An id above 0 appends "_" and two digits: bg_id 3 gives the prefix plus "_03",
                // while 0 or below uses the bare prefix.
                bgLabels[(int)LoginBonusState.EVENT].spriteName =
                    LoginBonusDef.BG_SPRITE_NAME_PREFFIX + (bgId <= 0 ? string.Empty : "_" + bgId.ToString("00"));

                titleLabels[(int)LoginBonusState.EVENT].spriteName =
                    LoginBonusDef.TITLE_SPRITE_NAME_PREFFIX + (titleId <= 0 ? string.Empty : "_" + titleId.ToString("00"));

                // Resizes the sprites to the new images' native pixel size.
                bgLabels[(int)LoginBonusState.EVENT].MakePixelPerfect();
                titleLabels[(int)LoginBonusState.EVENT].MakePixelPerfect();

                // ストーリーデータ
                if (eventExpData.Contains("story_data"))
                {
                    // Event story data arrives as a dictionary, unlike the comeback story data
                    // below, which arrives as JSON text.
                    storyData[(int)LoginBonusState.EVENT] = (IDictionary)eventExpData["story_data"];

                    storyPlayer[(int)LoginBonusState.EVENT] =
                        StoryPlayer.simplePlay(sceneManager, storyData[(int)LoginBonusState.EVENT], LoginBonusDef.STORY_PLAYER_PREFAB_NAME, LoginBonusDef.PLAYER_PANEL_DEPTH, null);
                    // Sets this component as the player's message target.
                    storyPlayer[(int)LoginBonusState.EVENT].messageTarget = this;
                }
            }
        }

        // カムバックログインボーナス(存在しないなら null)
        IDictionary comeBackClist = null;
        if (_serverData.Contains("come_back_bonus_data") && _serverData["come_back_bonus_data"] != null)
        {
            comeBackClist = (IDictionary)_serverData["come_back_bonus_data"];
        }

        //描画
        isLoginBonus[(int)LoginBonusState.COMEBACK] = false;

        if (comeBackClist != null)
        {
            isLoginBonus[(int)LoginBonusState.COMEBACK] = true;
            // カムバックログインカウント
            loginCount[(int)LoginBonusState.COMEBACK] = System.Convert.ToInt32(comeBackClist["login_count"]);

            // カムバック通常ログインボーナス
            var bonusList = (IList)(comeBackClist["event_login_bonus"]);

            todayText[(int)LoginBonusState.COMEBACK] = (string)comeBackClist["event_today_text"];
            nextText[(int)LoginBonusState.COMEBACK] = (string)comeBackClist["event_next_text"];

            // カムバック終了演出
            comeBackItemExplanatory = (string)comeBackClist["explanatory"];

            bounsData[(int)LoginBonusState.COMEBACK] = packageBonusItemData((IDictionary)comeBackClist["event_today_bonus"]);
            nextBounsData[(int)LoginBonusState.COMEBACK] = packageBonusItemData((IDictionary)comeBackClist["event_next_bonus"]);


            //アイコンを生成
            count = 1;
            //一日ごとのアイコンをセット
            foreach (IDictionary bonusData in bonusList)
            {
                LoginBonusIcon bonusIcon = LoginBonusIcon.createInstance(
                    bonusIconGridComeBack.transform.GetChild(count - 1));
                bonusIcon.setNo(count);

                //すでに受け取っているスタンプを赤色に
                if (count < loginCount[(int)LoginBonusState.COMEBACK])
                {
                    bonusIcon.setState(BounsIconState.ACHIEVED);
                }

                //アイテムか記憶か
                BounsRewardType type = (BounsRewardType)System.Convert.ToInt32(bonusData["reward_type"]);

                //報酬ID(蓄積するもの)
                int rewardID = System.Convert.ToInt32(bonusData["reward_id"]);
                int rewardCount = System.Convert.ToInt32(bonusData["reward_count"]);

                //名前
                string itemName = (string)bonusData["reward_name"];

                bonusIcon.setItemValue(itemName, rewardCount);

                //背景をセット
                bonusIcon.setIconBG((System.Convert.ToInt32(bonusData["bg_id"])));

                ASSET assetData = new ASSET();

                switch (type)
                {
                    case LoginBonusDef.BounsRewardType.ITEM:

                        //アイテムならIDを入れる
                        bonusIcon.setSpriteId(rewardID);
                        break;

                    case LoginBonusDef.BounsRewardType.MEMORY:

                        MemoryData memoryData = new MemoryData();

                        memoryData.masterMemoryID = rewardID;
                        memoryData.rarity = System.Convert.ToInt32(bonusData["reward_rarity"]);

                        bonusIcon.setMemoryRarity(memoryData.rarity);

                        //添付テクスチャを設定
                        assetData = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_S, memoryData, -1);

                        //リストに受け皿を追加
                        rewardMemoryList.Add(assetData);

                        //リストに追加
                        rewardMemoryIconList.Add(bonusIcon);
                        break;
                }

                // Keyed by zero-based position; ProductionStart reads key login_count-1.
                comeBackLoginBonusIconList.Add((count - 1), bonusIcon);
                count++;
            }

            // カムバックログインのデータないとき
            if (bounsData[(int)LoginBonusState.COMEBACK].count == 0)
            {
                isLoginBonus[(int)LoginBonusState.COMEBACK] = false;
            }

            // 拡張情報
            if (comeBackClist.Contains("expantion_info"))
            {
                IDictionary eventExpData = (IDictionary)comeBackClist["expantion_info"];

                //カムバックログインの背景とタイトルを変更
                int bgId = System.Convert.ToInt32(eventExpData["bg_id"]);
                int titleId = System.Convert.ToInt32(eventExpData["title_id"]);

                bgLabels[(int)LoginBonusState.COMEBACK].spriteName =
                    LoginBonusDef.BG_SPRITE_NAME_PREFFIX + (bgId <= 0 ? string.Empty : "_" + bgId.ToString("00"));

                titleLabels[(int)LoginBonusState.COMEBACK].spriteName =
                    LoginBonusDef.TITLE_SPRITE_NAME_PREFFIX + (titleId <= 0 ? string.Empty : "_" + titleId.ToString("00"));

                bgLabels[(int)LoginBonusState.COMEBACK].MakePixelPerfect();
                titleLabels[(int)LoginBonusState.COMEBACK].MakePixelPerfect();

                // ストーリーデータ
                if (eventExpData.Contains("story_data"))
                {
                    // Parsed with MiniJSON; the as-cast yields null when the text is not a JSON
                    // object.
                    storyData[(int)LoginBonusState.COMEBACK] = Json.Deserialize(System.Convert.ToString(eventExpData["story_data"])) as Dictionary<string, object>;

                    storyPlayer[(int)LoginBonusState.COMEBACK] =
                        StoryPlayer.simplePlay(sceneManager, storyData[(int)LoginBonusState.COMEBACK], LoginBonusDef.STORY_PLAYER_PREFAB_NAME, LoginBonusDef.PLAYER_PANEL_DEPTH, null);
                    storyPlayer[(int)LoginBonusState.COMEBACK].messageTarget = this;
                }
            }
        }

        // カムバックログインのデータないとき
        if (!isLoginBonus[(int)LoginBonusState.COMEBACK])
        {
            bonusState = LoginBonusState.NORMAL;
        }

        // モデルデータ取得
        ASSET assetData1 = new ASSET();
        // The asset id is formatted to three digits.
        assetData1 = Utility.packageAssetData(
            AssetBundleDef.BundleNameType.LIVE_2D,
            LoginBonusDef.LIVE2D_ASSET_ID.ToString("000"));
        // Loading runs as a coroutine; isLive2DLoaded turns true only after every download below
        // has finished.
        StartCoroutine(CreateLive2D(assetData1));

        // 状態
        loginBonusBordTween[(int)bonusState].PlayForward();
    }

    /// <summary>
    /// ボーナスアイテムのデータをパッケージして返す
    /// </summary>
    public static LoginBonusDef.LoginBonusData packageBonusItemData(IDictionary jsonData)
    {
        // A null dictionary returns the fresh instance untouched; rarity is read only for MEMORY
        // rewards.
        LoginBonusDef.LoginBonusData bonusData = new LoginBonusDef.LoginBonusData();

        if (jsonData == null)
        {
            return bonusData;
        }

        bonusData.rewardType = (LoginBonusDef.BounsRewardType)System.Convert.ToInt32(jsonData["reward_type"]);

        bonusData.sprite_id = System.Convert.ToInt32(jsonData["reward_id"]);

        bonusData.count = System.Convert.ToInt32(jsonData["reward_count"]);

        bonusData.item_name = (string)jsonData["reward_name"];

        if (bonusData.rewardType == LoginBonusDef.BounsRewardType.MEMORY)
        {
            bonusData.memoryRrarity = System.Convert.ToInt32(jsonData["reward_rarity"]);
        }

        return bonusData;
    }

    private IEnumerator CreateLive2D(ASSET _assetData)
    {
        // ボイスセット
        string voiceName;
        // Each voice asset uses the same string as bundle name and asset name; FadeOutEnd unloads
        // the bundles by these names.
        voiceName = "s_kiyoko_011";
        voiceAsset1.bundleName = voiceName;
        voiceAsset1.name = voiceName;
        voiceName = "s_kiyoko_012";
        voiceAsset2.bundleName = voiceName;
        voiceAsset2.name = voiceName;

        voiceName = "ch03";
        voiceAssetComeBackToday.bundleName = voiceName;
        voiceAssetComeBackToday.name = voiceName;
        voiceName = "s_kiyoko_049";
        voiceAssetComeBackItem.bundleName = voiceName;
        voiceAssetComeBackItem.name = voiceName;
        voiceName = "s_kiyoko_011";
        voiceAssetComeBackNext.bundleName = voiceName;
        voiceAssetComeBackNext.name = voiceName;

        //背景をセット
        int bgID = 1;
        // bgID 1 formatted with "d2" gives "01".
        BGAsset = Utility.packageAssetData(
            AssetBundleDef.BundleNameType.BG,
            bgID.ToString("d2"));

        //テクスチャセット
        yield return StartCoroutine(Utility.texture2DSetUITexture(TextureBG,
            BGAsset));

        int count = 0;

        // 記憶を取得
        foreach (LoginBonusIcon icon in rewardMemoryIconList)
        {
            StartCoroutine(icon.loadMemoryTexture(rewardMemoryList[count]));

            count++;
        }

        // The five voice clips download one after another, each result stored through its
        // callback.
        yield return AssetLoader.Instance.DownloadCoroutine<AudioClip>(voiceAsset1.bundleName,
                                                                        voiceAsset1.name,
                                                                        (temp) => { voiceAudio1 = temp; }
                                                                        );

        yield return AssetLoader.Instance.DownloadCoroutine<AudioClip>(voiceAsset2.bundleName,
                                                                        voiceAsset2.name,
                                                                        (temp) => { voiceAudio2 = temp; }
                                                                        );

        yield return AssetLoader.Instance.DownloadCoroutine<AudioClip>(voiceAssetComeBackToday.bundleName,
                                                                        voiceAssetComeBackToday.name,
                                                                        (temp) => { voiceAudioComeBackToday = temp; }
                                                                        );

        yield return AssetLoader.Instance.DownloadCoroutine<AudioClip>(voiceAssetComeBackItem.bundleName,
                                                                        voiceAssetComeBackItem.name,
                                                                        (temp) => { voiceAudioComeBackItem = temp; }
                                                                        );

        yield return AssetLoader.Instance.DownloadCoroutine<AudioClip>(voiceAssetComeBackNext.bundleName,
                                                                        voiceAssetComeBackNext.name,
                                                                        (temp) => { voiceAudioComeBackNext = temp; }
                                                                        );

        GameObject Live2DObj = null;
        //コルーチンを呼び出す
        yield return AssetLoader.Instance.DownloadCoroutine<GameObject>(_assetData.bundleName,
                                                                         _assetData.name,
                                                                         (temp) => { Live2DObj = temp; }
                                                                         );

        // The character prefab is downloaded last and instantiated under this panel.
        live2DCharacterObj = Instantiate(Live2DObj) as GameObject;

        live2DCharacterObj.transform.parent = this.gameObject.transform;

        // ログインボーナスの最終的な位置
        live2DCharacterObj.transform.localPosition = LoginBonusDef.LIVE2D_POSITION;

        live2DCharacterObj.name = "live2D000";

        //シェーダー強制上書き
        live2DCharacterObj.GetComponent<Renderer>().material.shader = Shader.Find("UI/Default");

        // Live2D get
        live2dModel = live2DCharacterObj.GetComponent<LAppModelProxy>().GetModel();

        isLive2DLoaded = true;

        yield return 0;
    }

    private void CreateLoginPopUp(LoginBonusDef.LoginBonusData _bonusData, string _popUpTitle, string _Eventfunction)
    {
        // Each call creates a new popup, makes it the current loginBonusPopUpObj, and adds it to
        // loginBonusPopupList.
        loginBonusPopUpObj = Instantiate(Resources.Load("Prefab/LoginBonus/LoginPopUp")) as GameObject;

        loginBonusPopUpObj.transform.parent = popUpPanel.transform;

        loginBonusPopUpObj.transform.localScale = new Vector3(1f, 1f, 1f);

        loginBonusPopUpObj.transform.localPosition = LoginBonusDef.POPUP_WINDOW_POS;

        loginBonusPopupList.Add(loginBonusPopUpObj);

        LoginBonusPopUp bonusPopUp = loginBonusPopUpObj.GetComponent<LoginBonusPopUp>();

        // Text reads as the item name, " × ", then the count, e.g. a count of 5 ends in "× 5".
        bonusPopUp.setBonusItemText(_bonusData.item_name + " × " + _bonusData.count.ToString());

        bonusPopUp.setTitleText(_popUpTitle);

        // ITEM shows a sprite by id. MEMORY builds the same small memory asset descriptor as the
        // icons and loads its texture and rarity frame.
        switch (_bonusData.rewardType)
        {
            case LoginBonusDef.BounsRewardType.ITEM:

                bonusPopUp.setIconSpriteID(_bonusData.sprite_id);

                break;

            case LoginBonusDef.BounsRewardType.MEMORY:

                //画像データパッケージの作成
                ASSET assetData = new ASSET();

                MemoryData memoryData = new MemoryData();

                memoryData.masterMemoryID = _bonusData.sprite_id;
                memoryData.rarity = _bonusData.memoryRrarity;
                //添付テクスチャを設定
                assetData = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_S, memoryData, -1);

                bonusPopUp.loadMemoryTexture(assetData);
                bonusPopUp.setRaritySprite(_bonusData.memoryRrarity);

                break;
        }

        // The named method runs whenever this popup's scale tween finishes; later steps clear this
        // list before reversing the tween, so closing the popup does not re-run the step.
        EventDelegate myDelegate = new EventDelegate(this, _Eventfunction);

        bonusPopUp.GetComponent<TweenScale>().onFinished.Add(myDelegate);
    }

    /// <summary>
    /// Replaces any existing speech window with a new one under the NGUI root, showing the given
    /// text and calling the named method when its scale tween finishes.
    /// </summary>
    private void CretaeCharacterWindow(string _Eventfunction, string _SelefNext)
    {
        //すでにあったら
        if ((Live2DTextWindow))
        {
            Destroy(Live2DTextWindow);
        }

        Live2DTextWindow = Instantiate(Resources.Load("Prefab/Home/Static/Live2DLabelWindowLoginBonus")) as GameObject;

        Live2DTextWindow.transform.parent = objNGUIRoot.transform;

        Live2DTextWindow.transform.localScale = new Vector3(1f, 1f, 1f);

        Live2DTextWindow.transform.localPosition = LoginBonusDef.LIVE2D_LABEL_WINDOW_POS;

        // The speaker name is a fixed string.
        Live2DTextWindow.transform.FindChild("NameTitle/Label").transform.GetComponent<UILabel>().text
            = "清水潔子";

        Live2DTextWindow.transform.FindChild("Window/Label").transform.GetComponent<UILabel>().text
            = _SelefNext;

        // The window's collider is turned off so the window itself takes no clicks.
        Live2DTextWindow.transform.FindChild("Window").transform.GetComponent<BoxCollider>().enabled = false;

        Live2DTextWindow.transform.GetComponent<UIPanel>().depth = 30;

        EventDelegate myDelegate = new EventDelegate(this, _Eventfunction);

        Live2DTextWindow.transform.GetComponent<TweenScale>().onFinished.Add(myDelegate);
    }

    public void ProductionStart()
    {
        // Picks the icon to stamp. NORMAL looks up by day number equal to end_count, while EVENT
        // and COMEBACK look up zero-based key login_count-1; a missing key throws.
        LoginBonusDef.BounsRewardType type = LoginBonusDef.BounsRewardType.ITEM;

        LoginBonusIcon loginbonus = null;
        switch (bonusState)
        {
            case LoginBonusState.NORMAL:
                loginbonus = loginBonusIconList[loginCount[(int)LoginBonusState.NORMAL]];
                break;

            case LoginBonusState.EVENT:
                loginbonus = eventLoginBonusIconList[loginCount[(int)LoginBonusState.EVENT] - 1];
                break;

            case LoginBonusState.COMEBACK:
                loginbonus = comeBackLoginBonusIconList[loginCount[(int)LoginBonusState.COMEBACK] - 1];
                break;
        }

        // Cached for EventTweenEndStamp, which tints them after the stamp lands.
        bonusIconSprite = loginbonus.getItemSprite();
        bonusMemoryBG = loginbonus.getMemoryBG();
        bounsMemoryTexture = loginbonus.getMemoryTexture();
        bonusMemoryRarity = loginbonus.getMemoryRarity();
        type = loginbonus.getRewardType();

        loginbonus.selectSprite.gameObject.SetActive(true);
        loginbonus.allTween.PlayForward();

        stampTweenScale = loginbonus.itemSettledSprite.GetComponent<TweenScale>();
        stampTweenAlpha = loginbonus.itemSettledSprite.GetComponent<TweenAlpha>();

        //あとはイベントいれて制御も
        EventDelegate myDelegate = new EventDelegate(this, "EventTweenEndStamp");
        stampTweenScale.onFinished.Add(myDelegate);

        // The stamp is reparented onto the reward graphic at zero offset. Items reset the stamp's
        // scale to 1, while memories set the tween's end scale to STAMP_MEMORY_SCALE.
        switch (type)
        {
            case LoginBonusDef.BounsRewardType.ITEM:

                //親子関係を作る
                stampTweenScale.gameObject.transform.parent = bonusIconSprite.transform.gameObject.transform;

                //位置を0
                stampTweenScale.gameObject.transform.localPosition = Vector3.zero;
                stampTweenScale.gameObject.transform.localScale = Vector3.one;
                break;

            case LoginBonusDef.BounsRewardType.MEMORY:

                //親子関係を作る
                stampTweenScale.gameObject.transform.parent = bonusMemoryBG.transform.gameObject.transform;

                //位置を0
                stampTweenScale.gameObject.transform.localPosition = Vector3.zero;
                stampTweenScale.to = LoginBonusDef.STAMP_MEMORY_SCALE;

                break;
        }

        live2DState = Live2DState.WAIT;

        // The tap label stays hidden while the stamp animates.
        tapPanelButton.setLabelActive(false);

        stampTweenScale.gameObject.SetActive(true);
        // Both tweens are reset before playing so the stamp replays from its start on each state.
        stampTweenScale.ResetToBeginning();
        stampTweenScale.PlayForward();

        stampTweenAlpha.ResetToBeginning();
        stampTweenAlpha.PlayForward();
    }

    private void EventTweenEndStamp()
    {
        // Sound, then the next tap leads to EventTapScreenFirst.
        AppMgr.getSceneBaseManager().objSound.PlaySE(SurfDef.SE.GASHA_RESULT, true);

        EventDelegate myDelegate = new EventDelegate(this, "EventTapScreenFirst");

        tapPanelButton.setTapEvent(myDelegate);

        bonusIconSprite.color = LoginBonusDef.ACHIEVED_COLOR;

        // The memory background is tinted for every reward; the memory texture and rarity are
        // tinted only when a texture exists.
        bonusMemoryBG.color = LoginBonusDef.ACHIEVED_COLOR;
        if (bounsMemoryTexture != null)
        {
            bounsMemoryTexture.color = LoginBonusDef.ACHIEVED_COLOR;

            bonusMemoryRarity.color = LoginBonusDef.ACHIEVED_COLOR;
        }

        tapPanelButton.setLabelActive(true);
    }

    private void EventTapScreenFirst()
    {
        EventDelegate myDelegate = new EventDelegate(this, "EventTapScreenFirst");

        tapPanelButton.setTapEvent(myDelegate);

        tapPanelButton.setLabelActive(false);

        tapPanelButton.clearScreenTapEvent();

        // A state with story data plays its story instead of sliding in the character; only the
        // character path continues to EventTweenEndLive2D.
        if (storyData[(int)bonusState] != null)
        {
            StartCoroutine(storyPlayer[(int)bonusState].loadedPlay());
        }
        else
        {
            live2DObj.SetActive(true);

            live2DTween.PlayForward();

            EventDelegate.Add(live2DObj.GetComponent<TweenPosition>().onFinished, EventTweenEndLive2D);
        }
    }

    private void EventTweenEndLive2D()
    {
        //吹き出しポップ
        CreateLoginPopUp(bounsData[(int)bonusState], LoginBonusDef.TODAY_POPUP_TITLE, "EventTweenEndPopUp");

        //状態遷移
        live2DState = Live2DState.TODAY;
    }

    private void EventTweenEndPopUp()
    {
        //各々吹き出し台詞を生合成

        CretaeCharacterWindow("EventTweenEndCharaToday", todayText[(int)bonusState]);
    }

    private void EventTweenEndCharaToday()
    {
        // The next tap leads to EventTapScreenSecond.
        EventDelegate myDelegate = new EventDelegate(this, "EventTapScreenSecond");

        tapPanelButton.setTapEvent(myDelegate);

        // Non-comeback states play voice 2. Comeback plays its own clip only while the extra
        // message is unused, so after EventTapScreenSecond nulls it, re-entering here plays
        // nothing.
        if (bonusState != LoginBonusDef.LoginBonusState.COMEBACK)
        {
            AppMgr.getSceneBaseManager().objSound.PlaySE(voiceAudio2,
                                                        true,
                                                        1f);
        }
        else if (comeBackItemExplanatory != null)
        {
            AppMgr.getSceneBaseManager().objSound.PlaySE(voiceAudioComeBackToday,
                                                        true,
                                                        1f);
        }
    }

    private void EventTapScreenSecond()
    {
        tapPanelButton.setLabelActive(false);

        tapPanelButton.clearScreenTapEvent();

        // Closes the current speech window.
        if (Live2DTextWindow != null)
        {
            Live2DTextWindow.transform.GetComponent<TweenScale>().PlayReverse();
        }

        AppMgr.getSceneBaseManager().objSound.PlaySE(SurfDef.SE.BUTTON_NG, true);

        //カムバックで終了文字がある場合はポップアップを移さずそのまま入れ替え
        if (bonusState == LoginBonusDef.LoginBonusState.COMEBACK &&
            comeBackItemExplanatory != null && comeBackItemExplanatory != string.Empty)
        {
            CretaeCharacterWindow("EventTweenEndCharaToday", comeBackItemExplanatory);
            live2DState = Live2DState.TODAY;
            comeBackItemExplanatory = null;
            AppMgr.getSceneBaseManager().objSound.PlaySE(voiceAudioComeBackItem, true, 1f);
        }
        else
        {
            //ポップアップは下に移動
            TweenScale tweenPopUp = loginBonusPopUpObj.GetComponent<TweenScale>();

            // The popup's old handler is cleared so closing it runs only EventTweenEndTodayPopUp.
            tweenPopUp.onFinished.Clear();

            EventDelegate myDelegate = new EventDelegate(this, "EventTweenEndTodayPopUp");
            tweenPopUp.onFinished.Add(myDelegate);

            tweenPopUp.PlayReverse();
        }
    }

    private void EventTweenEndTodayPopUp()
    {
        // Today's popup and window are destroyed before the wait and tomorrow's popup.
        Destroy(loginBonusPopUpObj);
        Destroy(Live2DTextWindow);

        tapPanelButton.setLabelActive(false);

        tapPanelButton.clearScreenTapEvent();

        StartCoroutine(waitTimeCallBack());
    }

    private IEnumerator waitTimeCallBack()
    {
        //010流れが終わったらイベントをよびだす
        yield return new WaitForSeconds(LoginBonusDef.POPUP_WAIT_TIME);

        //次の報酬アイコンもない時はそのまま終了
        if (bonusState == LoginBonusState.NORMAL && nextBounsData[(int)LoginBonusState.NORMAL].count == 0 ||
            bonusState == LoginBonusState.EVENT && nextBounsData[(int)LoginBonusState.EVENT].count == 0 ||
            bonusState == LoginBonusState.COMEBACK && nextBounsData[(int)LoginBonusState.COMEBACK].count == 0)
        {
            EventTapScreenNext();
        }
        else
        {
            // Otherwise tomorrow's popup opens, and EventTweenEndPopUpNext adds the voice and text
            // once it has opened.
            CreateLoginPopUp(nextBounsData[(int)bonusState], LoginBonusDef.NEXT_POPUP_TITLE, "EventTweenEndPopUpNext");
        }

        //状態遷移
        live2DState = Live2DState.NEXT;

        yield return 0;
    }

    private void EventTweenEndPopUpNext()
    {
        //吹き出しのSE
        if (bonusState != LoginBonusDef.LoginBonusState.COMEBACK)
        {
            AppMgr.getSceneBaseManager().objSound.PlaySE(voiceAudio1,
                                                        true,
                                                        1f);
        }
        else
        {
            AppMgr.getSceneBaseManager().objSound.PlaySE(voiceAudioComeBackNext,
                                                        true,
                                                        1f);
        }

        //台詞
        CretaeCharacterWindow("EventTweenEndCharaNext", nextText[(int)bonusState]);
    }

    private void EventTweenEndCharaNext()
    {
        //イベント追加してタップしたら発動するようにしよう
        EventDelegate myDelegate = new EventDelegate(this, "EventTapScreenNext");

        tapPanelButton.setTapEvent(myDelegate);
    }

    /// <summary>
    /// Decides what follows a finished state. COMEBACK always moves to NORMAL, NORMAL moves to
    /// EVENT only when isLoginBonus marks the event usable, and anything else starts the fade-out.
    /// </summary>
    private void EventTapScreenNext()
    {
        TweenScale tweenPopUp = null;
        if (loginBonusPopUpObj)
        {
            tweenPopUp = loginBonusPopUpObj.GetComponent<TweenScale>();
        }

        //ここで分岐ポイント
        if (bonusState == LoginBonusDef.LoginBonusState.COMEBACK)
        {
            live2DState = Live2DState.WAIT;

            // Swaps boards, closes the popup and character with their handlers cleared, then
            // restarts the stamp sequence for NORMAL.
            bonusState = LoginBonusDef.LoginBonusState.NORMAL;

            tapPanelButton.setSpriteName(SurfDef.TAP_SPRITE[1]);

            loginBonusBordTween[(int)LoginBonusState.COMEBACK].PlayReverse();
            loginBonusBordTween[(int)LoginBonusState.NORMAL].PlayForward();

            if (tweenPopUp)
            {
                tweenPopUp.onFinished.Clear();

                tweenPopUp.PlayReverse();
            }

            // Handlers are cleared before reversing so sliding back out fires nothing registered
            // on this tween.
            live2DTween.onFinished.Clear();
            live2DTween.PlayReverse();
            Destroy(Live2DTextWindow);

            tapPanelButton.clearScreenTapEvent();

            ProductionStart();
        }
        else if (isLoginBonus[(int)LoginBonusState.EVENT] && bonusState == LoginBonusDef.LoginBonusState.NORMAL)
        {
            live2DState = Live2DState.WAIT;

            // Same switch as above, for NORMAL to EVENT.
            bonusState = LoginBonusDef.LoginBonusState.EVENT;

            tapPanelButton.setSpriteName(SurfDef.TAP_SPRITE[1]);

            loginBonusBordTween[(int)LoginBonusState.NORMAL].PlayReverse();
            loginBonusBordTween[(int)LoginBonusState.EVENT].PlayForward();

            if (tweenPopUp)
            {
                tweenPopUp.onFinished.Clear();

                tweenPopUp.PlayReverse();
            }

            live2DTween.onFinished.Clear();
            live2DTween.PlayReverse();
            Destroy(Live2DTextWindow);

            tapPanelButton.clearScreenTapEvent();

            ProductionStart();
        }
        else
        {
            tapPanelButton.setLabelActive(false);

            tapPanelButton.clearScreenTapEvent();

            //台詞側のポップアップを下ろす
            if (Live2DTextWindow != null)
            {
                TweenScale tweenWindow = Live2DTextWindow.transform.GetComponent<TweenScale>();

                EventDelegate myDelegate = new EventDelegate(this, "FadeOutStart");

                tweenWindow.onFinished.Clear();
                tweenWindow.onFinished.Add(myDelegate);

                tweenWindow.PlayReverse();
            }
            else
            {
                FadeOutStart();
            }

            AppMgr.getSceneBaseManager().objSound.PlaySE(SurfDef.SE.BUTTON_NG, true);

            //ポップアップ側の縮小開始
            if (loginBonusPopUpObj != null)
            {
                TweenScale tweenPopUpEnd = loginBonusPopUpObj.GetComponent<TweenScale>();

                tweenPopUpEnd.onFinished.Clear();

                tweenPopUpEnd.PlayReverse();
            }
        }
    }

    /// <summary>
    /// Returns true until FadeOutEnd has run.
    /// </summary>
    public bool checkLoginBonusEnd()
    {
        return isLoginBonusNow;
    }

    public bool checkLive2DLoaded()
    {
        return isLive2DLoaded;
    }

    /// <summary>
    /// Hides the EVENT board and plays the fade tween forward; FadeOutEnd runs when it finishes.
    /// </summary>
    private void FadeOutStart()
    {
        loginBonusBordTween[(int)LoginBonusState.EVENT].PlayReverse();

        tweenAlpha.enabled = true;

        tweenAlpha.PlayForward();

        EventDelegate.Add(tweenAlpha.onFinished, FadeOutEnd);
    }

    private void FadeOutEnd()
    {
        //使用したボイスのアセットバンドルをすべて解放しておく
        AssetBundleManager.UnloadAssetBundle("s_kiyoko_011");
        AssetBundleManager.UnloadAssetBundle("s_kiyoko_012");
        AssetBundleManager.UnloadAssetBundle("ch03");
        AssetBundleManager.UnloadAssetBundle("s_kiyoko_049");
        AssetBundleManager.UnloadAssetBundle("s_kiyoko_011");

        Resources.UnloadUnusedAssets();

        //終了
        set3DCameraType(LoginBonusDef.Camera3DType.HOME);

        Destroy(TextureBG.gameObject);
        Destroy(loginBonusBordTween[(int)LoginBonusState.NORMAL].gameObject);

        // Each remaining object is destroyed only if it still exists.
        if (live2DCharacterObj != null)
        {
            Destroy(live2DCharacterObj);
        }
        if (Live2DTextWindow != null)
        {
            Destroy(Live2DTextWindow.gameObject);
        }
        if (loginBonusPopUpObj != null)
        {
            Destroy(loginBonusPopUpObj);
        }
        if (live2DObj != null)
        {
            Destroy(live2DObj);
        }

        //スクリーンを破棄
        isLoginBonusNow = false;
    }

    /// <summary>
    /// Replaces all fade handlers with the given callback and plays the fade tween in reverse.
    /// </summary>
    public void FadeInStart(EventDelegate.Callback _function)
    {
        tweenAlpha.onFinished.Clear();

        EventDelegate.Add(tweenAlpha.onFinished, _function);

        tweenAlpha.PlayReverse();
    }
}

/*
 * Runs the gasha screen. Start builds one tab button and one GashaTab per entry in
 * GashaData.tabTypes. The createGashaPage coroutine then waits for AppMgr.gashaDataList and gives
 * each tab one page and one indicator light for every gasha whose start/end window contains the
 * current time. Tab and page choice flows through tapTab and setPage, which keep the static
 * m_SelectedTab and its m_NowGashaPage current; Update rotates the pick-up memory display for that
 * page. A pull runs TapGashaButton, then the GoGashaBtn branch of tapBtn, then
 * createGashaResultData, and ParseWebCallBackStoneUpdate applies the server result before the
 * animation scene loads. The result is written into static fields such as GashaAnimData.gashaPage,
 * which the next visit reads back to restore the page and run pending gauge and scratch sequences.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GashaMgr : SceneMgr
{
    /// <summary>
    /// Total width shared by all tab buttons; each button gets this divided by the tab count.
    /// </summary>
    private const float TAB_SIZE_BASE = 480f;

    /// <summary>
    /// Current sub-state of the screen; backKey and tapBtn switch on it to decide what the back key
    /// closes.
    /// </summary>
    public GashaDef.GashaSceneType sceneType;
    /// <summary>
    /// Sub-state saved when the present box opens, so closing the box can return to it.
    /// </summary>
    public GashaDef.GashaSceneType preSceneType;
    /// <summary>
    /// Index into the current gasha's rollPickUpMemoryList for the next pick-up shown by Update;
    /// setPage resets it to 0.
    /// </summary>
    private int nowPickUpCount;
    private TweenScale businessWindowTween;
    private Transform scrollGridTrans;
    private TweenPosition memoryListWindowTween;
    public UILabel memoryNameLabel;
    public UILabel ChangeBtnLabel;
    private TweenScale gashaConfWindowTween;
    private TweenScale tooManyMemoryWindowTween;
    private UILabel tooManyMemoryTitle;
    private UILabel tooManyMemoryExplanatory;
    private UILabel tooManyMemoryMemoryLabel;
    private UITexture textureBG;
    /// <summary>
    /// Set after a banner or footer jump selects a page, so the next centering callback in
    /// swipeTeam re-applies that page instead of the one reported by the swipe.
    /// </summary>
    private bool isBannerCheckPage;
    private EventTrainingPointRewardBoard eventGashaRewardBoard;
    public MemoryRateList memoryRate;
    public UIGrid memoryRateBtnGrid;
    public UITexture PileupGashaBG;
    public MemoryListDetail rewardMemoryDetail;
    private string preBackkeyTitle;
    public UIGrid m_TabButtonGrid;
    public GashaTab m_TabObject;
    public UIButton m_TabButton;
    public List<UIWidget> m_PageButtons;
    public static GashaTab m_SelectedTab;
    public GashaConfWindow gashaConfWindow;
    public UIButton PopupButton;
    public GashaTopPopup PopupWindow;
    /// <summary>
    /// Cache of the built offer-memory scroll views, keyed by gashaId, so each list is built once
    /// per scene and then only shown or hidden.
    /// </summary>
    private Dictionary<int, GameObject> offerMemoryListList = new Dictionary<int, GameObject>();
    /// <summary>
    /// Seconds since the last pick-up change; Update advances the roller once this reaches the
    /// change interval, and negative values lengthen the wait.
    /// </summary>
    private float pickUpChangeTimer = GashaDef.PICK_UP_MEMORY_CHANGE_INTER_TIME;

    public static GashaDef.GashaType nowSelectGashaType = GashaDef.GashaType.MONEY;
    public static int nowSelectGashaCount = 0;
    public static int nowSelectLotId = 0;
    public static int nowSelectGashaId = 0;
    /// <summary>
    /// Phase counter for the pick-up roller. Update cycles it 1→2→3→1 and moves to the next memory
    /// only on phase 3; setPage restarts it at 2.
    /// </summary>
    public static int call_cnt = 2;
    /// <summary>
    /// Character names from the last pull result keyed by master character id, refilled by
    /// ParseWebCallBackStoneUpdate.
    /// </summary>
    public static Dictionary<int, CharaData> memoryCharaDataList = new Dictionary<int, CharaData>();
    /// <summary>
    /// Static list, so Start clears it before refilling it. tapTab indexes it by tab type, so the
    /// tab type keys must match each tab's position in the order GashaData.tabTypes enumerates.
    /// </summary>
    public static List<GashaTab> m_Tabs = new List<GashaTab>();

    /// <summary>
    /// Plays the gasha sub-tutorial dialogue only when TutorialMgr.SetPass returns true for the
    /// gasha sub-tutorial. It does this before yielding to the base fade-in-end routine.
    /// </summary>
    protected override IEnumerator exeFadeInEnd()
    {
        if (TutorialMgr.Instance.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.GASHA))
        {
            SubTutorial.Play(TutorialDef.SERIF_CAT.GASHA, this, 20, null);
        }
        yield return StartCoroutine(base.exeFadeInEnd());
        yield return 0;
    }

    protected override void Start()
    {
        // The base Start runs first, so the header, footer and objNGUIRoot used below are expected
        // to be ready by then.
        base.Start();
        // Clears the static pull selection left over from an earlier visit. A non-zero
        // nowSelectGashaCount would make TapGashaButton refuse to open the confirmation window.
        nowSelectGashaId = 0;
        nowSelectGashaCount = 0;
        header.setBackKey(backKey, "ガシャ");
        header.setExplanatory(MarqueeDef.MARQUEE_GASHA[(int)sceneType]);
        textureBG = objNGUIRoot.transform.FindChild("BGTexture").GetComponent<UITexture>();
        businessWindowTween = objNGUIRoot.transform.FindChild("ObjGasha/Front/Window/BusinessTransactionWindow").GetComponent<TweenScale>();
        memoryListWindowTween = objNGUIRoot.transform.FindChild("ObjGasha/Front/Window/MemoryListWindow").GetComponent<TweenPosition>();

        gashaConfWindowTween = objNGUIRoot.transform.FindChild("ObjGasha/Front/Window/GashaConfWindow").GetComponent<TweenScale>();
        m_Tabs.Clear();
        List<UISprite> tabSprites = new List<UISprite>();
        // Builds one button and one GashaTab per tab type by cloning the template objects under
        // the same parents. The templates are destroyed afterwards, so only the clones remain.
        foreach (KeyValuePair<int, GashaData.TabType> tabType in GashaData.tabTypes)
        {
            UIButton tabButton = Object.Instantiate<UIButton>(m_TabButton);
            tabButton.transform.parent = m_TabButton.transform.parent;
            tabButton.transform.localScale = Vector3.one;
            tabButton.transform.localPosition = Vector3.zero;
            tabButton.GetComponentInChildren<UILabel>().text = tabType.Value.tabName;
            tabSprites.Add(tabButton.GetComponent<UISprite>());
            // Copies the key into a local so each click lambda captures its own tab type value.
            int key = tabType.Key;
            EventDelegate.Add(tabButton.onClick, () => tapTab(key));

            GashaTab tab = Object.Instantiate<GashaTab>(m_TabObject);
            tab.transform.parent = m_TabObject.transform.parent;
            tab.transform.localScale = Vector3.one;
            tab.transform.localPosition = Vector3.zero;
            tab.m_Type = tabType.Key;
            tab.m_TabButton = tabButton;
            m_Tabs.Add(tab);
        }
        foreach (UISprite sprite in tabSprites)
        {
            // Splits TAB_SIZE_BASE evenly between the tabs; with 3 tabs each sprite and the grid
            // cell are (int)(480/3) = 160 wide.
            sprite.width = (int)(TAB_SIZE_BASE / tabSprites.Count);
        }
        m_TabButtonGrid.cellWidth = (int)(TAB_SIZE_BASE / tabSprites.Count);
        // DestroyImmediate removes the templates in this frame, so the following Reposition lays
        // out only the cloned buttons.
        Object.DestroyImmediate(m_TabButton.gameObject);
        Object.DestroyImmediate(m_TabObject.gameObject);
        m_TabButtonGrid.Reposition();

        foreach (GashaTab tab in m_Tabs)
        {
            // Page centering on each tab reports back through swipeTeam, and each tab gets its own
            // roll-memory display parented to the tab.
            tab.m_Center.onCenter = swipeTeam;
            tab.m_PickUpRollMemory = RollMemory.createInstance(tab.transform);
        }

        // m_SelectedTab is static, so it can still point at a tab destroyed with the previous
        // scene. Unity's == reports a destroyed object as null while ReferenceEquals does not, so
        // the inner branch reopens the previous tab type and a never-set field opens tab 0.
        if (m_SelectedTab == null)
        {
            if (!ReferenceEquals(m_SelectedTab, null))
            {
                tapTab(m_SelectedTab.m_Type);
            }
            else
            {
                tapTab(0);
            }
        }

        // Caches the too-many-memories window and its labels; tooManyMemory later writes the box
        // count into the memory label.
        tooManyMemoryWindowTween = objNGUIRoot.transform.FindChild("ObjGasha/Front/Window/TooManyMemoryWindow").GetComponent<TweenScale>();
        tooManyMemoryTitle = tooManyMemoryWindowTween.transform.FindChild("Title").GetComponent<UILabel>();
        tooManyMemoryExplanatory = tooManyMemoryWindowTween.transform.FindChild("Explanatory").GetComponent<UILabel>();
        tooManyMemoryMemoryLabel = tooManyMemoryWindowTween.transform.FindChild("MemoryLabel").GetComponent<UILabel>();
        // Pending gauge and scratch sequences run in a coroutine while page creation starts at the
        // same time through gashaInit.
        StartCoroutine(PrevProdPlay());
        gashaInit();
    }

    /// <summary>
    /// Runs the gauge sequence to completion before any scratch sequence, so the two overlays never
    /// run at once.
    /// </summary>
    private IEnumerator PrevProdPlay()
    {
        yield return StartCoroutine(GashaGaugeStart());
        yield return StartCoroutine(GashaScratchStart());
    }

    /// <summary>
    /// Selecting the already selected tab does nothing. Otherwise every shown tab is hidden and all
    /// buttons are greyed, then the chosen tab is shown with a white button and setPage re-applies
    /// its saved page.
    /// </summary>
    private void tapTab(int _tabType)
    {
        if (m_SelectedTab != null && m_SelectedTab.m_Type == _tabType)
        {
            return;
        }
        foreach (GashaTab tab in m_Tabs)
        {
            if (tab.isShow)
            {
                tab.Hide(null);
            }
            tab.m_TabButton.defaultColor = new Color(0.76f, 0.76f, 0.76f);
        }
        m_Tabs[_tabType].Show(null);
        m_SelectedTab = m_Tabs[_tabType];
        m_SelectedTab.m_TabButton.defaultColor = Color.white;
        setPage(m_SelectedTab.m_NowGashaPage);

        // Counts gashas in this tab whose start/end window holds the current time. Page arrows and
        // swiping are enabled only when that count is at least 2.
        int openCount = 0;
        foreach (GashaData data in AppMgr.gashaDataList)
        {
            if (AppMgr.nowDateTime < data.startDate || AppMgr.nowDateTime > data.endDate)
            {
                continue;
            }
            if (data.tabType == m_SelectedTab.m_Type)
            {
                openCount++;
            }
        }
        bool multiPage = openCount > 1;
        foreach (UIWidget pageButton in m_PageButtons)
        {
            pageButton.gameObject.SetActive(multiPage);
        }
        m_SelectedTab.m_ScrollView.enabled = multiPage;
    }

    /// <summary>
    /// Rotates the pick-up display on the current page, but only while the scene is not loading, a
    /// tab with a roller exists, and the tab has at least one open gasha.
    /// </summary>
    private void Update()
    {
        if (isNextLoading)
        {
            return;
        }
        if (m_SelectedTab == null || m_SelectedTab.m_PickUpRollMemory == null)
        {
            return;
        }
        if (m_SelectedTab.m_OpenGashaList.Count <= 0)
        {
            return;
        }
        // A tap outside an open header menu sets the timer to the full interval, so the display
        // advances on this same frame instead of waiting.
        if (Input.GetMouseButtonDown(0) && !header.isMenuOpen())
        {
            pickUpChangeTimer = GashaDef.PICK_UP_MEMORYINFO_CHANGE_INTER_TIME;
        }
        pickUpChangeTimer += Time.deltaTime;
        if (pickUpChangeTimer < GashaDef.PICK_UP_MEMORYINFO_CHANGE_INTER_TIME)
        {
            return;
        }

        // If the page's roll image is showing, the roller replaces it and the cycle restarts at
        // index 0 with phase -1. The timer is left alone, so the next frame advances at once. In
        // C# -1 % 3 is -1, so that step does not advance the index and the phase becomes 0.
        GashaPage page = m_SelectedTab.m_GashaListObj[m_SelectedTab.m_NowGashaPage].GetComponent<GashaPage>();
        if (page.m_RollImageTween.isShow)
        {
            page.HideImage();
            m_SelectedTab.m_PickUpRollMemory.Show((EventDelegate.Callback)null);
            call_cnt = -1;
            nowPickUpCount = 0;
            return;
        }

        GashaData gasha = m_SelectedTab.m_OpenGashaList[m_SelectedTab.m_NowGashaPage];
        // A gasha with no roll pick-ups still spins the roller with an empty MemoryData and the
        // base rate. The phase keeps cycling and the index is not used.
        if (gasha.rollPickUpMemoryList.Count <= 0)
        {
            m_SelectedTab.m_PickUpRollMemory.turnStart(new MemoryData(), GashaDef.MEMORY_RATE_BASE, call_cnt, 0, 0);
            pickUpChangeTimer = 0f;
            call_cnt = call_cnt % 3 + 1;
            return;
        }

        var pickUp = gasha.rollPickUpMemoryList[nowPickUpCount];
        m_SelectedTab.m_PickUpRollMemory.turnStart(pickUp.memoryData, pickUp.wait, call_cnt, nowPickUpCount, gasha.rollPickUpMemoryList.Count);
        // The index moves on only on phase 3 and wraps with the list size. For example, with 2
        // pick-ups the phases 1,2,3 show index 0 and the next 1,2,3 show index 1.
        if (call_cnt % 3 == 0)
        {
            nowPickUpCount = (nowPickUpCount + 1) % gasha.rollPickUpMemoryList.Count;
        }
        // When the page has a roll image and the cycle has wrapped back to index 0 at phase 2, the
        // image replaces the roller. A timer of minus twice the interval keeps it up for three
        // intervals before the hide branch above runs.
        if (page != null && page.m_RollImgId != 0 && nowPickUpCount == 0 && call_cnt % 3 == 2)
        {
            page.ShowImage();
            m_SelectedTab.m_PickUpRollMemory.Hide((EventDelegate.Callback)null);
            pickUpChangeTimer = -GashaDef.PICK_UP_MEMORYINFO_CHANGE_INTER_TIME * 2f;
        }
        else
        {
            pickUpChangeTimer = 0f;
        }
        call_cnt = call_cnt % 3 + 1;
    }

    /// <summary>
    /// Public entry point that rebuilds the pages of all tabs.
    /// </summary>
    public void gashaInit()
    {
        StartCoroutine(createGashaPage());
    }

    /// <summary>
    /// Empties each tab's open-gasha list, then waits until AppMgr.gashaDataList is non-null before
    /// reading it.
    /// </summary>
    private IEnumerator createGashaPage()
    {
        foreach (GashaTab tab in m_Tabs)
        {
            tab.m_OpenGashaList.Clear();
        }
        yield return new WaitUntil(() => AppMgr.gashaDataList != null);

        foreach (GashaData data in AppMgr.gashaDataList)
        {
            foreach (List<GashaData.Lot> steps in data.lotList.Values)
            {
                foreach (GashaData.Lot lotdata in steps)
                {
                    // Daily lots whose sale end date falls before today get saleEndFlag cleared.
                    // ParseWebCallBackStoneUpdate sets the flag and the date after a pull, so a
                    // daily lot becomes available again the next day.
                    if (lotdata.saleType == GashaData.Lot.SALE_TYPE.DAILY)
                    {
                        System.DateTime saleEndDay = lotdata.saleEndDate.Date;
                        System.DateTime nowDate = AppMgr.nowDateTime.Date;
                        if (saleEndDay < nowDate)
                        {
                            lotdata.saleEndFlag = false;
                        }
                    }
                }
            }
        }

        Vector3 tmpVec = Vector3.zero;
        int count = 0;
        // Pages reach back to this manager through the static GashaPage.m_GashaMgr, so it is set
        // before any page is created.
        GashaPage.m_GashaMgr = this;
        foreach (GashaData data in AppMgr.gashaDataList)
        {
            if (AppMgr.nowDateTime < data.startDate || AppMgr.nowDateTime > data.endDate)
            {
                continue;
            }
            foreach (GashaTab tab in m_Tabs)
            {
                if (tab.m_Type != data.tabType)
                {
                    continue;
                }
                GashaPage page = GashaPage.Create(tab.m_Center.transform, data);
                // The page number in the name is the page's index in its tab; swipeTeam parses it
                // back out of the object name.
                page.name = "GashaPage" + tab.m_GashaListObj.Count;
                // The x offset uses count, which increases for every open gasha across all tabs,
                // not per tab.
                tmpVec.x = GashaDef.PAGE_INTER_POS_WIDTH * count;
                page.transform.localPosition = tmpVec;
                tab.m_GashaListObj.Add(page.gameObject);
                page.m_AppealSprite.MakePixelPerfect();
                tab.m_OpenGashaList.Add(data);
                // Turns on the tab button's NewLabel child when this gasha id is in
                // GashaData.newGashaIds; a missing child is skipped.
                if (GashaData.newGashaIds.Contains(data.gashaId))
                {
                    Transform newLabel = tab.m_TabButton.transform.FindChild("NewLabel");
                    if (newLabel != null)
                    {
                        newLabel.gameObject.SetActive(true);
                    }
                }
                UISprite light = Object.Instantiate<UISprite>(Resources.Load<UISprite>("Prefab/Common/LightBtn"));
                light.transform.parent = tab.m_LightParent;
                light.transform.localScale = Vector3.one;
                // Lights are laid out left to right by their index within the tab; tmpVec.y is
                // zeroed here and stays zero for later page positions.
                tmpVec.x = GashaDef.LIGHT_BTN_INTER_POS_WIDTH * (tab.m_GashaListObj.Count - 1);
                tmpVec.y = 0f;
                light.transform.localPosition = tmpVec;
                tab.m_LightList.Add(light);
            }
            // Starts downloading each open gasha's background early so setPage can show it without
            // waiting. The id is zero-padded to two digits, so backImgId 3 gives the suffix "03".
            count++;
            ASSET bgAsset = Utility.packageAssetData(AssetBundleDef.BundleNameType.BG, GashaDef.GASHA_BG_NAME + data.backImgId.ToString("00"));
            AssetLoader.Instance.Download<Object>(bgAsset.bundleName, bgAsset.name, null);
        }

        m_SelectedTab.m_WrapContent.SortBasedOnScrollMovement();
        foreach (GashaTab tab in m_Tabs)
        {
            tab.m_WrapContent.SortBasedOnScrollMovement();
            tmpVec = tab.m_LightParent.transform.localPosition;
            // Centers the light row. With 3 lights spaced W apart at 0, W and 2W, the parent moves
            // to -W/2*2 = -W, so the lights sit at -W, 0 and W.
            tmpVec.x = -(GashaDef.LIGHT_BTN_INTER_POS_WIDTH / 2f * (tab.m_LightParent.transform.childCount - 1));
            tab.m_LightParent.transform.localPosition = tmpVec;
            // The page count per tab is fixed here, and setPage wraps page numbers against it.
            tab.m_MaxGashaCount = tab.m_GashaListObj.Count;
        }
        // GashaAnimData.gashaPage is the page saved by the last pull, or -1 when there is none.
        // The jumps below run only when it is -1.
        m_SelectedTab.m_NowGashaPage = GashaAnimData.gashaPage;

        // A gasha id set by the footer picks the tab and page holding that gasha. The break leaves
        // only the inner loop, and the id is cleared afterwards whether or not it was found.
        if (GashaAnimData.gashaPage == -1 && Footer.eventGashaID != 0)
        {
            bool isCheck = false;
            foreach (GashaTab tab in m_Tabs)
            {
                int pageID = 0;
                foreach (GashaData gashaData in tab.m_OpenGashaList)
                {
                    if (gashaData.gashaId == Footer.eventGashaID)
                    {
                        tapTab(tab.m_Type);
                        m_SelectedTab.m_NowGashaPage = pageID;
                        isBannerCheckPage = true;
                        isCheck = true;
                        break;
                    }
                    pageID++;
                }
            }
            // No open page matched the id, so the page is set back to -1 and an error is logged.
            // The Mathf.Max further down then turns -1 into 0.
            if (!isCheck)
            {
                m_SelectedTab.m_NowGashaPage = GashaAnimData.gashaPage;
                AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "DB MASTER_DATA ERROR：開催していないガシャページIDが指定されています");
            }
            Footer.eventGashaID = 0;
        }

        // Same lookup as above, but for a gasha id set by a banner.
        if (GashaAnimData.gashaPage == -1 && BannerList.eventSceneChangeID != 0)
        {
            bool isCheck = false;
            foreach (GashaTab tab in m_Tabs)
            {
                int pageID = 0;
                foreach (GashaData gashaData in tab.m_OpenGashaList)
                {
                    if (gashaData.gashaId == BannerList.eventSceneChangeID)
                    {
                        tapTab(tab.m_Type);
                        m_SelectedTab.m_NowGashaPage = pageID;
                        isBannerCheckPage = true;
                        isCheck = true;
                        break;
                    }
                    pageID++;
                }
            }
            if (!isCheck)
            {
                m_SelectedTab.m_NowGashaPage = GashaAnimData.gashaPage;
                AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "DB MASTER_DATA ERROR：開催していないガシャページIDが指定されています");
            }
            BannerList.eventSceneChangeID = 0;
        }

        // Routes the header's present button and the present box's close event to this screen so
        // sceneType and the header title follow them.
        EventDelegate.Set(header.presentBtn.onClick, pushPresentBoxBtn);
        header.presentBox.NoPresentPopUpCloseEvent = presentNoPopupCloseEvent;

        // Waits while asset bundles are still downloading, but for at most 10 seconds; isTimeOut
        // returns true only before the deadline.
        float endTime = Time.realtimeSinceStartup + 10f;
        yield return new WaitWhile(() => AssetBundleManager.isDownloading() && isTimeOut(endTime));

        WWWForm form = new WWWForm();
        // Requests the gasha stop flag; getFlagWebCallBack clears isNextLoading, which Update and
        // swipeTeam wait on.
        webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "gasha/gasha/getgashaflag", getFlagWebCallBack, form);
        foreach (GashaTab tab in m_Tabs)
        {
            // Turns any -1 page left by the lookups above into page 0 on every tab.
            tab.m_NowGashaPage = Mathf.Max(tab.m_NowGashaPage, 0);
        }
        tapTab(m_SelectedTab.m_Type);
        setPage(m_SelectedTab.m_NowGashaPage);
        // Consumes the saved page so a later visit that did not come from a pull starts without
        // it.
        GashaAnimData.gashaPage = -1;
        yield return 0;
    }

    /// <summary>
    /// The stop flag arrives as a numeric string; any non-zero value shows a message box whose OK
    /// button leaves the scene.
    /// </summary>
    public void getFlagWebCallBack(string text)
    {
        Dictionary<string, object> result = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
        AppMgr.gashaStopFlag = int.Parse((string)result["gasha_stop_flag"]) != 0;
        if (AppMgr.gashaStopFlag)
        {
            MessageBox messageBox = MessageBox.Create(objNGUIRoot.transform, MessageBoxDef.MessageBoxType.OK, (string)result["message_text"], "ガシャ準備中", true);
            messageBox.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, () => backScene(false));
        }
        isNextLoading = false;
    }

    /// <summary>
    /// Applies the pull result and then moves to the gasha animation scene, which reads the static
    /// data filled here.
    /// </summary>
    public void webCallBackStoneUpdate(string text)
    {
        ParseWebCallBackStoneUpdate(text);
        changeScene(SurfDef.Scene.SCENE_GASHA_ANIMATION);
    }

    /// <summary>
    /// Static, so it relies on the static m_SelectedTab and nowSelectLotId still describing the
    /// pull that was just made. It clears the previous drop, pile-up and character lists before
    /// refilling them.
    /// </summary>
    public static void ParseWebCallBackStoneUpdate(string text)
    {
        Dictionary<string, object> result = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
        GashaAnimData.dropMemoryList.Clear();
        GashaAnimData.pileupGetPointList.Clear();
        memoryCharaDataList.Clear();

        // memory_chara_list is a list of lists of characters. The first entry for each master id
        // is kept and later duplicates are skipped.
        foreach (IList charaList in (IList)result["memory_chara_list"])
        {
            foreach (IDictionary charaJson in charaList)
            {
                CharaData chara = new CharaData();
                chara.masterCharaId = System.Convert.ToInt32(charaJson["id"]);
                chara.firstName = (string)charaJson["first_name"];
                chara.familyName = (string)charaJson["family_name"];
                if (!memoryCharaDataList.ContainsKey(chara.masterCharaId))
                {
                    memoryCharaDataList.Add(chara.masterCharaId, chara);
                }
            }
        }

        foreach (IDictionary memoryJson in (IList)result["memory_list"])
        {
            MemoryData memory = new MemoryData();
            // When memory_data is present, setJsonData fills the rest of the memory. The equipment
            // flag is then copied from the player's existing memory with the same user id.
            memory.masterMemoryID = System.Convert.ToInt32(memoryJson["memory_id"]);
            IDictionary memoryDataJson = (IDictionary)memoryJson["memory_data"];
            if (memoryDataJson != null)
            {
                memory.setJsonData(memoryDataJson);
            }
            if (AppMgr.memoryDataList.ContainsKey(memory.userMemoryID))
            {
                memory.isEquipment = AppMgr.memoryDataList[memory.userMemoryID].isEquipment;
            }
            GashaDef.GashaMemoryData gashaMemory = new GashaDef.GashaMemoryData();
            gashaMemory.getType = (GashaDef.MemoryGetType)System.Convert.ToInt32(memoryJson["type"]);
            gashaMemory.addExp = System.Convert.ToInt32(memoryJson["add_exp"]);
            // Only NEW and ALREADY drops are added to the player's memories with Dictionary.Add.
            // MIX and PRESENT drops are only recorded in the drop list for the animation.
            switch (gashaMemory.getType)
            {
                case GashaDef.MemoryGetType.NEW:
                case GashaDef.MemoryGetType.ALREADY:
                    AppMgr.memoryDataList.Add(memory.userMemoryID, memory);
                    break;
                case GashaDef.MemoryGetType.MIX:
                    break;
                case GashaDef.MemoryGetType.PRESENT:
                    AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "present_in");
                    break;
            }
            gashaMemory.data = memory;
            GashaAnimData.dropMemoryList.Add(gashaMemory);
        }

        GashaAnimData.pileupPullId = System.Convert.ToInt64(result["pileup_pull_id"]);
        // A scratch_state of 1 queues the pulled lot on the current gasha's scratchWaitLotIdList,
        // and GashaScratchStart plays it the next time this scene starts.
        if (System.Convert.ToInt32(result["scratch_state"]) == 1)
        {
            m_SelectedTab.m_OpenGashaList[m_SelectedTab.m_NowGashaPage].scratchWaitLotIdList.Add(nowSelectLotId);
        }

        // Local bookkeeping runs only after the tutorial is cleared. It finds the pulled gasha's
        // index in AppMgr.gashaDataList by matching the current page's gashaId.
        if (TutorialMgr.Instance.isCleared())
        {
            GashaData gasha = new GashaData();
            int gashaIndex = 0;
            foreach (GashaData data in AppMgr.gashaDataList)
            {
                if (data.gashaId == m_SelectedTab.m_OpenGashaList[m_SelectedTab.m_NowGashaPage].gashaId)
                {
                    gasha = data;
                    break;
                }
                gashaIndex++;
            }

            // Paid pulls take both stone balances straight from the server totals. Ticket,
            // free-point and gasha-point pulls subtract the lot's current price locally from the
            // matching balance.
            if (nowSelectGashaType == GashaDef.GashaType.MONEY)
            {
                AppMgr.userData.stoneValueUpdate(System.Convert.ToInt32(result["result_stone_pay_num"]), System.Convert.ToInt32(result["result_stone_free_num"]));
            }
            else if (nowSelectGashaType == GashaDef.GashaType.TICKET)
            {
                AppMgr.userData.itemValueList[gasha.GetNowLot(nowSelectLotId).itemID] -= gasha.GetNowLot(nowSelectLotId).GetNowPrice();
            }
            else if (nowSelectGashaType == GashaDef.GashaType.FREE_POINT)
            {
                AppMgr.userData.nowFreeGashaPoint -= gasha.GetNowLot(nowSelectLotId).GetNowPrice();
            }
            else
            {
                AppMgr.userData.nowGashaPoint -= gasha.GetNowLot(nowSelectLotId).GetNowPrice();
            }

            // Marks the pulled lot as sold as of now, which daily lots undo the next day in
            // createGashaPage, and counts the pull in lotNum. Gashas with onceFlag drop the lot
            // from lotList entirely.
            GashaData.Lot pulledLot = AppMgr.gashaDataList[gashaIndex].GetNowLot(nowSelectLotId);
            GashaAnimationMgr.pullGashaLot = pulledLot;
            pulledLot.saleEndFlag = true;
            pulledLot.saleEndDate = AppMgr.nowDateTime;
            AppMgr.gashaDataList[gashaIndex].lotNum[nowSelectLotId]++;
            if (AppMgr.gashaDataList[gashaIndex].onceFlag)
            {
                AppMgr.gashaDataList[gashaIndex].lotList.Remove(nowSelectLotId);
                GashaAnimData.onceFlag = true;
            }
            else
            {
                GashaAnimData.onceFlag = false;
            }
        }

        CharaGetProduction.AddProdutionData((IList)result["add_chara"]);
        // The memory box fill level is recomputed from the updated memory dictionary.
        AppMgr.userData.nowMemoryBoxValue = AppMgr.memoryDataList.Count;
        if (m_SelectedTab != null)
        {
            // Saves the current page so createGashaPage can restore it when the player returns
            // from the animation.
            GashaAnimData.gashaPage = m_SelectedTab.m_NowGashaPage;
        }
        // The pull history is replaced wholesale, and only when the response contains it.
        if (result.ContainsKey("gasha_history_result"))
        {
            AppMgr.gashaHistoryList.Clear();
            foreach (string history in (IList)result["gasha_history_result"])
            {
                AppMgr.gashaHistoryList.Add(System.Convert.ToString(history));
            }
        }
    }

    /// <summary>
    /// Fetches the gasha list and passes the parsed JSON to TitleMgr.inputGasha.
    /// </summary>
    public static void callGashaList()
    {
        WWWForm form = new WWWForm();
        WebClient.GetComponent().callWebApi(AppMgr.GetWebServerApiAddr() + "gasha/list", callBackGashaList, form);
    }

    private static void callBackGashaList(string text)
    {
        Dictionary<string, object> result = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
        TitleMgr.inputGasha(result);
    }

    /// <summary>
    /// Sends the current page's gasha id, the selected lot and that lot's current price as
    /// check_price, shows the loading circle, and continues in webCallBackStoneUpdate.
    /// </summary>
    private void createGashaResultData()
    {
        GashaData gasha = m_SelectedTab.m_OpenGashaList[m_SelectedTab.m_NowGashaPage];
        WWWForm form = new WWWForm();
        form.AddField("gasha_id", gasha.gashaId);
        form.AddField("gasha_lot_id", nowSelectLotId);
        form.AddField("check_price", gasha.GetNowLot(nowSelectLotId).GetNowPrice());
        openCircleLoading(0.502f);
        webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "gasha/gasha", webCallBackStoneUpdate, form);
    }

    /// <summary>
    /// Builds the offer list for the current gasha once; a gasha id already in the cache ends the
    /// coroutine. The cache entry is added before the build finishes, so a later tap reuses it even
    /// while rows are still being added.
    /// </summary>
    private IEnumerator createOfferMemoryList()
    {
        GashaData gasha = m_SelectedTab.m_OpenGashaList[m_SelectedTab.m_NowGashaPage];
        int tempNowGashaPage = gasha.gashaId;
        if (offerMemoryListList.ContainsKey(tempNowGashaPage))
        {
            yield break;
        }

        UIScrollView offerListScroll = Object.Instantiate<UIScrollView>(Resources.Load<UIScrollView>("Prefab/Gasha/GashaOfferScrollView"));
        offerMemoryListList.Add(tempNowGashaPage, offerListScroll.gameObject);
        offerListScroll.name = tempNowGashaPage.ToString();
        offerListScroll.transform.parent = memoryListWindowTween.transform;
        offerListScroll.transform.localScale = Vector3.one;
        offerListScroll.transform.localPosition = Vector3.zero;
        offerListScroll.verticalScrollBar = memoryListWindowTween.transform.FindChild("ScrollBar").GetComponent<UIScrollBar>();
        // scrollGridTrans must be set before the helper calls below, because createMenuTitle and
        // createOfferMemory parent their rows under it.
        scrollGridTrans = offerListScroll.transform.FindChild("Grid").gameObject.transform;

        // tmpVec is the running y cursor. Titles move it down half an
        // OFFER_MEMORY_INTER_POS_LENGTH, pick-up rows a full one, and other rows
        // OFFER_MEMORY_OTHER_INTER_POS_LENGTH.
        Vector3 tmpVec = Vector3.zero;
        UILabel rollPickUpLabel = createMenuTitle(ref tmpVec);
        rollPickUpLabel.text = GashaDef.GASHA_ROLL_PICK_UP_TXT;
        rollPickUpLabel.fontSize = GashaDef.GASHA_ROLL_PICK_UP_FONTSIZE;
        foreach (GashaDef.GashaOutMemoryData offer in gasha.rollPickUpMemoryList)
        {
            // Yields one frame before each row so a long list is built over several frames.
            yield return 0;
            createOfferMemory(offer, ref tmpVec);
        }

        createMenuTitle(ref tmpVec).text = GashaDef.GASHA_PICK_UP_TXT;
        foreach (GashaDef.GashaOutMemoryData offer in gasha.pickUpMemoryList)
        {
            yield return 0;
            createOfferMemory(offer, ref tmpVec);
        }

        createMenuTitle(ref tmpVec).text = GashaDef.GASHA_NO_PICK_UP_TXT;
        // Memories that are not pick-ups use the shorter OfferOtherMemory prefab, which shows the
        // name, character, skill and rarity but no stats.
        foreach (GashaDef.GashaOutMemoryData offer in gasha.memoyList)
        {
            yield return 0;
            GameObject offerObj = Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/Gasha/Dynamic/OfferOtherMemory"));
            OfferMemory offerOtherMemoryInfo = offerObj.GetComponent<OfferMemory>();
            offerObj.transform.parent = scrollGridTrans;
            offerObj.transform.localScale = Vector3.one;
            offerOtherMemoryInfo.nameLabel.text = offer.memoryData.memoryName;
            offerOtherMemoryInfo.charaName.text = offer.charaText;
            offerOtherMemoryInfo.skillName.text = offer.memoryData.skillData.skillName;
            offerOtherMemoryInfo.skillDetail.text = offer.memoryData.skillData.skillExplnatory;
            setRarityIcon(offerOtherMemoryInfo, offer.memoryData.rarity);
            setOtherDispMode(offerOtherMemoryInfo, getNowGashaPage().disp_mode);
            offerObj.transform.localPosition = tmpVec;
            tmpVec.y -= GashaDef.OFFER_MEMORY_OTHER_INTER_POS_LENGTH;
        }

        // The attention notice always closes the list, below the last row.
        GameObject attentionObj = Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/Gasha/Dynamic/AttentionWindow"));
        attentionObj.transform.parent = scrollGridTrans;
        attentionObj.transform.localScale = Vector3.one;
        attentionObj.transform.localPosition = tmpVec;
        tmpVec.y -= GashaDef.OFFER_MEMORY_OTHER_INTER_POS_LENGTH;
        attentionObj.transform.FindChild("AttentionText").GetComponent<UILabel>().text = GashaDef.GASHA_ATTENTION;
        yield return 0;
    }

    /// <summary>
    /// Places a section title at the cursor, moves the cursor down half a row, and returns the
    /// title's label so the caller can set the text.
    /// </summary>
    private UILabel createMenuTitle(ref Vector3 position)
    {
        GameObject title = Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/Common/MenuTitle"));
        title.transform.parent = scrollGridTrans;
        title.transform.localScale = Vector3.one;
        title.transform.localPosition = position;
        position.y -= GashaDef.OFFER_MEMORY_INTER_POS_LENGTH / 2f;
        return title.transform.FindChild("TitleLabel").GetComponent<UILabel>();
    }

    /// <summary>
    /// Each stat is wrapped in the colour prefix from RollMemory.setParamColor and NGUI's "[-]" end
    /// tag, which restores the previous colour after the number.
    /// </summary>
    private void createOfferMemory(GashaDef.GashaOutMemoryData offer, ref Vector3 position)
    {
        Dictionary<string, string> paramColor = RollMemory.setParamColor(offer.memoryData);
        GameObject offerObj = Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefab/Gasha/Dynamic/OfferMemory"));
        OfferMemory offerMemoryInfo = offerObj.GetComponent<OfferMemory>();
        offerObj.transform.parent = scrollGridTrans;
        offerObj.transform.localScale = Vector3.one;

        var status = offer.memoryData.memoryStatus;
        offerMemoryInfo.nameLabel.text = offer.memoryData.memoryName;
        offerMemoryInfo.memoryPow.text = paramColor["pow"] + status.power.ToString() + "[-]";
        offerMemoryInfo.memorySpd.text = paramColor["spd"] + status.speed.ToString() + "[-]";
        offerMemoryInfo.memoryTec.text = paramColor["tec"] + status.technique.ToString() + "[-]";
        offerMemoryInfo.memoryBrn.text = paramColor["brn"] + status.brain.ToString() + "[-]";
        offerMemoryInfo.memoryStm.text = paramColor["stm"] + status.staminaMax.ToString() + "[-]";
        offerMemoryInfo.memoryJmp.text = paramColor["jmp"] + status.jump.ToString() + "[-]";
        offerMemoryInfo.memoryTotal.text = paramColor["total"] + status.calcTotalPower().ToString() + "[-]";
        offerMemoryInfo.memoryServe.text = paramColor["serve"] + status.getServeStatus().ToString() + "[-]";
        offerMemoryInfo.memoryReceive.text = paramColor["receive"] + status.getReceiveStatus().ToString() + "[-]";
        offerMemoryInfo.memoryToss.text = paramColor["toss"] + status.getTossStatus().ToString() + "[-]";
        offerMemoryInfo.memorySpike.text = paramColor["spike"] + status.getSpikeStatus().ToString() + "[-]";
        offerMemoryInfo.memoryBlock.text = paramColor["block"] + status.getBlockStatus().ToString() + "[-]";
        offerMemoryInfo.skillName.text = offer.memoryData.skillData.skillName;
        offerMemoryInfo.skillDetail.text = offer.memoryData.skillData.skillExplnatory;
        setNormalDispMode(offerMemoryInfo, getNowGashaPage().disp_mode);

        // Memory cut art is addressed by the master id padded to five digits, so id 42 loads
        // "00042"; the texture is applied asynchronously.
        ASSET asset = Utility.packageAssetData(AssetBundleDef.BundleNameType.MEMORY_CUT, offer.memoryData.masterMemoryID.ToString("d5"));
        StartCoroutine(Utility.texture2DSetUITexture(offerMemoryInfo.memoryTexture, asset, true, true, null, null, false));
        setRarityIcon(offerMemoryInfo, offer.memoryData.rarity);

        offerObj.transform.localPosition = position;
        position.y -= GashaDef.OFFER_MEMORY_INTER_POS_LENGTH;
    }

    /// <summary>
    /// Creates the rarity icon only once per row and reuses it afterwards. It then sets depth 11
    /// and the given rarity.
    /// </summary>
    private void setRarityIcon(OfferMemory info, int rarity)
    {
        if (info.rarityIconS == null)
        {
            info.rarityIconS = MemoryRarityIconS.createInstance(info.rarityObj.transform, OfferMemory.RARITY_ICON_POSITION);
        }
        info.rarityIconS.setDepth(11);
        info.rarityIconS.setRarity(rarity, false);
    }

    /// <summary>
    /// Shows exactly one of the skill, stats or action panels for pick-up rows. Any other mode
    /// leaves the panels as they are.
    /// </summary>
    private static void setNormalDispMode(OfferMemory info, GashaDef.DispMode mode)
    {
        switch (mode)
        {
            case GashaDef.DispMode.PARAM:
                info.memorySkill.SetActive(false);
                info.memoryParam.SetActive(true);
                info.memoryAction.SetActive(false);
                break;
            case GashaDef.DispMode.ACTION:
                info.memorySkill.SetActive(false);
                info.memoryParam.SetActive(false);
                info.memoryAction.SetActive(true);
                break;
            case GashaDef.DispMode.SKILL:
                info.memorySkill.SetActive(true);
                info.memoryParam.SetActive(false);
                info.memoryAction.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Rows for other memories have no action panel, so ACTION mode shows the stats panel, the same
    /// as PARAM.
    /// </summary>
    private static void setOtherDispMode(OfferMemory info, GashaDef.DispMode mode)
    {
        switch (mode)
        {
            case GashaDef.DispMode.PARAM:
            case GashaDef.DispMode.ACTION:
                info.memoryParam.SetActive(true);
                info.memorySkill.SetActive(false);
                break;
            case GashaDef.DispMode.SKILL:
                info.memoryParam.SetActive(false);
                info.memorySkill.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Expects the selected tab to have a page at m_NowGashaPage.
    /// </summary>
    private GashaPage getNowGashaPage()
    {
        return m_SelectedTab.m_GashaListObj[m_SelectedTab.m_NowGashaPage].GetComponent<GashaPage>();
    }

    /// <summary>
    /// Opens the too-many-memories window and writes the current memory count against the box
    /// capacity into its label.
    /// </summary>
    private void tooManyMemory()
    {
        tooManyMemoryWindowTween.PlayForward();
        tooManyMemoryMemoryLabel.text = string.Format(GashaDef.GASHA_MEMORY_NUM_FORMAT, AppMgr.memoryDataList.Count, AppMgr.userData.memoryBoxValue);
    }

    /// <summary>
    /// Called when page centering settles. The page number comes from the "GashaPage" + index name
    /// set in createGashaPage, and re-centering the current page does nothing.
    /// </summary>
    public void swipeTeam(GameObject obj)
    {
        if (isNextLoading)
        {
            return;
        }
        if (obj == null)
        {
            return;
        }
        int pageNo = int.Parse(obj.name.Replace("GashaPage", string.Empty));
        if (pageNo == m_SelectedTab.m_NowGashaPage)
        {
            return;
        }
        // The first centering after a banner or footer jump would report the page that was under
        // the view before the jump. The jumped-to page is re-applied instead, and the flag is
        // cleared.
        if (isBannerCheckPage)
        {
            setPage(m_SelectedTab.m_NowGashaPage);
            isBannerCheckPage = false;
        }
        else
        {
            setPage(pageNo);
        }
    }

    /// <summary>
    /// Increments first and then passes the new value to setPage, so no step branch runs and only
    /// the wrap applies. With 4 pages, tapping right on page 3 gives 4, which wraps to 0.
    /// </summary>
    public void tapRightBtn()
    {
        setPage(++m_SelectedTab.m_NowGashaPage);
    }

    public void tapLeftBtn()
    {
        // Same as tapRightBtn in the other direction: left on page 0 gives -1, which wraps to the
        // last page.
        setPage(--m_SelectedTab.m_NowGashaPage);
    }

    private void setPage(int no)
    {
        // A confirmation window that is still open (scale not zero) is cancelled before the page
        // changes.
        if (gashaConfWindow.transform.localScale != Vector3.zero)
        {
            GashaCancel();
        }

        // Out-of-range numbers wrap, and a jump between the first and last page is taken directly.
        // Any other target moves only one page toward no. For example, with 5 pages a request from
        // page 1 to page 3 lands on page 2.
        if (no >= m_SelectedTab.m_MaxGashaCount)
        {
            m_SelectedTab.m_NowGashaPage = 0;
        }
        else if (no < 0)
        {
            m_SelectedTab.m_NowGashaPage = m_SelectedTab.m_MaxGashaCount - 1;
        }
        else if ((m_SelectedTab.m_NowGashaPage == 0 && no == m_SelectedTab.m_MaxGashaCount - 1) ||
                 (m_SelectedTab.m_NowGashaPage == m_SelectedTab.m_MaxGashaCount - 1 && no == 0))
        {
            m_SelectedTab.m_NowGashaPage = no;
        }
        else if (m_SelectedTab.m_NowGashaPage < no)
        {
            m_SelectedTab.m_NowGashaPage++;
        }
        else if (m_SelectedTab.m_NowGashaPage > no)
        {
            m_SelectedTab.m_NowGashaPage--;
        }

        // A tab without pages stops here, after the page index has been set.
        if (m_SelectedTab.m_GashaListObj.Count <= 0)
        {
            return;
        }

        GashaData gasha = m_SelectedTab.m_OpenGashaList[m_SelectedTab.m_NowGashaPage];
        // Without a first roll image, one-picture and pile-up gauge layouts hide the pick-up
        // roller, and other layouts show it. Pages with a first roll image always keep the roller
        // active.
        if (gasha.firstRollImgId == 0)
        {
            if (gasha.layoutType == (int)GashaDef.GashaLayoutType.ONEPICTURE_GASHA_LAYOUT || gasha.layoutType == (int)GashaDef.GashaLayoutType.PILEUP_GAUGE)
            {
                if (m_SelectedTab.m_PickUpRollMemory.isShow)
                {
                    m_SelectedTab.m_PickUpRollMemory.Hide((EventDelegate.Callback)null);
                }
                m_SelectedTab.m_PickUpRollMemory.gameObject.SetActive(false);
            }
            else
            {
                if (!m_SelectedTab.m_PickUpRollMemory.isShow)
                {
                    m_SelectedTab.m_PickUpRollMemory.Show((EventDelegate.Callback)null);
                }
                m_SelectedTab.m_PickUpRollMemory.gameObject.SetActive(true);
            }
        }
        else
        {
            m_SelectedTab.m_PickUpRollMemory.gameObject.SetActive(true);
        }

        m_SelectedTab.m_Center.CenterOn(m_SelectedTab.m_GashaListObj[m_SelectedTab.m_NowGashaPage].transform);
        // Every tab's lights are reset first, then the current page's light on the selected tab is
        // lit.
        foreach (GashaTab tab in m_Tabs)
        {
            foreach (UISprite light in tab.m_LightList)
            {
                light.spriteName = SurfDef.LIGHT_BTN_NAME[0];
            }
        }
        for (int i = 0; i < m_SelectedTab.m_MaxGashaCount; i++)
        {
            if (i == m_SelectedTab.m_NowGashaPage)
            {
                m_SelectedTab.m_LightList[i].spriteName = SurfDef.LIGHT_BTN_NAME[1];
            }
            else
            {
                m_SelectedTab.m_LightList[i].spriteName = SurfDef.LIGHT_BTN_NAME[0];
            }
        }

        header.setExplanatory(gasha.gashaContent);
        ASSET bgAsset = Utility.packageAssetData(AssetBundleDef.BundleNameType.BG, string.Concat(GashaDef.GASHA_BG_NAME, gasha.backImgId.ToString("00")));
        StartCoroutine(Utility.texture2DSetUITexture(textureBG, bgAsset, true, false, null, null, false));
        // Restarts the pick-up rotation for the new page, using the same phase and timer values as
        // the initial ones.
        nowPickUpCount = 0;
        call_cnt = 2;
        pickUpChangeTimer = GashaDef.PICK_UP_MEMORY_CHANGE_INTER_TIME;

        // The details button appears only when the gasha has popup button text; its label is set
        // from a fixed string.
        if (!string.IsNullOrEmpty(gasha.popupBtnText))
        {
            PopupButton.gameObject.SetActive(true);
            PopupButton.GetComponentInChildren<UILabel>().text = "ガシャ詳細";
        }
        else
        {
            PopupButton.gameObject.SetActive(false);
        }

        // The popup image name is only built when popupImgId is non-zero; otherwise an empty name
        // is passed.
        string popupImgName = gasha.popupImgId != 0 ? string.Concat(GashaDef.SNAME_SUFFIX_POPUPIMG, gasha.popupImgId) : string.Empty;
        PopupWindow.SetData(gasha.popupImgCaption, popupImgName, gasha.popupTextCapiton, gasha.popupText);
        memoryRate.SetData(gasha.memoryRateAttentionText, gasha.rollPickUpMemoryList, gasha.pickUpMemoryList, gasha.memoyList, gasha.lotList, 0);
        memoryRateBtnGrid.Reposition();

        // For event gashas the reward board is destroyed and rebuilt on every page change, then
        // created closed. It is filled with image, text and caption content and the reward icons.
        if (gasha.eventTrainingGashaData != null)
        {
            if (eventGashaRewardBoard != null)
            {
                Object.Destroy(eventGashaRewardBoard.gameObject);
            }
            eventGashaRewardBoard = EventTrainingPointRewardBoard.Create(objNGUIRoot.transform, Vector3.zero, gasha.eventTrainingGashaData.eventID);
            eventGashaRewardBoard.setGashaMgr(this);
            eventGashaRewardBoard.pointName = gasha.pileupPointName;
            eventGashaRewardBoard.gameObject.SetActive(true);
            eventGashaRewardBoard.Close(false);

            GashaContent imageContent = GashaContent.CreateImageContent(eventGashaRewardBoard.table.transform, gasha.popupImgCaption, popupImgName);
            // The prefixes 1, 2 and 3 give the three content names an image, text, caption order
            // for anything that orders children by name.
            imageContent.name = "1" + imageContent.name;
            GashaContent textContent = GashaContent.CreateTextContent(eventGashaRewardBoard.table.transform, gasha.popupTextCapiton, gasha.popupText, null);
            textContent.name = "2" + textContent.name;
            GashaContent captionContent = GashaContent.CreateCaptionContent(eventGashaRewardBoard.table.transform, "報酬一覧");
            captionContent.name = "3" + captionContent.name;
            eventGashaRewardBoard.CreateIcons(gasha.eventTrainingGashaData);
        }
        objSound.PlaySE(SurfDef.SE.SWIPE, true);
    }

    /// <summary>
    /// Undoes the current sub-state. Overlays return to START, and the rate view returns to the
    /// memory list. Memory detail returns to the reward list, and the present box returns to the
    /// saved preSceneType.
    /// </summary>
    public void backKey()
    {
        switch (sceneType)
        {
            case GashaDef.GashaSceneType.START:
                header.collideEnableAll(false, true);
                footer.collideEnable(false);
                changeScene(SurfDef.Scene.SCENE_HOME);
                break;
            case GashaDef.GashaSceneType.MEMORY_LIST:
                header.collideEnableAll(false, true);
                footer.collideEnable(false);
                sceneType = GashaDef.GashaSceneType.START;
                header.startBackKey(GashaDef.HEADER_PICKUP_TITLE[(int)sceneType]);
                header.setExplanatory(m_SelectedTab.m_OpenGashaList[m_SelectedTab.m_NowGashaPage].gashaContent);
                // Closing the memory list also deactivates every cached offer list, so the next
                // open activates only the list for the page shown then.
                memoryListWindowTween.PlayReverse();
                foreach (int gashaId in offerMemoryListList.Keys)
                {
                    if (offerMemoryListList[gashaId] != null)
                    {
                        offerMemoryListList[gashaId].SetActive(false);
                    }
                }
                break;
            case GashaDef.GashaSceneType.CONTENT_POPUP:
                header.collideEnableAll(false, true);
                footer.collideEnable(false);
                sceneType = GashaDef.GashaSceneType.START;
                header.startBackKey(GashaDef.HEADER_PICKUP_TITLE[(int)sceneType]);
                header.setExplanatory(m_SelectedTab.m_OpenGashaList[m_SelectedTab.m_NowGashaPage].gashaContent);
                PopupWindow.Hide(null);
                break;
            case GashaDef.GashaSceneType.EVENT_REWRAD_LIST:
                header.collideEnableAll(false, true);
                footer.collideEnable(false);
                sceneType = GashaDef.GashaSceneType.START;
                header.startBackKey(GashaDef.HEADER_PICKUP_TITLE[(int)sceneType]);
                header.setExplanatory(m_SelectedTab.m_OpenGashaList[m_SelectedTab.m_NowGashaPage].gashaContent);
                eventGashaRewardBoard.Close(false);
                break;
            case GashaDef.GashaSceneType.MEMORY_RATE:
                sceneType = GashaDef.GashaSceneType.MEMORY_LIST;
                header.startBackKey(GashaDef.HEADER_PICKUP_TITLE[(int)sceneType]);
                header.setExplanatory(MarqueeDef.MARQUEE_GASHA[(int)sceneType]);
                // Shows the change-button panel again, which the rate view hid when it opened.
                memoryListWindowTween.transform.FindChild("ChangeBtnPanel").gameObject.SetActive(true);
                footer.collideEnable(true);
                memoryRate.Hide(null);
                break;
            case GashaDef.GashaSceneType.MEMORY_DETAIL:
                sceneType = GashaDef.GashaSceneType.EVENT_REWRAD_LIST;
                if (rewardMemoryDetail != null)
                {
                    rewardMemoryDetail.closeWindow();
                }
                header.startBackKey(GashaDef.HEADER_PICKUP_TITLE[(int)sceneType]);
                header.setExplanatory(MarqueeDef.MARQUEE_GASHA[(int)sceneType]);
                break;
            case GashaDef.GashaSceneType.PRESENT_BOX:
                sceneType = preSceneType;
                header.presentBox.updateBalloon();
                header.startBackKey(preBackkeyTitle);
                header.setExplanatory(header.preExplanatoryText);
                // Refreshes the item view on every page of the selected tab, since items received
                // from the present box can change what the pages show.
                for (int i = 0; i < m_SelectedTab.m_OpenGashaList.Count; i++)
                {
                    m_SelectedTab.m_GashaListObj[i].GetComponent<GashaPage>().UpdateItemView();
                }
                break;
        }
    }

    /// <summary>
    /// The hardware back key leaves for the home scene, whatever the sub-state.
    /// </summary>
    public override void tapBackKeyMgr()
    {
        changeScene(SurfDef.Scene.SCENE_HOME);
    }

    /// <summary>
    /// Dispatches on the name of the NGUI button that raised the current click.
    /// </summary>
    public void tapBtn()
    {
        switch (UIButton.current.name)
        {
            case "BusinessTransactionBtn":
            {
                RulePanel rulePanel = Object.Instantiate<RulePanel>(Resources.Load<RulePanel>("Prefab/Common/RulePanel"));
                rulePanel.transform.parent = objNGUIRoot.transform;
                rulePanel.transform.localScale = Vector3.one;
                rulePanel.transform.localPosition = Vector3.zero;
                StartCoroutine(rulePanel.setData(RulePanel.RuleType.TRANSACTION));
                break;
            }
            case "MemoryListBtn":
            {
                header.collideEnableAll(true, false);
                footer.collideEnable(true);
                // Activates the cached list for the current gasha and resets its scroll position,
                // and deactivates all others. The list is built only when no cached view with a
                // UIScrollView exists for this gasha.
                bool listExists = false;
                foreach (int gashaId in offerMemoryListList.Keys)
                {
                    if (gashaId == m_SelectedTab.m_OpenGashaList[m_SelectedTab.m_NowGashaPage].gashaId)
                    {
                        if (offerMemoryListList[gashaId] != null)
                        {
                            offerMemoryListList[gashaId].SetActive(true);
                            UIScrollView scrollView = offerMemoryListList[gashaId].GetComponent<UIScrollView>();
                            if (scrollView != null)
                            {
                                scrollView.ResetPosition();
                                listExists = true;
                            }
                        }
                    }
                    else if (offerMemoryListList[gashaId] != null)
                    {
                        offerMemoryListList[gashaId].SetActive(false);
                    }
                }
                if (!listExists)
                {
                    StartCoroutine(createOfferMemoryList());
                }
                // The switch button label is indexed by the current page's display mode.
                ChangeBtnLabel.text = GashaDef.SWIRCH_SORT_BTN_LABEL[(int)getNowGashaPage().disp_mode];
                memoryListWindowTween.PlayForward();
                sceneType = GashaDef.GashaSceneType.MEMORY_LIST;
                header.startBackKey(GashaDef.HEADER_PICKUP_TITLE[(int)sceneType]);
                header.setExplanatory(MarqueeDef.MARQUEE_GASHA[(int)sceneType]);
                break;
            }
            case "BusinessCloseBtn":
                businessWindowTween.PlayReverse();
                break;
            case "GashaCancelBtn":
                GashaCancel();
                break;
            case "GoGashaBtn":
                // goGashaOk comes from the confirmation window. When it is false the player is
                // sent to earn the currency instead of pulling.
                if (gashaConfWindow.goGashaOk)
                {
                    createGashaResultData();
                }
                else
                {
                    GashaData gasha = m_SelectedTab.m_OpenGashaList[m_SelectedTab.m_NowGashaPage];
                    int eventId = gasha.eventId;
                    int itemId = gasha.GetNowLot(nowSelectLotId).itemID;
                    // An event gasha whose lot item id is not 1 and whose event type is 1 or 4
                    // opens the training scene for that event through
                    // BannerList.eventSceneChangeID. Every other case opens the payment scene.
                    if (eventId != 0 && AppMgr.eventTrainingDataList.ContainsKey(eventId) && itemId != 1)
                    {
                        switch ((int)AppMgr.eventTrainingDataList[eventId].eventType)
                        {
                            case 1:
                            case 4:
                                BannerList.eventSceneChangeID = eventId;
                                changeScene(SurfDef.Scene.SCENE_TRAINING);
                                break;
                            default:
                                changeScene(SurfDef.Scene.SCENE_PAYMENT);
                                break;
                        }
                    }
                    else
                    {
                        changeScene(SurfDef.Scene.SCENE_PAYMENT);
                    }
                }
                break;
            case "GoShopCancelBtn":
                tooManyMemoryWindowTween.PlayReverse();
                break;
            case "GoShopBtn":
                changeScene(SurfDef.Scene.SCENE_SHOP);
                break;
            case "PopupBtn":
                header.collideEnableAll(true, false);
                footer.collideEnable(true);
                // Event gashas open the reward board, after re-laying out its grid, table and
                // scroll view. Other gashas open the plain popup window.
                if (m_SelectedTab.m_OpenGashaList[m_SelectedTab.m_NowGashaPage].eventTrainingGashaData != null)
                {
                    sceneType = GashaDef.GashaSceneType.EVENT_REWRAD_LIST;
                    header.startBackKey(GashaDef.HEADER_PICKUP_TITLE[(int)sceneType]);
                    eventGashaRewardBoard.grid.Reposition();
                    eventGashaRewardBoard.table.Reposition();
                    eventGashaRewardBoard.scrollView.ResetPosition();
                    eventGashaRewardBoard.Open(null);
                }
                else
                {
                    sceneType = GashaDef.GashaSceneType.CONTENT_POPUP;
                    PopupWindow.Show();
                }
                break;
            case "ChangeBtn":
                TapChangeButton();
                break;
            case "ShowRateBtn":
            // Both rate buttons open the rate view and hide the change-button panel, which backKey
            // shows again.
            case "ShowRateBtn2":
                memoryRate.Show();
                sceneType = GashaDef.GashaSceneType.MEMORY_RATE;
                header.startBackKey(GashaDef.HEADER_PICKUP_TITLE[(int)sceneType]);
                header.setExplanatory(MarqueeDef.MARQUEE_GASHA[(int)sceneType]);
                memoryListWindowTween.transform.FindChild("ChangeBtnPanel").gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Closes the confirmation window and clears nowSelectGashaCount and isGashaBtn, the two locks
    /// TapGashaButton checks, so a new pull can be started.
    /// </summary>
    public void GashaCancel()
    {
        gashaConfWindowTween.PlayReverse();
        nowSelectGashaCount = 0;
        gashaConfWindow.isGashaBtn = true;
        header.collideEnableAll(false, true);
        footer.collideEnable(false);
    }

    /// <summary>
    /// Opens the confirmation window for the selected lot. It stops first if the memory box is
    /// full, if the page's gasha is not nowSelectGashaId, or if a window is already pending.
    /// </summary>
    public void TapGashaButton()
    {
        if (AppMgr.memoryDataList.Count >= AppMgr.userData.memoryBoxValue)
        {
            tooManyMemory();
            return;
        }
        GashaData gasha = m_SelectedTab.m_OpenGashaList[m_SelectedTab.m_NowGashaPage];
        if (gasha.gashaId != nowSelectGashaId)
        {
            AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "gashaID diff open =" + gasha.gashaId + " nowSelect = " + nowSelectGashaId);
            return;
        }
        if (!gashaConfWindow.isGashaBtn)
        {
            AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "isGashaBtn == false");
            return;
        }
        // A non-zero nowSelectGashaCount means a confirmation is already open. Only GashaCancel
        // and the start of the scene reset it.
        if (nowSelectGashaCount != 0)
        {
            AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "nowSelectGashaCount != 0  count = " + nowSelectGashaCount);
            return;
        }
        header.collideEnableAll(true, true);
        footer.collideEnable(true);
        // The payment type comes from the lot's item id and decides which balance
        // ParseWebCallBackStoneUpdate deducts after the pull.
        nowSelectGashaType = GashaDef.To_GashaType(gasha.GetNowLot(nowSelectLotId).itemID);
        AppMgr.gashaType = nowSelectGashaType;
        nowSelectGashaCount = gasha.GetNowLot(nowSelectLotId).pullCount;
        gashaConfWindow.setConfWindow(gasha.GetNowLot(nowSelectLotId), gasha.eventId);
    }

    /// <summary>
    /// Comparison for sorting: ascending by master memory id, then by rarity. Equal id and rarity
    /// compare as 0.
    /// </summary>
    public static int CompareGashaMemoryList(GashaDef.GashaOutMemoryData x, GashaDef.GashaOutMemoryData y)
    {
        if (x.memoryData.masterMemoryID > y.memoryData.masterMemoryID)
        {
            return 1;
        }
        if (x.memoryData.masterMemoryID < y.memoryData.masterMemoryID)
        {
            return -1;
        }
        if (x.memoryData.rarity > y.memoryData.rarity)
        {
            return 1;
        }
        if (x.memoryData.rarity < y.memoryData.rarity)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Plays each scratch queued by ParseWebCallBackStoneUpdate, one after another. The lot ids are
    /// copied with ToArray because each id is removed from the list inside the loop.
    /// </summary>
    private IEnumerator GashaScratchStart()
    {
        yield return new WaitUntil(() => AppMgr.gashaDataList != null);
        foreach (GashaData gashaData in AppMgr.gashaDataList)
        {
            foreach (int gashaLot in gashaData.scratchWaitLotIdList.ToArray())
            {
                Queue<GashaData.Lot.ScratchReward> rewardQueue = new Queue<GashaData.Lot.ScratchReward>();
                // Unclaimed rewards of the lot's first step are queued in dictionary order. Each
                // unscratched position (false) takes the next one, and scratched positions get
                // null. This needs at least as many unclaimed rewards as unscratched positions, or
                // Dequeue throws.
                foreach (GashaData.Lot.ScratchReward reward in gashaData.lotList[gashaLot][0].scratchRewardList.Values)
                {
                    if (!reward.getFlag)
                    {
                        rewardQueue.Enqueue(reward);
                    }
                }
                List<GashaData.Lot.ScratchReward> rewards = new List<GashaData.Lot.ScratchReward>();
                foreach (KeyValuePair<int, bool> pair in gashaData.lotList[gashaLot][0].scratchPosList)
                {
                    if (!pair.Value)
                    {
                        rewards.Add(rewardQueue.Dequeue());
                    }
                    else
                    {
                        rewards.Add(null);
                    }
                }
                gashaData.scratchWaitLotIdList.Remove(gashaLot);

                // The atlas is downloaded for every scratch before the scratch object is created,
                // and the loop waits for each scratch to finish playing.
                List<ASSET> atlasAssetList = Utility.packageAtlasData("AtlasGashaAnim");
                foreach (ASSET asset in atlasAssetList)
                {
                    yield return AssetLoader.Instance.DownloadCoroutine<Object>(asset.bundleName, asset.name, null);
                }
                GashaScratch scratch = GashaScratch.create(objNGUIRoot.transform, gashaData.gashaId, gashaLot, rewards, gashaData);
                yield return StartCoroutine(scratch.play());
            }
        }
        yield return null;
    }

    /// <summary>
    /// Shows pending pile-up gauge sequences. It ends at once when no gasha has pile-up data;
    /// otherwise it loads the atlases and three background textures behind the loading circle.
    /// </summary>
    private IEnumerator GashaGaugeStart()
    {
        Texture2D bg1 = null;
        Texture2D bg2 = null;
        Texture2D bg3 = null;
        yield return new WaitUntil(() => AppMgr.gashaDataList != null);

        bool bExist = false;
        foreach (GashaData gashaData in AppMgr.gashaDataList)
        {
            if (gashaData.pileupDataList.Count > 0)
            {
                bExist = true;
                break;
            }
        }
        if (!bExist)
        {
            yield break;
        }

        openCircleLoading(0.502f);
        List<ASSET> atlasAssetList = Utility.packageAtlasData("AtlasBattle");
        foreach (ASSET asset in atlasAssetList)
        {
            yield return AssetLoader.Instance.DownloadCoroutine<Object>(asset.bundleName, asset.name, null);
        }
        List<ASSET> atlasGashaAssetList = Utility.packageAtlasData("AtlasGasha");
        foreach (ASSET asset in atlasGashaAssetList)
        {
            yield return AssetLoader.Instance.DownloadCoroutine<Object>(asset.bundleName, asset.name, null);
        }

        ASSET assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.BG, GashaDef.TEXTUER_ASSET_NAME[4]);
        yield return AssetLoader.Instance.DownloadCoroutine<Texture2D>(assetData.bundleName, assetData.name, temp => bg1 = temp);
        assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.BG, GashaDef.TEXTUER_ASSET_NAME[5]);
        yield return AssetLoader.Instance.DownloadCoroutine<Texture2D>(assetData.bundleName, assetData.name, temp => bg2 = temp);
        assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.BG, GashaDef.TEXTUER_ASSET_NAME[6]);
        yield return AssetLoader.Instance.DownloadCoroutine<Texture2D>(assetData.bundleName, assetData.name, temp => bg3 = temp);

        // The third texture becomes the full-screen backdrop for the sequence; all three are
        // passed to each gauge.
        PileupGashaBG.mainTexture = bg3;
        hideCircleLoading();
        PileupGashaBG.gameObject.SetActive(true);

        foreach (GashaData gashaData in AppMgr.gashaDataList)
        {
            // The gauge lists are copied to an array because each pull id is removed from the
            // dictionary inside the loop.
            List<GashaDef.PileupGaugeData>[] gaugeLists = new List<GashaDef.PileupGaugeData>[gashaData.pileupDataList.Count];
            gashaData.pileupDataList.Values.CopyTo(gaugeLists, 0);
            foreach (List<GashaDef.PileupGaugeData> gaugeList in gaugeLists)
            {
                GashaGauge gashaGauge = GashaGauge.createInstance(objNGUIRoot.transform, gashaData.eventTrainingGashaData, gashaData.gashaId, gashaData.eventId, gaugeList[0].niceSize, gaugeList[0].donpishaSize, gaugeList[0].pullId, bg1, bg2, bg3, gashaData.pileupPointName, null);
                // Waits until the gauge object is destroyed, which Unity's null check reports,
                // before the next gauge is created.
                yield return new WaitWhile(() => gashaGauge != null);
                long pullIdTemp = gaugeList[0].pullId;
                gashaData.pileupDataList.Remove(pullIdTemp);
            }
        }

        PileupGashaBG.gameObject.SetActive(false);
        // After all gauges, the backdrop is hidden and the gauges on the selected tab's pages are
        // refreshed.
        foreach (GameObject pageObj in m_SelectedTab.m_GashaListObj)
        {
            GashaPage page = pageObj.GetComponent<GashaPage>();
            if (page != null)
            {
                page.GaugeUpdate();
            }
        }
    }

    /// <summary>
    /// Cycles the current page's display mode PARAM → SKILL → ACTION → PARAM. It then re-applies
    /// the mode to every row of that gasha's cached list, so that list must already be built.
    /// </summary>
    public void TapChangeButton()
    {
        GashaPage page = getNowGashaPage();
        switch (page.disp_mode)
        {
            case GashaDef.DispMode.PARAM:
                page.disp_mode = GashaDef.DispMode.SKILL;
                break;
            case GashaDef.DispMode.ACTION:
                page.disp_mode = GashaDef.DispMode.PARAM;
                break;
            case GashaDef.DispMode.SKILL:
                page.disp_mode = GashaDef.DispMode.ACTION;
                break;
        }
        ChangeBtnLabel.text = GashaDef.SWIRCH_SORT_BTN_LABEL[(int)page.disp_mode];

        Transform grid = offerMemoryListList[m_SelectedTab.m_OpenGashaList[m_SelectedTab.m_NowGashaPage].gashaId].transform.FindChild("Grid");
        foreach (Transform child in grid)
        {
            OfferMemory offerMemory = child.GetComponent<OfferMemory>();
            if (offerMemory == null)
            {
                continue;
            }
            if (offerMemory.type == OfferMemory.offerType.PickUp)
            {
                setNormalDispMode(offerMemory, page.disp_mode);
            }
            else if (offerMemory.type == OfferMemory.offerType.Other)
            {
                setOtherDispMode(offerMemory, page.disp_mode);
            }
        }
    }

    /// <summary>
    /// Saves the header title, the explanatory text and the sub-state before opening the present
    /// box, so backKey or the close event can restore them.
    /// </summary>
    private void pushPresentBoxBtn()
    {
        preBackkeyTitle = header.titleLabel.text;
        header.preExplanatoryText = header.explanatoryLabel.text;
        header.presentBox.openWindow();
        preSceneType = sceneType;
        sceneType = GashaDef.GashaSceneType.PRESENT_BOX;
    }

    /// <summary>
    /// Closes the present box and restores the saved sub-state and title. The explanatory line is
    /// taken from the marquee text for that sub-state, and the page item views are refreshed.
    /// </summary>
    private void presentNoPopupCloseEvent()
    {
        header.presentBox.updateBalloon();
        header.presentBox.closePresnetWindow();
        sceneType = preSceneType;
        header.startBackKey(preBackkeyTitle);
        header.setExplanatory(MarqueeDef.MARQUEE_GASHA[(int)sceneType]);
        for (int i = 0; i < m_SelectedTab.m_OpenGashaList.Count; i++)
        {
            m_SelectedTab.m_GashaListObj[i].GetComponent<GashaPage>().UpdateItemView();
        }
    }

    /// <summary>
    /// Returns true while the deadline has not yet passed, which keeps the wait in createGashaPage
    /// going until then.
    /// </summary>
    private bool isTimeOut(float endTime)
    {
        return Time.realtimeSinceStartup < endTime;
    }
}

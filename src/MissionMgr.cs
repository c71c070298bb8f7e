/*
 * Drives the mission screen. On start it finds four tab views (daily, weekly, monthly, normal),
 * asks the server for the mission list, turns each JSON entry into mission data, and builds one
 * list item for each mission under its tab's grid. Each tab keeps a count of missions in the CLEAR
 * state, meaning finished with the reward not yet taken, and that count decides whether the tab
 * shows its balloon. Claiming rewards, one at a time or up to ten at once, posts mission and group
 * IDs to the server; the reply marks those items ACHIEVED and re-sorts the grids. The static
 * sceneType and preSceneType form a small state machine shared by the back key, the present box
 * and the memory-reward detail.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class MissionMgr : SceneMgr {

    /// <summary>
    /// Holds the sub-screen to return to. It is set on entering the present box and restored when
    /// the present box closes.
    /// </summary>
    public static MissionDef.SceneType preSceneType = MissionDef.SceneType.MISSION_LIST;
	/// <summary>
	/// Current sub-screen. It indexes MissionDef.TITLE_NAME for the header title and picks the
	/// branch in tapBackBtn; Start resets it to MISSION_LIST.
	/// </summary>
	public static MissionDef.SceneType sceneType = MissionDef.SceneType.MISSION_LIST;
    /// <summary>
    /// Static list filled by packageMissionData. After the first load it is replaced by the entries
    /// that carry objectID.
    /// </summary>
    public static List<MissionDef.MissionData> missionList = new List<MissionDef.MissionData>();
    /// <summary>
    /// Tab currently shown. Claims and the marking of claimed items only touch this tab's grid.
    /// </summary>
    private MissionDef.MissionType listType;
    /// <summary>
    /// Missions keyed by objectID, which is the mission's position in the server list: 0 for the
    /// first, 1 for the second, and so on.
    /// </summary>
    private Dictionary<int, MissionDef.MissionData> missionAllDataList = new Dictionary<int, MissionDef.MissionData>();
    private MissionDef.MissionView dailyUI;
    private MissionDef.MissionView weeklyUI;
    private MissionDef.MissionView monthlyUI;
    private MissionDef.MissionView normalUI;
    /// <summary>
    /// Items whose rewards the pending request claims. A GetButton tap or the bundle button fills
    /// it, and missionListDeleteItem empties it once the server replies.
    /// </summary>
    private List<MissionItem> resultMissionList = new List<MissionItem>();
    /// <summary>
    /// Game-object names of the items in resultMissionList, used to find them among the grid's
    /// children.
    /// </summary>
    private List<string> deleteMissionList = new List<string>();
    /// <summary>
    /// Maps each item's game-object name ("missionItem" plus objectID) to the item; sortFunction
    /// reads mission data through it.
    /// </summary>
    private Dictionary<string, MissionItem> missionItemDictionary = new Dictionary<string, MissionItem>();
    private GameObject popUpObj;
    private UILabel popUpTitleLabel;
    private UILabel popUpTextLabel;
    public static MemoryListDetail rewardMemoryDetail;
    /// <summary>
    /// Items with memory rewards; loadMemoryTexture starts their icon loads one tab at a time.
    /// </summary>
    private List<MissionItem> memoryRewardMissionList = new List<MissionItem>();

    /// <summary>
    /// Looked up by name once the list is built, and hidden while the present box is open.
    /// </summary>
    private GameObject camera3D;

    public static bool isOpenPopUp = false;

    protected override IEnumerator exeFadeInEnd()
    {
        // The base fade-in finishes before any tutorial check.
        yield return StartCoroutine(base.exeFadeInEnd());

        // The mission sub tutorial plays only when SetPass returns true for this sub tutorial
        // type.
        if (TutorialMgr.Instance.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.FRIEND_SELECT))
        {
            SubTutorial.Play(TutorialDef.SERIF_CAT.MISSION, this, 20);
        }
        yield return 0;
    }

	// Use this for initialization
	protected override void Start () {
        base.Start();
        // The loading indicator stays up until createMissionList hides it after the list reply.
        openCircleLoading(0.502f);

        // Static, so it is cleared here in case an earlier visit left it set.
        isOpenPopUp = false;
        // All four tab views must be resolved here, before the list reply arrives, because the
        // callbacks write to their grids and balloon sprites. Each view gets its scroll view, the
        // scroll view's "Grid" child, its scroll bar, its tab sprite and the balloon under the
        // tab.
        GameObject ui = objNGUIRoot.transform.FindChild("Mission").gameObject;
        dailyUI.scrollView = ui.transform.FindChild("DailyList").GetComponent<UIScrollView>();
        dailyUI.grid = dailyUI.scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
        dailyUI.scrollBarObj = ui.transform.FindChild("DailyBar").gameObject;
        dailyUI.tabSprite = ui.transform.FindChild("DailyTab").GetComponent<UISprite>();
        dailyUI.tabIconSprite = ui.transform.FindChild("DailyTab/ExclamationBalloon/ExclamationBalloon/Balloon").GetComponent<UISprite>();
        weeklyUI.scrollView = ui.transform.FindChild("WeeklyList").GetComponent<UIScrollView>();
        weeklyUI.grid = weeklyUI.scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
        weeklyUI.scrollBarObj = ui.transform.FindChild("WeeklyBar").gameObject;
        weeklyUI.tabSprite = ui.transform.FindChild("WeeklyTab").GetComponent<UISprite>();
        weeklyUI.tabIconSprite = ui.transform.FindChild("WeeklyTab/ExclamationBalloon/ExclamationBalloon/Balloon").GetComponent<UISprite>();
        monthlyUI.scrollView = ui.transform.FindChild("MonthlyList").GetComponent<UIScrollView>();
        monthlyUI.grid = monthlyUI.scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
        monthlyUI.scrollBarObj = ui.transform.FindChild("MonthlyBar").gameObject;
        monthlyUI.tabSprite = ui.transform.FindChild("MonthlyTab").GetComponent<UISprite>();
        monthlyUI.tabIconSprite = ui.transform.FindChild("MonthlyTab/ExclamationBalloon/ExclamationBalloon/Balloon").GetComponent<UISprite>();
        normalUI.scrollView = ui.transform.FindChild("NormalList").GetComponent<UIScrollView>();
        normalUI.grid = normalUI.scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
        normalUI.scrollBarObj = ui.transform.FindChild("NormalBar").gameObject;
        normalUI.tabSprite = ui.transform.FindChild("NormalTab").GetComponent<UISprite>();
        normalUI.tabIconSprite = ui.transform.FindChild("NormalTab/ExclamationBalloon/ExclamationBalloon/Balloon").GetComponent<UISprite>();

        // The screen always opens on the list, whatever state a previous visit left behind.
        sceneType = MissionDef.SceneType.MISSION_LIST;

        header.setExplanatory("ミッションの内容と報酬を確認できます");
        // Back taps go to tapBackBtn, with the title taken from sceneType.
        header.setBackKey(tapBackBtn, MissionDef.TITLE_NAME[(int)sceneType]);

        // The static reference can outlive the scene, so a detail object left from before is
        // destroyed.
        if (rewardMemoryDetail != null)
        {
            Destroy(rewardMemoryDetail.gameObject);
        }

        // Empty form. The reply goes to webCallBackMissionList, which builds every item.
        WWWForm form = new WWWForm();
        string apiUrl = AppMgr.GetWebServerApiAddr() + "mission/list";
        webClient.callWebApi(apiUrl, webCallBackMissionList, form);
    }

    public void webCallBackMissionList(string text)
    {
        Dictionary<string, object> result = Json.Deserialize(text) as Dictionary<string, object>;

        // Without "mission_list" only an error is logged, and the list is built from whatever
        // missionList already holds.
        if (result.ContainsKey("mission_list"))
        {
            packageMissionData(result["mission_list"] as IList);
        }
        else
        {
            AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "server data get Failed... jsonData[mission_list]");
        }

        // count becomes each mission's objectID, its position in missionList; for example, the
        // third mission gets objectID 2.
        int count = 0;
        List<MissionDef.MissionData> sortMissionList = new List<MissionDef.MissionData>();
        foreach (MissionDef.MissionData original in missionList)
        {
            // The entry with objectID set goes into both the lookup and the list that replaces
            // missionList.
            MissionDef.MissionData data = original;
            data.objectID = count;
            missionAllDataList.Add(data.objectID, data);
            sortMissionList.Add(data);

            // Only CLEAR missions count, because only they have a reward waiting. The counts are
            // added to and not reset here; webCallBackMissionListUpdate zeroes them before it
            // recounts.
            if (data.missionClearState == MissionDef.MissionState.CLEAR)
            {
                switch (data.missionType)
                {
                    case MissionDef.MissionType.DAILY:
                        dailyUI.clearCount++;
                        break;
                    case MissionDef.MissionType.WEEKLY:
                        weeklyUI.clearCount++;
                        break;
                    case MissionDef.MissionType.MONTHLY:
                        monthlyUI.clearCount++;
                        break;
                    case MissionDef.MissionType.NORMAL:
                        normalUI.clearCount++;
                        break;
                }
            }
            count++;
        }
        // Each balloon is set from the count just gathered.
        tabIconViewUpDate(MissionDef.MissionType.DAILY);
        tabIconViewUpDate(MissionDef.MissionType.WEEKLY);
        tabIconViewUpDate(MissionDef.MissionType.MONTHLY);
        tabIconViewUpDate(MissionDef.MissionType.NORMAL);
        // The static list now holds the entries that carry objectID.
        missionList = sortMissionList;

        // Items are built only after the objectIDs and clear counts are in place.
        createMissionList();
    }

    public static void packageMissionData(IList jsonData)
    {
        // Cleared first, so each call replaces the list instead of appending to it.
        missionList.Clear();
        foreach (IDictionary unit in jsonData)
        {
            MissionDef.MissionData data;
            data = new MissionDef.MissionData();
            data.missionID = System.Convert.ToInt32(unit["mission_id"]);
            data.groupID = System.Convert.ToInt32(unit["group_id"]);
            // The icon id is padded to three digits; for example, icon id 7 gives "item_007".
            data.itemSpriteName = "item_" + AppMgr.getItemIconId(System.Convert.ToInt32(unit["reward_id"])).ToString("000");
            data.itemNum = System.Convert.ToInt32(unit["reward_num"]);
            // The integer fields are cast straight to their enum types.
            data.rewardType = (MissionDef.RewardType)System.Convert.ToInt32(unit["reward_type"]);
            data.itemName = (string)unit["reward_name"];
            data.missionName = (string)unit["mission_name"];
            data.missionClearTime = System.Convert.ToDateTime(unit["mission_clear_time"]);
            data.missionClearState = (MissionDef.MissionState)System.Convert.ToInt32(unit["mission_clear_flag"]);
            data.missionType = (MissionDef.MissionType)System.Convert.ToInt32(unit["mission_type"]);
            data.eventType = (EventData.EventType)System.Convert.ToInt32(unit["event_type"]);
            data.progressNow = System.Convert.ToInt32(unit["now_num"]);
            data.progressMax = System.Convert.ToInt32(unit["max_num"]);
            data.numIgnore = System.Convert.ToBoolean(unit["num_ignore"]);
            data.isRewardOnce = System.Convert.ToBoolean(unit["once_flag"]);
            data.priority = System.Convert.ToInt32(unit["priority"]);

            // Only memory rewards carry "memory_reward_data"; for other rewards rewardMemoryData
            // stays unset.
            if (data.rewardType == MissionDef.RewardType.MEMORY)
            {
                IDictionary rewardData = (IDictionary)unit["memory_reward_data"];

                data.rewardMemoryData = new MemoryData();
                data.rewardMemoryData.setRewardJsonData(rewardData);
            }
            missionList.Add(data);
        }
    }

    /// <summary>
    /// A tab's balloon shows exactly when that tab has at least one CLEAR mission: a count of 0
    /// hides it and a count of 2 shows it.
    /// </summary>
    private void tabIconViewUpDate(MissionDef.MissionType _missionType)
    {
        switch (_missionType)
        {
            case MissionDef.MissionType.DAILY:
                dailyUI.tabIconSprite.gameObject.SetActive(dailyUI.clearCount > 0 ? true : false);
                break;
            case MissionDef.MissionType.WEEKLY:
                weeklyUI.tabIconSprite.gameObject.SetActive(weeklyUI.clearCount > 0 ? true : false);
                break;
            case MissionDef.MissionType.MONTHLY:
                monthlyUI.tabIconSprite.gameObject.SetActive(monthlyUI.clearCount > 0 ? true : false);
                break;
            case MissionDef.MissionType.NORMAL:
                normalUI.tabIconSprite.gameObject.SetActive(normalUI.clearCount > 0 ? true : false);
                break;
        }
    }

    private void createMissionList()
    {
		int count = 0;
		// One prefab instance is built for each entry in missionAllDataList.
		foreach ( MissionDef.MissionData data in missionAllDataList.Values ) {
			MissionItem newItem  = Instantiate(Resources.Load<MissionItem>("Prefab/Mission/MissionItem"));
            newItem.setData(data);
            // The item's button reports to eventTapButton, which acts on the tapped button's name.
            newItem.setButtonTapEvent(this, "eventTapButton");
            newItem.setClearState(data.missionClearState);

            // The mission type decides which tab grid the item goes under.
            switch (data.missionType)
            {
                case MissionDef.MissionType.DAILY:
                    newItem.gameObject.transform.parent = dailyUI.grid.gameObject.transform;
                    break;
                case MissionDef.MissionType.WEEKLY:
                    newItem.gameObject.transform.parent = weeklyUI.grid.gameObject.transform;
                    break;
                case MissionDef.MissionType.MONTHLY:
                    newItem.gameObject.transform.parent = monthlyUI.grid.gameObject.transform;
                    break;
                case MissionDef.MissionType.NORMAL:
                    newItem.gameObject.transform.parent = normalUI.grid.gameObject.transform;
                    break;
                // An unknown type is logged with the item's group ID, and the item is destroyed.
                default:
                    AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "Unknown Mission Type : " + newItem.getGroupID());
                    Destroy(newItem.gameObject);
                    break;
            }

            // Memory-reward items are kept so their icons can be loaded when their tab is shown.
            if (data.rewardType == MissionDef.RewardType.MEMORY)
            {
                memoryRewardMissionList.Add(newItem);
            }
            // Setting transform.parent keeps the world scale, so the local scale is set back to
            // one.
            newItem.gameObject.transform.localScale = Vector3.one;
			count++;
		}

        // Renaming must come before the sort is assigned and listAlignment runs. sortFunction
        // finds data through these names, and any pair it cannot find compares as equal.
        setMissionRename(dailyUI.grid);
        setMissionRename(weeklyUI.grid);
        setMissionRename(monthlyUI.grid);
        setMissionRename(normalUI.grid);

        // All four grids share one comparison.
        dailyUI.grid.onCustomSort = sortFunction;
        weeklyUI.grid.onCustomSort = sortFunction;
        monthlyUI.grid.onCustomSort = sortFunction;
        normalUI.grid.onCustomSort = sortFunction;

        // Each grid is laid out again, then its scroll view is reset.
        listAlignment();
        // The list opens on the daily tab, which also starts loading that tab's memory icons.
        setMissionType(MissionDef.MissionType.DAILY);

        AnnounceWindow.announceOpenSceneID = 0;

        // Found before the present button is hooked up, since pushPresentBoxBtn switches this
        // camera off.
        camera3D = GameObject.Find("3DCamera");

        // The present button and the present box's close event are wired only once the list
        // exists.
        EventDelegate.Set(header.presentBtn.onClick, pushPresentBoxBtn);
        header.presentBox.NoPresentPopUpCloseEvent = presentNoPopupCloseEvent;
        hideCircleLoading();

        isNextLoading = false;
	}

    private IEnumerator loadMemoryTexture(MissionDef.MissionType _type)
    {
        ASSET assetData = new ASSET();

        // One icon load is started for each memory-reward item of the given type. The loads are
        // not awaited, and this coroutine itself yields only once.
        foreach (MissionItem rewardMemory in memoryRewardMissionList)
        {
            MissionDef.MissionData data = rewardMemory.getData();
            if (_type == data.missionType)
            {
                assetData = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_S, data.rewardMemoryData, -1);
                StartCoroutine(rewardMemory.loadMemoryTexture(assetData));
            }
        }
        yield return 0;
    }

    private void createPopUpWindow()
    {
        // The popup is parented under the NGUI root. Its cancel button is hidden, so OK is the
        // only way out.
        popUpObj = Instantiate(Resources.Load("Prefab/Common/PopUpWindow")) as GameObject;
        popUpObj.transform.parent = objNGUIRoot.transform;
        popUpObj.transform.localScale = Vector3.one;
        popUpObj.transform.FindChild("Window/CancelBtn").gameObject.SetActive(false);
        popUpTitleLabel = popUpObj.transform.FindChild("Window/TitleLabel").GetComponent<UILabel>();
        popUpTitleLabel.text = string.Empty;
        popUpTextLabel = popUpObj.transform.FindChild("Window/ExplanatoryLabel").GetComponent<UILabel>();
        popUpTextLabel.text = string.Empty;

        UIButton okBtn = popUpObj.transform.FindChild("Window/OKBtn").gameObject.GetComponent<UIButton>();
        // OK reaches eventTapButton, which closes the popup by matching the name "OKBtn".
        EventDelegate clickEvent = new EventDelegate(this, "eventTapButton");
        okBtn.onClick.Add(clickEvent);
        okBtn.gameObject.transform.localPosition = new Vector3(0, -185, 0);
        okBtn.gameObject.AddComponent<BackButton>();
    }

    private void setMissionType(MissionDef.MissionType _type)
    {
        // listType is stored first, so later claims act on this tab.
        listType = _type;
        // The chosen tab's list and bar are shown, with SELECT_COLOR at depth 7 above the others
        // at depth 1; the other tabs' lists and bars are hidden.
        switch (listType)
        {
            case MissionDef.MissionType.DAILY:
                setMissionViewState(ref dailyUI, true, MissionDef.SELECT_COLOR, 7);
                setMissionViewState(ref weeklyUI, false, MissionDef.SELECT_NO_COLOR, 1);
                setMissionViewState(ref monthlyUI, false, MissionDef.SELECT_NO_COLOR, 1);
                setMissionViewState(ref normalUI, false, MissionDef.SELECT_NO_COLOR, 1);
                break;
            case MissionDef.MissionType.WEEKLY:
                setMissionViewState(ref dailyUI, false, MissionDef.SELECT_NO_COLOR, 1);
                setMissionViewState(ref weeklyUI, true, MissionDef.SELECT_COLOR, 7);
                setMissionViewState(ref monthlyUI, false, MissionDef.SELECT_NO_COLOR, 1);
                setMissionViewState(ref normalUI, false, MissionDef.SELECT_NO_COLOR, 1);
                break;
            case MissionDef.MissionType.MONTHLY:
                setMissionViewState(ref dailyUI, false, MissionDef.SELECT_NO_COLOR, 1);
                setMissionViewState(ref weeklyUI, false, MissionDef.SELECT_NO_COLOR, 1);
                setMissionViewState(ref monthlyUI, true, MissionDef.SELECT_COLOR, 7);
                setMissionViewState(ref normalUI, false, MissionDef.SELECT_NO_COLOR, 1);
                break;
            case MissionDef.MissionType.NORMAL:
                setMissionViewState(ref dailyUI, false, MissionDef.SELECT_NO_COLOR, 1);
                setMissionViewState(ref weeklyUI, false, MissionDef.SELECT_NO_COLOR, 1);
                setMissionViewState(ref monthlyUI, false, MissionDef.SELECT_NO_COLOR, 1);
                setMissionViewState(ref normalUI, true, MissionDef.SELECT_COLOR, 7);
                break;
        }
        // Icon loads start on every tab switch, including a switch to the tab already shown.
        StartCoroutine(loadMemoryTexture(listType));
    }

    /// <summary>
    /// Takes the view by ref, so the caller's own field is the one used.
    /// </summary>
    private void setMissionViewState(ref MissionDef.MissionView _view, bool _enable, Color _tabColor, int _tabDepth)
    {
        _view.scrollView.transform.gameObject.SetActive(_enable);
        _view.scrollBarObj.SetActive(_enable);
        _view.tabSprite.color = _tabColor;
        _view.tabSprite.depth = _tabDepth;
    }

    private void setMissionRename(UIGrid _grid)
    {
        // Each child is named "missionItem" plus its objectID, so objectID 4 gives "missionItem4".
        // A name already in the dictionary is logged as a duplicate and not added again.
        foreach (Transform trans in _grid.transform)
        {
            MissionItem item = trans.GetComponent<MissionItem>();
            trans.gameObject.name = "missionItem" + item.getObjectID();

            if (!missionItemDictionary.ContainsKey(trans.gameObject.name))
            {
                missionItemDictionary.Add(trans.gameObject.name, item);
            }
            else
            {
                AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "MissionItem.... Check the duplicate object names");
            }
        }
    }

    private void listAlignment()
    {
        // Each grid is laid out with the custom sort, then its scroll view is reset.
        dailyUI.grid.Reposition();
        dailyUI.scrollView.ResetPosition();
        weeklyUI.grid.Reposition();
        weeklyUI.scrollView.ResetPosition();
        monthlyUI.grid.Reposition();
        monthlyUI.scrollView.ResetPosition();
        normalUI.grid.Reposition();
        normalUI.scrollView.ResetPosition();
    }

    public void tapBackBtn()
    {
        switch (sceneType)
        {
            // From the list, back leaves for the home scene; the return skips startBackKey.
            case MissionDef.SceneType.MISSION_LIST:
                changeScene(SurfDef.Scene.SCENE_HOME);
                return;
            // From the memory detail, the state is recorded and the screen goes back to the list;
            // the detail window is closed only if one exists.
            case MissionDef.SceneType.REWARD_MEMORY_DETAIL:
                preSceneType = sceneType;
                sceneType = MissionDef.SceneType.MISSION_LIST;
                if (rewardMemoryDetail != null)
                {
                    rewardMemoryDetail.closeWindow();
                }
                break;
            // From the present box, a memory received there triggers a list refresh. The flag is
            // cleared so the refresh happens once, then the saved state and the 3D camera come
            // back.
            case MissionDef.SceneType.PRESENT_BOX:
                if (header.presentBox.isGetMemory)
                {
                    updateMissionList();
                    header.presentBox.isGetMemory = false;
                }
                sceneType = preSceneType;
                camera3D.SetActive(true);
                header.setExplanatory("ミッションの内容と報酬を確認できます");
                break;
            default:
                break;
        }
        // The header title follows the sceneType that has just been set.
        header.startBackKey(MissionDef.TITLE_NAME[(int)sceneType]);
    }

    private void eventPopUpDelete()
    {
        Destroy(popUpObj);
    }

    public void webCallBackPresentPopUp(string text)
    {
        Dictionary<string, object> result = Json.Deserialize(text) as Dictionary<string, object>;
        // The loading indicator is hidden before the popup is built.
        hideCircleLoading();
        createPopUpWindow();

        popUpTitleLabel.text = "確認";
        popUpTextLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
        // With more than one claimed item, the count is put in front of the message; three items
        // give a text starting with "3".
        if (resultMissionList.Count > 1)
        {
            popUpTextLabel.text = resultMissionList.Count + "件のミッション達成報酬が\nプレゼントボックスへ送られました。";
        }
        else
        {
            popUpTextLabel.text = "ミッション達成報酬が\nプレゼントボックスへ送られました。";
        }

        // Names are copied so missionListDeleteItem can match the grid's children.
        foreach (MissionItem item in resultMissionList)
        {
            deleteMissionList.Add(item.gameObject.name);
        }
        missionListDeleteItem(result);
    }

    private void missionListDeleteItem(Dictionary<string, object> jsonData)
    {
        UIGrid grid = null;

        // Only the shown tab's grid is searched, since claims are collected from that tab.
        switch (listType)
        {
            case MissionDef.MissionType.DAILY:
                grid = dailyUI.grid;
                break;
            case MissionDef.MissionType.WEEKLY:
                grid = weeklyUI.grid;
                break;
            case MissionDef.MissionType.MONTHLY:
                grid = monthlyUI.grid;
                break;
            case MissionDef.MissionType.NORMAL:
                grid = normalUI.grid;
                break;
        }

        foreach (Transform child in grid.transform)
        {
            // A matched item stays in the grid but turns ACHIEVED, and its tab's clear count goes
            // down.
            if (deleteMissionList.Contains(child.gameObject.name))
            {
                MissionItem item = child.gameObject.GetComponent<MissionItem>();
                item.setClearState(MissionDef.MissionState.ACHIEVED);

                switch (listType)
                {
                    case MissionDef.MissionType.DAILY:
                        dailyUI.clearCount--;
                        break;
                    case MissionDef.MissionType.WEEKLY:
                        weeklyUI.clearCount--;
                        break;
                    case MissionDef.MissionType.MONTHLY:
                        monthlyUI.clearCount--;
                        break;
                    case MissionDef.MissionType.NORMAL:
                        normalUI.clearCount--;
                        break;
                }
            }
        }
        // The balloon is refreshed, the grids are re-sorted so ACHIEVED items go after the others,
        // and both lists are emptied for the next claim.
        tabIconViewUpDate(listType);
        listAlignment();
        deleteMissionList.Clear();
        resultMissionList.Clear();
    }

    private void tapBundleButton()
    {
        int presentCount = 0;
        UIGrid grid = null;
        switch (listType)
        {
            case MissionDef.MissionType.DAILY:
                grid = dailyUI.grid;
                break;
            case MissionDef.MissionType.WEEKLY:
                grid = weeklyUI.grid;
                break;
            case MissionDef.MissionType.MONTHLY:
                grid = monthlyUI.grid;
                break;
            case MissionDef.MissionType.NORMAL:
                grid = normalUI.grid;
                break;
        }

        // Children are taken in GetChildList order, and at most ten CLEAR items are collected.
        // With 13 CLEAR items, the first ten are claimed and three stay CLEAR.
        foreach (Transform trans in grid.GetChildList())
        {
            if (presentCount < 10)
            {
                MissionItem item = trans.gameObject.GetComponent<MissionItem>();
                if (item.getState() == MissionDef.MissionState.CLEAR)
                {
                    resultMissionList.Add(item);
                    switch (listType)
                    {
                        case MissionDef.MissionType.DAILY:
                            dailyUI.clearCount--;
                            break;
                        case MissionDef.MissionType.WEEKLY:
                            weeklyUI.clearCount--;
                            break;
                        case MissionDef.MissionType.MONTHLY:
                            monthlyUI.clearCount--;
                            break;
						case MissionDef.MissionType.NORMAL:
							normalUI.clearCount--;
							break;
                    }

                    presentCount++;
                }
            }
        }

        // The balloon is updated from the lowered count before the server replies.
        tabIconViewUpDate(listType);
        presentServerSend();
    }

    private void presentServerSend()
    {
        // With nothing to claim, a popup with a fixed message is shown and no request is sent.
        if (resultMissionList.Count > 0)
        {
            openCircleLoading(0.502f);
            // The web client is fetched again before each claim request.
            webClient = WebClient.GetComponent();

            WWWForm form = new WWWForm();

            // Several items are joined with commas; missions 101 and 102 in groups 3 and 3 send
            // "101,102", "3,3", a get_count of 2, and the tab as get_type.
            if (resultMissionList.Count > 1)
            {
                string missionIDStr = string.Empty;
                string groupIDStr = string.Empty;
                int missionCount = 0;
                foreach (MissionItem item in resultMissionList)
                {
                    if (missionCount > 0)
                    {
                        missionIDStr += ",";
                        groupIDStr += ",";
                    }
                    missionIDStr += item.getData().missionID;
                    groupIDStr += item.getData().groupID;
                    missionCount++;
                }

                form.AddField("get_type", (int)listType);
                form.AddField("mission_id_list", missionIDStr);
                form.AddField("group_id_list", groupIDStr);
                form.AddField("get_count", missionCount);
                webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "mission/allgetreward", webCallBackPresentPopUp, form);
            }
            else
            {
                // A single item is sent through its own getId and getGroupID on the single-reward
                // API.
                form.AddField("mission_id", resultMissionList[0].getId());
                form.AddField("group_id", resultMissionList[0].getGroupID());
                webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "mission/getreward", webCallBackPresentPopUp, form);
            }
        }
        else
        {
            createPopUpWindow();
            popUpTitleLabel.text = "確認";
            popUpTextLabel.text = "受け取れる報酬がありません";
        }
    }

    public void eventTapTriger()
    {
        // Tabs are told apart by trigger name, and any other name is ignored.
        switch (UIEventTrigger.current.name)
        {
            case "DailyTab":
                setMissionType(MissionDef.MissionType.DAILY);
                break;
            case "WeeklyTab":
                setMissionType(MissionDef.MissionType.WEEKLY);
                break;
            case "MonthlyTab":
                setMissionType(MissionDef.MissionType.MONTHLY);
                break;
			case "NormalTab":
				setMissionType(MissionDef.MissionType.NORMAL);
				break;
        }
    }

    public void eventTapButton()
    {
        switch (UIButton.current.name)
        {
            case "GetButton":
                // GetButton is a child of its item, so the MissionItem is on the button's parent;
                // that one item is claimed.
                GameObject parent = UIButton.current.transform.parent.gameObject;
                resultMissionList.Add(parent.GetComponent<MissionItem>());
                presentServerSend();
                break;
            case "OKBtn":
                // The window's scale tween runs in reverse, and the popup is destroyed when it
                // finishes.
                TweenScale ts = popUpObj.transform.FindChild("Window").GetComponent<TweenScale>();
                EventDelegate.Set(ts.onFinished, eventPopUpDelete);
                ts.PlayReverse();
                break;

            case "BundleButton":
                tapBundleButton();
                break;
        }
    }

    private int sortFunction(Transform _a, Transform _b)
    {
        MissionDef.MissionData dataA;
        MissionDef.MissionData dataB;

        MissionItem item;

        // If either transform is missing from the dictionary, the pair compares as equal.
        if ( missionItemDictionary.TryGetValue(_a.gameObject.name, out item) ) {
            dataA = item.getData();
        } else {
            return 0;
        }
        
        if ( missionItemDictionary.TryGetValue(_b.gameObject.name, out item) ) {
            dataB = item.getData();
        } else {
            return 0;
        }

        // States sort as CLEAR, then PROGRESS, then ACHIEVED. A CLEAR before B PROGRESS gives -1,
        // and A ACHIEVED against B CLEAR gives 1. Equal or unlisted states fall through to the
        // tie-breaks.
        switch (dataA.missionClearState)
        {
            case MissionDef.MissionState.PROGRESS:
                switch (dataB.missionClearState)
                {
                    case MissionDef.MissionState.ACHIEVED:
                        return -1;
                    case MissionDef.MissionState.CLEAR:
                        return 1;
                }
                break;
            case MissionDef.MissionState.CLEAR:
                switch (dataB.missionClearState)
                {
                    case MissionDef.MissionState.PROGRESS:
                    case MissionDef.MissionState.ACHIEVED:
                        return -1;
                }
                break;
            case MissionDef.MissionState.ACHIEVED:
                switch (dataB.missionClearState)
                {
                    case MissionDef.MissionState.PROGRESS:
                    case MissionDef.MissionState.CLEAR:
                        return 1;
                }
                break;
        }

        // Ties are broken by ascending priority (2 against 5 gives -1), then missionID, then
        // groupID; if all are equal the result is 0.
        if (dataA.priority > dataB.priority)
        {
            return 1;
        }
        else if (dataA.priority < dataB.priority)
        {
            return -1;
        }

        if (dataA.missionID > dataB.missionID)
        {
            return 1;
        }
        else if (dataA.missionID < dataB.missionID)
        {
            return -1;
        }

        if (dataA.groupID > dataB.groupID)
        {
            return 1;
        }
        else if (dataA.groupID < dataB.groupID)
        {
            return -1;
        }

        return 0;
    }

    private void pushPresentBoxBtn()
    {
        // The state is saved to preSceneType before it switches to PRESENT_BOX, and the 3D camera
        // is hidden while the box is open.
        header.startBackKey("プレゼント");
        header.presentBox.openWindow();
        preSceneType = sceneType;
        sceneType = MissionDef.SceneType.PRESENT_BOX;
        camera3D.SetActive(false);
    }

    private void presentNoPopupCloseEvent()
    {
        // Runs the same return as tapBackBtn's present-box branch. It also updates the present
        // balloon and closes the present window.
        if (header.presentBox.isGetMemory)
        {
            updateMissionList();
            header.presentBox.isGetMemory = false;
        }
        header.presentBox.updateBalloon();
        header.presentBox.closePresnetWindow();
        sceneType = preSceneType;
        header.startBackKey(MissionDef.TITLE_NAME[(int)sceneType]);
        header.setExplanatory("ミッションの内容と報酬を確認できます");
        camera3D.SetActive(true);
    }

    private void updateMissionList()
    {
        // Sends the same request as Start, but the reply updates the existing items instead of
        // building new ones.
        openCircleLoading(0.502f);

        WWWForm form = new WWWForm();
        string apiUrl = AppMgr.GetWebServerApiAddr() + "mission/list";
        webClient.callWebApi(apiUrl, webCallBackMissionListUpdate, form);
    }

    public void webCallBackMissionListUpdate(string text)
    {
        Dictionary<string, object> result = Json.Deserialize(text) as Dictionary<string, object>;

        // Without "mission_list" the method returns and leaves the screen as it was.
        if (!result.ContainsKey("mission_list"))
        {
            return;
        }

        packageMissionData(result["mission_list"] as IList);

        // The counts are zeroed before the recount, unlike on the first load.
        dailyUI.clearCount = 0;
        weeklyUI.clearCount = 0;
        monthlyUI.clearCount = 0;
        normalUI.clearCount = 0;
        // The lookup is rebuilt with objectIDs again taken from positions in the new reply.
        missionAllDataList.Clear();
        int count = 0;
        foreach (MissionDef.MissionData data in missionList)
        {
            MissionDef.MissionData newData = new MissionDef.MissionData();
            newData = data;
            newData.objectID = count;
            missionAllDataList.Add(newData.objectID, newData);

            if (newData.missionClearState == MissionDef.MissionState.CLEAR)
            {
                switch (newData.missionType)
                {
                    case MissionDef.MissionType.DAILY:
                        dailyUI.clearCount++;
                        break;
                    case MissionDef.MissionType.WEEKLY:
                        weeklyUI.clearCount++;
                        break;
                    case MissionDef.MissionType.MONTHLY:
                        monthlyUI.clearCount++;
                        break;
                    case MissionDef.MissionType.NORMAL:
                        normalUI.clearCount++;
                        break;
                }
            }
            count++;
        }

        // Items are matched by their current objectID, meaning by position: the item built for the
        // fifth mission gets the fifth mission of the new reply. An item past the end of the new
        // list keeps its old data.
        foreach (KeyValuePair<string, MissionItem> pair in missionItemDictionary)
        {
            int missionId = pair.Value.getData().objectID;
            if (missionAllDataList.ContainsKey(missionId))
            {
                pair.Value.setData(missionAllDataList[missionId]);
                pair.Value.setClearState(missionAllDataList[missionId].missionClearState);
            }
        }
        // setData cleared the memory rewards' textures, so the shown tab's are loaded again.
        StartCoroutine(loadMemoryTexture(listType));

        // All four balloons are refreshed from the new counts before the loading indicator is
        // hidden.
        tabIconViewUpDate(MissionDef.MissionType.DAILY);
        tabIconViewUpDate(MissionDef.MissionType.WEEKLY);
        tabIconViewUpDate(MissionDef.MissionType.MONTHLY);
        tabIconViewUpDate(MissionDef.MissionType.NORMAL);
        hideCircleLoading();
    }
}

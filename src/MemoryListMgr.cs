/// <summary>
/// 回想一覧(表示、詳細画面).
/// </summary>
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic; // Dictionary用

/// <summary>
/// Scene controller for the memory list. Start builds the data map, registers the sort comparer and
/// header handlers, and starts initMemoryList, which creates one icon per entry and, once asset
/// downloads settle, arms each icon's texture load. memoryListState records whether the list, the
/// detail window or the present box is in front; tap handlers move between these states and store
/// the previous one in preMemoryListState so that closing the present box can return to it.
/// </summary>
public class MemoryListMgr : SceneMgr
{
    public UIGrid memoryListGrid;		// 回想一覧用UIGrid
    public UIScrollView scrollView;		//スクロールバー
    public UIScrollBar listScrollBar;	//スクロールバー
    public UILabel countLabel;          //所持数
    public UILabel sortButtonLabel;
    public BoxCollider sortButtonCollision;

    public MemoryListDetail memoryDetail;			    // 回想詳細

    //状態
    MemoryListDef.MemoryListSceneState memoryListState;
    /// <summary>
    /// Holds the state to restore when the present box closes; only one level is remembered, so
    /// each transition overwrites it.
    /// </summary>
    MemoryListDef.MemoryListSceneState preMemoryListState;

    //CharacterList<InfoData Key
    private Dictionary<int, MemoryData> sortMemoryList = new Dictionary<int, MemoryData>();
    //CharacterIconList Key
    private Dictionary<int, MemoryListIcon> memoryIconList = new Dictionary<int, MemoryListIcon>();

    /// <summary>
    /// Calls SetPass for the memory-list sub-tutorial for its effect only, ignoring the result,
    /// then waits for the base fade-in handling to finish.
    /// </summary>
    protected override IEnumerator exeFadeInEnd()
    {
        //チュートリアル
        if (TutorialMgr.Instance.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.MEMORYLIST))
        {
        }

        yield return StartCoroutine(base.exeFadeInEnd());
        yield return 0;
    }

    /// <summary>
    /// memoryの一覧をデフォルトソート済で作成する
    /// </summary>
    private void CreateSortMemoryList()
    {
        //LV順に作成、最後に全ソートをしているのでここは気にしなくていい
        List<MemoryData> memoryList = new List<MemoryData>(AppMgr.memoryDataList.Values);
        // Sorts by level descending, then master ID ascending. Entries are keyed by
        // masterMemoryID, so two items sharing a master ID collapse into one, the later in sorted
        // order replacing the earlier. Removing before Add avoids the duplicate-key exception and
        // lets reruns refresh existing entries.
        memoryList.Sort(sortLvMemory);
        foreach (MemoryData memoryData in memoryList)
        {
            if (sortMemoryList.ContainsKey(memoryData.masterMemoryID))
            {
				sortMemoryList.Remove(memoryData.masterMemoryID);
			}
			sortMemoryList.Add(memoryData.masterMemoryID, memoryData);
		}
	}

	// Use this for initialization
	protected override void Start ()
    {
		base.Start ();

		// The title is indexed by memoryListState, which still holds the enum's default value here
		// because nothing has set it yet.
		header.setBackKey(new EventDelegate.Callback(tapReturnButton),  MemoryListDef.TITLE_NAME[(int)memoryListState]);
		//CharacterList<InfoData作成
		CreateSortMemoryList();

        // Start resets the shared static sort type to TOTAL, so each visit begins with that order,
        // and the button label is built from the same index.
        MemoryListIcon.sortType = SortDef.SortType.TOTAL;
        sortButtonLabel.text = String.Format(SortDef.CHANGE_VIEW_TEXT, SortDef.SORT_NAME[(int)MemoryListIcon.sortType]);
        // Registered before any icon exists, so every Reposition of the grid goes through
        // sortFunction.
        memoryListGrid.onCustomSort = MemoryListIcon.sortFunction; // ソートを登録

        // The detail window is created once here and reused for every tapped icon.
        memoryDetail = MemoryListDetail.createInstance(objNGUIRoot.transform, MemoryDef.DETAIL_WINDOW_CREATE_POSITION, true);

        //所持数の表示
        updateMemoryCountView();

		// Opening any header menu pauses the detail chart animation, and closing, confirming or
		// cancelling resumes it.
		EventDelegate.Add(header.menuBtn.onClick, new EventDelegate.Callback(tapMenuBtn));
		EventDelegate.Add(header.recoverAPBtn.onClick, new EventDelegate.Callback(tapMenuBtn));
		EventDelegate.Add(header.TicketBtn.onClick, new EventDelegate.Callback(tapMenuBtn));
		EventDelegate.Add(header.closeBtn.onClick, new EventDelegate.Callback(tapMenuCloseBtn));
		EventDelegate.Add(header.recoverOKBtn.onClick, new EventDelegate.Callback(tapMenuCloseBtn));
		EventDelegate.Add(header.recoverNGBtn.onClick, new EventDelegate.Callback(tapMenuCloseBtn));
		EventDelegate.Add(header.recoverMAXBtn.onClick, new EventDelegate.Callback(tapMenuCloseBtn));
		EventDelegate.Add(header.apResultBtn.onClick, new EventDelegate.Callback(tapMenuCloseBtn));

        // Found by name; it is hidden while the present box is open and shown again when the box
        // closes.
        camera3D = GameObject.Find("3DCamera");

        //pushPresentBoxButton Event
        EventDelegate.Set(header.presentBtn.onClick, new EventDelegate.Callback(pushPresentBoxBtn));

        //presentBoxEvent
        header.presentBox.NoPresentPopUpCloseEvent = new EventDelegate.Callback(presentNoPopupCloseEvent);
        
        //回想アイコン作成
        StartCoroutine(initMemoryList());
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // Each frame, addition effects are shown only while their icon's world Y lies from -1.5 to
        // 1.5 inclusive; e.g. y -1.6 hides the effect, 1.5 shows it. Icons without an effect are
        // skipped.
        foreach (MemoryListIcon memoryListIcon in memoryIconList.Values)
        {
            if (memoryListIcon.additionEffect == null)
                continue;

            if (memoryListIcon.transform.position.y < -1.5f)
                memoryListIcon.additionEffect.gameObject.SetActive(false);
            else if (memoryListIcon.transform.position.y > 1.5f)
                memoryListIcon.additionEffect.gameObject.SetActive(false);
            else
                memoryListIcon.additionEffect.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// メモリーデータ所有数を更新する
    /// </summary>
    private void updateMemoryCountView()
    {
        // The owned count is the number of entries in sortMemoryList, so items sharing a master ID
        // count once; it is shown with AppMgr.userData.memoryBoxValue through the format string.
        countLabel.text = string.Format(MemoryListDef.MEMORY_COUNT_FORMAT, this.sortMemoryList.Count ,  AppMgr.userData.memoryBoxValue);
    }

    /// <summary>
    /// memoryList Updater
    /// </summary>
    private void updateMemoryIcon()
    {
        //CharacterList<InfoData作成
        CreateSortMemoryList();
        // Rebuilds the data map and count, then reruns icon creation on AssetLoader's instance, so
        // the coroutine is not tied to this behaviour.
        updateMemoryCountView();

        //回想アイコン作成
        AssetLoader.Instance.StartCoroutine(initMemoryList());

        // Clearing here is safe because StartCoroutine runs initMemoryList up to its first yield
        // at once, and CreateMemoryIcons, which reads this list, runs before that yield.
        PresentBox.autoMixMemoryIdList.Clear();
    }

    /// <summary>
    /// 回想アイコンの作成
    /// </summary>
    private void CreateMemoryIcons()
    {
        // Icons are keyed by userMemoryID. An existing icon is kept unless its ID is in
        // PresentBox.autoMixMemoryIdList, in which case it is destroyed and rebuilt from the new
        // data; an ID with no icon simply gets one.
        foreach (MemoryData memoryData in sortMemoryList.Values)
        {
            if (memoryIconList.ContainsKey(memoryData.userMemoryID) && !PresentBox.autoMixMemoryIdList.Contains(memoryData.userMemoryID))
                continue;

            if (memoryIconList.ContainsKey(memoryData.userMemoryID))
            {
                memoryIconList[memoryData.userMemoryID].CircleLoading = null;
                // DestroyImmediate removes the old tile within this call, so it is no longer a
                // grid child when Reposition runs below.
                DestroyImmediate(memoryIconList[memoryData.userMemoryID].gameObject);
                memoryIconList.Remove(memoryData.userMemoryID);
            }

			//回想アイコン生成
			MemoryListIcon _memoryInfo = MemoryListIcon.createMemoryListIcon(this.memoryListGrid.gameObject, memoryData);
			// Each tile's click calls changeDisplay, which identifies the tapped tile through
			// UIButton.current.
			EventDelegate.Add(_memoryInfo.GetComponent<UIButton>().onClick, changeDisplay);
			memoryIconList.Add(memoryData.userMemoryID, _memoryInfo);
        }

        // Lays out the grid with the registered custom sort, so creation order does not decide
        // tile positions.
        memoryListGrid.Reposition();
    }

    /// <summary>
    /// 回想一覧の初期化
    /// </summary>
    private IEnumerator initMemoryList()
    {
        isNextLoading = false;

        CreateMemoryIcons();
		
        // ALL shows every overlay on all icons, including ones kept from earlier runs.
        changeIconDisplay(MemoryListDef.MemoryDisplayState.ALL);

        // Waits until no bundle downloads are counted and none are in progress, so icon texture
        // loads begin only after downloads settle.
        yield return new WaitWhile(() => { return (AssetBundleManager.GetDownloadingNum() > 0); });
        yield return new WaitWhile(() => { return AssetBundleManager.isDownloading(); });

        foreach (MemoryListIcon icon in memoryIconList.Values)
        {
            if (icon != null && icon.CircleLoading != null)
                icon.CircleLoading.SetActive(false);
			// Every icon is armed again, including ones created in earlier runs, so an icon whose
			// texture was already loaded reloads it when it next enters the visible band.
			icon.startTextureUpdateLoad();
		}

        yield return 0;
    }

    /// <summary>
    /// StatusMenuを開いたとき、カード詳細のグラフをめじる
    /// </summary>
    public void tapMenuBtn()
    {
        // Each accessor in the chain is checked, so nothing happens before the detail window or
        // its chart exists.
        if(memoryDetail == null)
        { return; }
        if(memoryDetail.getMemoryStatus() == null)
        { return; }
        if(memoryDetail.getMemoryStatus().getChart() == null)
        { return; }
        memoryDetail.getMemoryStatus().getChart().progressStop();
    }

    /// <summary>
    /// StatusMenuを閉じたとき、カード詳細のグラフをめじる解除
    /// </summary>
    public void tapMenuCloseBtn()
    {
        if (memoryDetail == null)
        { return; }
        if (memoryDetail.getMemoryStatus() == null)
        { return; }
        if (memoryDetail.getMemoryStatus().getChart() == null)
        { return; }
        memoryDetail.getMemoryStatus().getChart().progressStart();
    }

    /// <summary>
    /// Refreshes every tile's lock mark from its data; used when the detail window closes.
    /// </summary>
    private void LockIconUpdate()
    {
        foreach (MemoryListIcon memoryListIcon in memoryIconList.Values)
        {
            memoryListIcon.LockUpdate();
        }
    }

    /// <summary>
    /// 戻るボタンのタップ
    /// </summary>
    private void tapReturnButton()
    {
        // Back from the list leaves for home; back from the detail closes it and returns to the
        // list; back from the present box restores the saved state and rebuilds the icons.
        switch (memoryListState)
        {
            case MemoryListDef.MemoryListSceneState.MEMORY_LIST:
                changeScene(SurfDef.Scene.SCENE_HOME);
                break;
            case MemoryListDef.MemoryListSceneState.MEMORY_DETAIL:
                memoryDetail.closeWindow();
                preMemoryListState = memoryListState;
                memoryListState = MemoryListDef.MemoryListSceneState.MEMORY_LIST;
                header.startBackKey(MemoryListDef.TITLE_NAME[(int)memoryListState]);
                LockIconUpdate();
                // The full-screen texture is cleared, and every RaidMemoryEffect object under it
                // is destroyed before the list shows again.
                memoryDetail.memoryFullTexture.fullScreenTexture.mainTexture = null;
                RaidMemoryEffect[] re =
                    memoryDetail.memoryFullTexture.fullScreenTexture.GetComponentsInChildren<RaidMemoryEffect>();
                if (re != null)
                {
                    foreach (RaidMemoryEffect e in re)
                    {
                        Destroy(e.gameObject);
                    }
                }

                //お気に入り直後にアイコンのポジションがずれる問題修正
                if (MemoryListIcon.sortType == SortDef.SortType.FAVORITE)
                {
                    // Enabling the grid with repositionNow set makes it lay the tiles out again
                    // through sortFunction.
                    this.memoryListGrid.enabled = true;
                    this.memoryListGrid.repositionNow = true;
                }
                // The sort button's collider is turned off while the detail is open; this turns it
                // back on.
                sortButtonCollision.enabled = true;
                break;

            case MemoryListDef.MemoryListSceneState.PRESENT_BOX:
                memoryListState = preMemoryListState;
                header.startBackKey(MemoryListDef.TITLE_NAME[(int)memoryListState]);
                header.hideExplanatory();

                camera3D.SetActive(true);

                updateMemoryIcon();
                break;
        }
    }
    /// <summary>
    /// 戻るボタンのタップ
    /// </summary>
    public override void tapBackKeyMgr()
    {
        //アニメーションがある場合、止める
        if (memoryDetail != null && memoryDetail.getMemoryStatus() != null && memoryDetail.getMemoryStatus().getChart() != null)
        { memoryDetail.getMemoryStatus().getChart().progressStop(); }
        // Both charts are stopped before leaving; unlike tapReturnButton, the back key goes home
        // from every state.
        if(memoryDetail != null && memoryDetail.getMemoryStatus() != null && memoryDetail.getMemoryStatus().getChartSecond() != null)
        { memoryDetail.getMemoryStatus().getChartSecond().progressStop(); }
        changeScene(SurfDef.Scene.SCENE_HOME);
    }


    /// <summary>
    /// シーン終了
    /// </summary>
    public override IEnumerator EndScene()
    {
        //アニメーションがある場合、止める
        if (memoryDetail != null && memoryDetail.getMemoryStatus() != null && memoryDetail.getMemoryStatus().getChart() != null) 
        { memoryDetail.getMemoryStatus().getChart().progressStop(); }
        // Both charts are stopped before the base scene-end coroutine runs.
        if (memoryDetail != null && memoryDetail.getMemoryStatus() != null && memoryDetail.getMemoryStatus().getChartSecond() != null) 
        { memoryDetail.getMemoryStatus().getChartSecond().progressStop(); }
        //SceneMgrのフェードアウトコルーチンの前に実行順を設定する
        yield return StartCoroutine(base.EndScene());
    }

    /// <summary>
    /// tapSortButton
    /// </summary>
    public void tapSortButton()
    {
        // The popup is built once, on first tap, and reopened on later taps.
        if (popupSort == null) 
        {
            var SortDict = new Dictionary<SortDef.SortType, string>();
            // Adds each enum value from TOTAL through ID, stepping by one and skipping SCHOOL,
            // with its SORT_NAME entry as the label.
            for (SortDef.SortType type = SortDef.SortType.TOTAL;
               type <= SortDef.SortType.ID;
               type++)
            {
                if (type == SortDef.SortType.SCHOOL)
                    continue;
                SortDict.Add(type, SortDef.SORT_NAME[(int)type]);
            }

            // The popup starts with SORT_NAME[0] and TOTAL selected, matching the default Start
            // sets.
            popupSort = PopUpSort.createInstance(objNGUIRoot.transform,
                                                                  SortDef.SORT_NAME[0],
                                                                  SortDef.SortType.TOTAL, 17);
            popupSort.setInfo(SortDict, DecisionSortBtn);
        }

        popupSort.openPopup();
    }

    /// <summary>
    /// ソートを決定ボタン
    /// </summary>
    private void DecisionSortBtn()
    {
        // Reads the choice from PopUpSort's static nowSortType, updates the label, and forces a
        // grid re-layout, so sortFunction reorders the tiles under the new key.
        MemoryListIcon.sortType = PopUpSort.nowSortType;
        sortButtonLabel.text = String.Format(SortDef.CHANGE_VIEW_TEXT, SortDef.SORT_NAME[(int)MemoryListIcon.sortType]);
        memoryListGrid.enabled = true;
        memoryListGrid.repositionNow = true;
    }

    /// <summary>
    /// 現在の表示対象切替ボタン
    /// </summary>
    /// <param name="_display">表示対象</param>
    public void changeIconDisplay(MemoryListDef.MemoryDisplayState _display)
    {
        foreach (MemoryListIcon memoryListIcon in memoryIconList.Values)
        {
            memoryListIcon.changeDisplay(_display);
        }
    }

    /// <summary>
    /// 回想詳細の表示切替.
    /// </summary>
    public void changeDisplay()
    {
        // The tapped tile is found through UIButton.current, so this works only as an onClick
        // callback; detail data is set before the switch, even when the window is being closed.
        MemoryData memoryData = UIButton.current.gameObject.GetComponent<MemoryListIcon>().getMemoryData();
        memoryDetail.setDetailData(memoryData, false, false, true);

        switch (memoryListState)
        {
            case MemoryListDef.MemoryListSceneState.MEMORY_LIST:
                memoryDetail.openWindow();
                preMemoryListState = memoryListState;
                memoryListState = MemoryListDef.MemoryListSceneState.MEMORY_DETAIL;
                header.startBackKey(MemoryListDef.TITLE_NAME[(int)memoryListState]);
                sortButtonCollision.enabled = false;
                break;
            case MemoryListDef.MemoryListSceneState.MEMORY_DETAIL:
                memoryDetail.closeWindow();
                preMemoryListState = memoryListState;
                memoryListState = MemoryListDef.MemoryListSceneState.MEMORY_LIST;
                break;

            // Closes the present window and restores the saved state; unlike the other ways of
            // closing the box, this path does not rebuild the icons.
            case MemoryListDef.MemoryListSceneState.PRESENT_BOX:

                header.presentBox.updateBalloon();
                header.presentBox.closePresnetWindow();

                memoryListState = preMemoryListState;
                header.startBackKey(MemoryListDef.TITLE_NAME[(int)memoryListState]);
                camera3D.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// memoryのLV順比較
    /// </summary>
    /// <returns>比較結果</returns>
    /// <param name="_a">A.</param>
    /// <param name="_b">B.</param>
    private static int sortLvMemory(MemoryData _a, MemoryData _b)
    {
        // Higher level first, then lower master ID first; e.g. lv 5 comes before lv 3, and at
        // equal level ID 10 comes before ID 12. Equal level and ID return 0.
        if (_a.memoryStatus.lv - _b.memoryStatus.lv > 0)
        {
            return -1;
        }
        else if (_a.memoryStatus.lv - _b.memoryStatus.lv < 0)
        {
            return 1;
        }
        else if (_a.masterMemoryID - _b.masterMemoryID > 0)
        {
            return 1;
        }
        else if (_a.masterMemoryID - _b.masterMemoryID < 0)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    private GameObject camera3D;

    private PopUpSort popupSort;

    /// <summary>
    /// PresentBox表示
    /// </summary>
    private void pushPresentBoxBtn()
    {
        header.startBackKey("プレゼント");

        header.presentBox.openWindow();

        // The current state is saved so that closing the box can restore it.
        preMemoryListState = memoryListState;
        memoryListState = MemoryListDef.MemoryListSceneState.PRESENT_BOX;

        camera3D.SetActive(false);

        // Icons are rebuilt when the box opens as well as when it closes.
        updateMemoryIcon();
    }

    /// <summary>
    /// PresentBoxを閉じる
    /// </summary>
    private void presentNoPopupCloseEvent()
    {
        // Runs when the box is closed from its no-present popup; it mirrors tapReturnButton's
        // present-box case and also rebuilds the icons.
        header.presentBox.updateBalloon();
        header.presentBox.closePresnetWindow();

        memoryListState = preMemoryListState;
        header.startBackKey(MemoryListDef.TITLE_NAME[(int)memoryListState]);
        header.hideExplanatory();

        camera3D.SetActive(true);

        updateMemoryIcon();
    }
}

/*
 * Builds and runs the team organize screen: one swipeable page per entry of AppMgr.teamDataList
 * with member icons, name input, totals and a radar chart, plus member change, leader choice,
 * sorting, renaming, auto organize and auto memory, with decks sent to the web API. Start finds
 * the UI objects, and coroutineInit builds the change window icons before createTeamList, which
 * refills every per-team list together so that index i refers to the same team in each.
 * sceneStatus and preSceneStatus form a mode machine driven by tapBtn, tapCharaIcon, backWindow
 * and the present box handlers, and each change updates the header. Charts stop while a window
 * covers the page.
 */
using System.Collections; 
using System.Collections.Generic; 
using UnityEngine; 
using System.Globalization; 
 
public class TeamOrganizeMgr : SceneMgr 
{ 
    /// <summary> 
    /// ページ総数 
    /// </summary>                 
    public int teamCount = 3;           
    /// <summary>
    /// One Team per built page, in the same order as AppMgr.teamDataList; its memberIDList and
    /// leaderCharaID hold the edits that deckSave sends and copies back into teamDataList.
    /// </summary>
    public List<Team> teamInfo = new List<Team>();  
    /// <summary> 
    ///  チーム画面 
    /// </summary>                                       
    public GameObject autoTeamWindow;   
    /// <summary> 
    /// チーム画面オブジェクト 
    /// </summary>     
    private List<GameObject> teamMemberParentObjList = new List<GameObject>();             
    /// <summary>
    /// Page root objects named "Team" plus their index; setPage centers on these, and swipeTeam
    /// reads the index back out of the name.
    /// </summary>
    private List<GameObject> teamListObj = new List<GameObject>();  
    private TweenScale autoTeamWindowTween;  
    private GameObject teamListParentObj;          
    private CharacterOrganizeChangeWindow changeWindow;          
    private WindowTweenScale saveConfirmWindowTween;  
    /// <summary>
    /// Assigned at the end of createTeamList, and setPage calls CenterOn through it, so no page
    /// change can run before the first list build has finished.
    /// </summary>
    private UICenterOnChild center; 
    /// <summary>
    /// Page indicator sprites, one per page; setPage gives index nowTeamNo LIGHT_BTN_NAME[1] and
    /// every other index LIGHT_BTN_NAME[0].
    /// </summary>
    private List<UISprite> lightList = new List<UISprite>(); 
 
    /// <summary> 
    /// レーダーチャートのリスト 
    /// </summary> 
    public List<RadarChart> radarChartList = new List<RadarChart>(); 
     
    public UILabel viewListLabel; 
     
    public List<UILabel> teamTotalPowerLabel;    
     
    public List<UILabel> teamTotalBondsLabel;  
     
    /// <summary>
    /// Per team, the fade tweens that setPage plays forward when the page comes into view and in
    /// reverse when it leaves.
    /// </summary>
    private List<List<TweenAlpha>> teamAlphaList = new List<List<TweenAlpha>>(); 
     
    private GameObject organizeObject; 
    private GameObject leaderWindow; 
    /// <summary>  
    /// キャラクター一覧の並び順 
    /// </summary> 
    public SortDef.SortType sortType; 
    /// <summary>
    /// Per team, the member icons keyed by stand position; positions are handed out in charaIDList
    /// order starting at POSITION1.
    /// </summary>
    public List<Dictionary<BattleDef.StandCharaPosType, CharacterIcon>> charaIconList 
    = new List<Dictionary<BattleDef.StandCharaPosType, CharacterIcon>>(); 
     
    /// <summary>
    /// Current screen mode; its int value indexes TeamOrganizeDef.BACK_KEY_NAME and
    /// EXPLANATORY_NAME, and backWindow decides what to undo from it.
    /// </summary>
    public TeamOrganizeDef.SceneStatus sceneStatus = TeamOrganizeDef.SceneStatus.NORMAL; 
    /// <summary>
    /// Mode before the last change; only the two PRESENT_BOX return paths restore sceneStatus from
    /// it.
    /// </summary>
    public TeamOrganizeDef.SceneStatus preSceneStatus = TeamOrganizeDef.SceneStatus.NORMAL; 
             
    /// <summary>
    /// Index into the per-team lists, not the server team number; createTeamList points it at the
    /// page whose teamNo matches userData.mainTeamNo.
    /// </summary>
    public int nowTeamNo = 0; 
       
    public SortStatusList sortStatusList;     
    public string selectTeamName; 
    /// <summary>
    /// Page whose member list is moved into the leader window; kept apart from nowTeamNo so
    /// closeLeaderWindow restores that page, and setPage leaves that page's alpha tweens untouched.
    /// </summary>
    private int nowLeaderChangeTeamNo; 
     
    private WindowTweenScale nameInputResultWindow;  
    private List<UIInput> nameInputList = new List<UIInput>(); 
    private List<UILabel> teamNameLabelList = new List<UILabel>(); 
    private UILabel nameInputResultLabel; 
    public DeckBonusPopUp deckBonusPopUp; 
    private UITable lightBtnParent; 
    private GameObject camera3D; 
 
    //GUIリストのキャラIDを保存 
    public static int selectCharaID = 0; 
    private PopUpSort popupSort = null; 
    /// <summary>
    /// Set while a window is open; tapCharaIcon and the buttons in CHECK_BUTTON_LIST are ignored
    /// while it is true, and each close path clears it.
    /// </summary>
    public bool isOpenWindow = false; 
        
    /// <summary>
    /// Looks up the scene objects by fixed hierarchy paths under OrganizeObject; if a path no
    /// longer matches, FindChild returns null and the next call throws. The page building is left
    /// to coroutineInit.
    /// </summary>
    protected override void Start() 
    { 
        radarChartEnable(-1); 
        base.Start(); 
        organizeObject = objNGUIRoot.transform.FindChild("OrganizeObject").gameObject; 
        changeWindow = organizeObject.transform.FindChild("ChangeWindow").GetComponent<CharacterOrganizeChangeWindow>(); 
        // Hands this manager to the change window before any icon exists, so the window can call
        // back into it.
        changeWindow.InitOrganizeScene(this); 
        autoTeamWindow = organizeObject.transform.FindChild("NormalWindow/Btns/AutoTeamWindow").gameObject; 
        autoTeamWindowTween = organizeObject.transform.FindChild("NormalWindow/Btns/AutoTeamWindow/Window").GetComponent<TweenScale>(); 
        teamListParentObj = organizeObject.transform.FindChild("NormalWindow/TeamList/WrapContent").gameObject; 
        viewListLabel = organizeObject.transform.FindChild("NormalWindow/Btns/SortBtn/ViewLabel").GetComponent<UILabel>(); 
        saveConfirmWindowTween = organizeObject.transform.FindChild("NormalWindow/Btns/SaveConfirmWindow").GetComponent<WindowTweenScale>(); 
        leaderWindow = organizeObject.transform.FindChild("NormalWindow/LeaderWindow").gameObject; 
        nameInputResultWindow = organizeObject.transform.FindChild("NameInput/PopUpWindow").GetComponent<WindowTweenScale>(); 
        nameInputResultLabel = nameInputResultWindow.transform.FindChild("Window/ExplanatoryLabel").GetComponent<UILabel>(); 
        // The bonus popup is created once here and closed at once; the DeckBonusBtn case reopens
        // it with the current team.
        deckBonusPopUp = DeckBonusPopUp.createInstance(objNGUIRoot.transform); 
        deckBonusPopUp.closeWindow(); 
        StartCoroutine(coroutineInit()); 
    } 
 
    /// <summary>
    /// Runs the two builders in order: the change window's character icons first, because
    /// createTeamList ends by resetting nowStandPos on those icons, then the team pages.
    /// isNextLoading is cleared only after both finish, and from then on setPage also starts the
    /// radar chart of the page it shows.
    /// </summary>
    public IEnumerator coroutineInit() 
    { 
        yield return StartCoroutine(changeWindow.createCharaIcon()); 
        yield return StartCoroutine(createTeamList()); 
        isNextLoading = false;           
                 
        // The back key text and explanation are picked by the current sceneStatus value.
        header.setBackKey(new EventDelegate.Callback(backWindow), 
            TeamOrganizeDef.BACK_KEY_NAME[(int)sceneStatus]                    
        ); 
        //ヘッダー， 
        header.setExplanatory(TeamOrganizeDef.EXPLANATORY_NAME[(int)sceneStatus]); 
        //メニュー                 
        EventDelegate.Add(header.menuBtn.onClick, new EventDelegate.Callback(tapMenuBtn)); 
        // Opening the menu, the AP recovery window or the ticket window hides the charts; each of
        // the close buttons below leads to tapMenuCloseBtn.
        EventDelegate.Add(header.recoverAPBtn.onClick, new EventDelegate.Callback(tapMenuBtn)); 
        EventDelegate.Add(header.TicketBtn.onClick, new EventDelegate.Callback(tapMenuBtn)); 
        EventDelegate.Add(header.closeBtn.onClick, new EventDelegate.Callback(tapMenuCloseBtn)); 
        EventDelegate.Add(header.recoverOKBtn.onClick, new EventDelegate.Callback(tapMenuCloseBtn)); 
        EventDelegate.Add(header.recoverNGBtn.onClick, new EventDelegate.Callback(tapMenuCloseBtn)); 
        EventDelegate.Add(header.recoverMAXBtn.onClick, new EventDelegate.Callback(tapMenuCloseBtn)); 
        EventDelegate.Add(header.apResultBtn.onClick, new EventDelegate.Callback(tapMenuCloseBtn)); 
         
        // On return from character detail (longTapCharaIcon stores the mode it left from in
        // AppMgr.teamOrganizePhase) with a character still selected, find that character in the
        // current team and reopen the change window on it; if the character is no longer in the
        // team, posType stays MAX and nothing opens.
        if(AppMgr.teamOrganizePhase != TeamOrganizeDef.SceneStatus.NORMAL 
            && selectCharaID != 0) 
        { 
            BattleDef.StandCharaPosType posType = BattleDef.StandCharaPosType.MAX; 
            foreach(var charaIcon in getNowTeamCharaIconList()) 
            { 
                if( charaIcon.Value.charaData.userCharaId == selectCharaID) 
                { 
                    posType = charaIcon.Key;
                    break; 
                } 
            } 
            if (posType != BattleDef.StandCharaPosType.MAX) 
                tapChara( getNowTeamCharaIconList()[posType]); 
        } 
         
        // 初期表示はTOTALを選択 
        sortType = SortDef.SortType.TOTAL; 
        // Sorts and refreshes the shown stat on both icon sets, so it must run after both
        // coroutines have built them.
        updateSortView();  
         
        // Found by name in the whole scene; pushPresentBoxBtn hides it and the PRESENT_BOX branch
        // of backWindow shows it again.
        camera3D = GameObject.Find("3DCamera"); 
                 
        EventDelegate.Set(header.presentBtn.onClick, pushPresentBoxBtn); 
        header.presentBox.NoPresentPopUpCloseEvent = presentNoPopupCloseEvent; 
        yield return 0; 
    } 
 
    /// <summary>
    /// Once the fade finishes, shows the current team's chart in NORMAL mode. If SetPass reports
    /// that the team organize sub tutorial should play, every chart is stopped while it runs and
    /// the current one is restarted from its completion callback.
    /// </summary>
    protected override IEnumerator exeFadeInEnd() 
    { 
        if(sceneStatus == TeamOrganizeDef.SceneStatus.NORMAL) 
            radarChartEnable( nowTeamNo); 
         
        if(TutorialMgr.Instance.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.TEAM_ORGANIZE))  //サブチュートリアルパス制御 
        { 
            radarChartEnable(-1); 
            SubTutorial.Play(TutorialDef.SERIF_CAT.TEAM_ORGANIZE, this, 20, ()=> 
            { 
                radarChartEnable(nowTeamNo); 
            }); 
        } 
        yield return 0; 
    } 
 
    /// <summary>
    /// Rebuilds all team pages from AppMgr.teamDataList. It destroys the old pages and page lights
    /// and clears every per-team list. It then instantiates a page for each team, with its member
    /// icons, stats and chart, and appends to each list. Last, it builds one light per page, hooks
    /// up swiping and centers on nowTeamNo.
    /// </summary>
    public IEnumerator createTeamList() 
    { 
        // Recalculates statuses before the icons copy character data from AppMgr.charaDataList.
        AppMgr.statusCalc(); 
        var team = new Team(); 
        int count = 0; 
        int listCount = teamListParentObj.transform.childCount; 
         
        // listCount is read before the loop because detaching a child changes childCount. Child 0
        // is detached first because Destroy only takes effect at the end of the frame; if parent
        // were not set to null, GetChild(0) would return the same object on every pass.
        for (int childCount = 0; childCount < listCount; childCount++) 
        { 
            var tr = teamListParentObj.transform.GetChild(0); 
            tr.parent = null; 
            Destroy(tr.gameObject); 
        } 
                 
        // lightBtnParent is null on the first build; later builds remove the previous page lights
        // the same way.
        if (lightBtnParent != null) 
        { 
            listCount = lightBtnParent.transform.childCount; 
 
            for (int childCount = 0; childCount < listCount; childCount++) 
            { 
                var tr = lightBtnParent.transform.GetChild(0); 
                tr.parent = null; 
                Destroy(tr.gameObject); 
            } 
        } 
 
        teamListObj.Clear( ); 
        teamInfo.Clear( ); 
        teamTotalPowerLabel.Clear( ); 
        teamTotalBondsLabel.Clear( ); 
        teamAlphaList.Clear( ); 
        radarChartList.Clear( ); 
        charaIconList.Clear( ); 
        teamMemberParentObjList.Clear( ); 
        teamNameLabelList.Clear( ); 
        nameInputList.Clear( ); 
        lightList.Clear( ); 
         
        // Waits one frame so the deferred Destroy calls complete before new children are added
        // under the same parents.
        yield return (0); 
         
        foreach (var teamList in AppMgr.teamDataList) 
        { 
            //チーム入れる箱生成 
            team = new Team(); 
            GameObject teamObj = Instantiate(Resources.Load<GameObject>("Prefab/TeamOrganize/Team")) as GameObject; 
            teamObj.transform.parent = teamListParentObj.transform; 
            teamObj.name = "Team" + count; 
            teamObj.transform.localScale = Vector3.one; 
            Vector3 tmpPos = new Vector3(); 
            // Pages sit side by side 750 units apart: page 0 at x 0, page 1 at x 750, page 2 at x
            // 1500.
            tmpPos.x = 750f * (count); 
            teamObj.transform.localPosition = tmpPos; 
            // Indexing by count reads the same entry as teamList, because the foreach and count
            // both walk teamDataList in order.
            team.leaderCharaID = AppMgr.teamDataList[count].leaderCharaId; 
            teamListObj.Add(teamObj); 
            //使用デッキを探してナンバーを保存 
            if (teamList.teamNo == AppMgr.userData.mainTeamNo) 
            { 
                // This is the team the user currently uses, so it becomes the starting page; if no
                // teamNo matches, nowTeamNo keeps its previous value.
                nowTeamNo = count; 
                selectTeamName = teamList.teamName; 
            } 
            teamMemberParentObjList.Add(teamObj.transform.FindChild("Member").gameObject); 
            // Collects, for this page, the TweenAlpha of each direct child of the page (null where
            // a child has none) and of each member icon; setPage skips the null entries.
            var alphaList = new List<TweenAlpha>( ); 
            UILabel changeNameLabel = teamObj.transform.FindChild("TeamName/Label").GetComponent<UILabel>(); 
            changeNameLabel.text = teamList.teamName; 
            teamNameLabelList.Add(changeNameLabel); 
            UIInput uiInput = teamObj.transform.FindChild("TeamName").GetComponent<UIInput>(); 
            uiInput.value = teamList.teamName; 
            // Both name handlers read UIInput.current, so they act on whichever input fired, but
            // they write to the label and team of nowTeamNo.
            EventDelegate.Add(uiInput.onSubmit, teamNameSubmit);  
            EventDelegate.Add(uiInput.onChange, nameInputChange);  
            nameInputList.Add(uiInput); 
 
            // TweenAlphaを追加 
            for (int i = 0; i < teamObj.transform.childCount; i++) 
            { 
                var alpha = teamObj.transform.GetChild(i).GetComponent<TweenAlpha>(); 
                alphaList.Add(alpha); 
            } 
             
            //チーム名入力 
            teamObj.transform.FindChild("TeamName/Label").GetComponent<UILabel>().text = teamList.teamName; 
             
            // Sums the member stats locally, only for the radar chart; the power and bonds labels
            // below show the values already stored in teamList.teamStatus.
            Character.Status teamStatus = new Character.Status(); 
             
            int memberCount = 0; 
            int stamemCount = 0; 
            int benchCount = 0; 
            int supportCount = 0; 
            Dictionary<BattleDef.StandCharaPosType, CharacterIcon> iconList = new Dictionary<BattleDef.StandCharaPosType, CharacterIcon>(); 
            // Stand positions follow slot order: the first id gets POSITION1 and each next id the
            // following enum value, so charaIDList order decides who is starter, libero, bench or
            // support.
            BattleDef.StandCharaPosType standPos = BattleDef.StandCharaPosType.POSITION1; 
             
            foreach (var charaID  in teamList.charaIDList) 
            { 
                // An id of 0 marks an empty slot; it gets a blank CharaData so that an icon is
                // still placed and keyed by position.
                CharaData member = new CharaData(); 
                if (charaID != 0)  
                { 
                    member = AppMgr.charaDataList[charaID];  
                } 
                // The n-th id goes into the n-th child of Member, so the prefab needs at least as
                // many Member children as the list has ids.
                var memberObj = teamObj.transform.FindChild("Member").GetChild(memberCount++).gameObject;  
                CharacterIcon charaIcon = Instantiate(Resources.Load<CharacterIcon>("Prefab/TeamOrganize/CharacterIcon")); 
                charaIcon.transform.parent = memberObj.transform; 
                charaIcon.transform.localScale = Vector3.one; 
                charaIcon.transform.localPosition = Vector3.zero; 
                charaIcon.name = memberObj.name; 
                var bt = charaIcon.GetComponent<UIButton>(); 
                EventDelegate.Add(bt.onClick, tapCharaIcon); 
 
                // TweenAlphaを追加 
                alphaList.Add(bt.gameObject.GetComponent<TweenAlpha>()); 
 
                 
                charaIcon.charaData = new CharaData(member); 
                // 総合力再計算 
                charaIcon.charaData.totalStatus.totalPower = charaIcon.charaData.totalStatus.calcTotalPower(); 
                charaIcon.charaData.nowStandPos = standPos; 
                charaIcon.charaData.teamClass = getTeamClass(standPos); 
                if (charaIcon.charaData.userCharaId != 0) 
                { 
                    charaIcon.charaData.statusCharacter 
                        = AppMgr.charaDataList[charaIcon.charaData.userCharaId].statusCharacter; 
                } 
                // Filled slots show their character; empty slots are then passed null, while
                // charaData stays on the icon for position and class lookups.
                charaIcon.changeCharaInfo(charaIcon.charaData); 
                if (member.userCharaId == 0) 
                { 
                    charaIcon.changeCharaInfo(null); 
                } 
                // Each icon whose id equals the stored leader id gets the leader mark.
                if (member.userCharaId == team.leaderCharaID) 
                { 
                    charaIcon.setLeaderSprite(true); 
                } 
                iconList.Add(charaIcon.charaData.nowStandPos, charaIcon); 
                teamStatus.power += charaIcon.charaData.totalStatus.power; 
                teamStatus.speed += charaIcon.charaData.totalStatus.speed; 
                teamStatus.technique += charaIcon.charaData.totalStatus.technique; 
                teamStatus.brain += charaIcon.charaData.totalStatus.brain; 
                teamStatus.staminaMax += charaIcon.charaData.totalStatus.staminaMax; 
                teamStatus.jump += charaIcon.charaData.totalStatus.jump; 
                // totalPower is computed with calcTotalPower for each member rather than read from
                // the stored field.
                teamStatus.totalPower += charaIcon.charaData.totalStatus.calcTotalPower(); 
                     
                // Files the member id in team.memberIDList. Starters go in with Add under keys
                // counted up from 0, the libero under LIBERO, bench members under keys 7, 8 and
                // onward, and supports under keys 10, 11 and onward. Add throws if the key is
                // already there, while the indexer overwrites.
                switch (getTeamClass(standPos)) 
                { 
                    case TeamOrganizeDef.TeamClass.STARTING_MEMBER: 
                        charaIcon.charaData.teamClass = TeamOrganizeDef.TeamClass.STARTING_MEMBER;                         
                        team.memberIDList.Add((BattleDef.StandCharaPosType)stamemCount++, charaIcon.charaData.userCharaId); 
                        break; 
                    case TeamOrganizeDef.TeamClass.STARTING_LIBERO: 
                        charaIcon.charaData.teamClass = TeamOrganizeDef.TeamClass.STARTING_LIBERO; 
                        team.memberIDList[BattleDef.StandCharaPosType.LIBERO] = charaIcon.charaData.userCharaId; 
                        break; 
                    case TeamOrganizeDef.TeamClass.BENCH: 
                        charaIcon.charaData.teamClass = TeamOrganizeDef.TeamClass.BENCH;                        
                        team.memberIDList[(BattleDef.StandCharaPosType)(benchCount + 7)] = charaIcon.charaData.userCharaId;         
                       benchCount++; 
                        break; 
                    case TeamOrganizeDef.TeamClass.SUPPORT: 
                        charaIcon.charaData.teamClass = TeamOrganizeDef.TeamClass.SUPPORT;                         
                        team.memberIDList[(BattleDef.StandCharaPosType)(supportCount + 10)] = charaIcon.charaData.userCharaId; 
                        supportCount++; 
                        // Support slots beyond the unlocked count are locked, showing the level
                        // stored for that slot's zero-based support index. Example: with
                        // supportUnLockCount 1, the second support slot makes supportCount 2 and
                        // locks with supportUnLockLvList[1].
                        if(supportCount > AppMgr.userData.supportUnLockCount) 
                        { 
                            charaIcon.iconLock(AppMgr.userData.supportUnLockLvList[supportCount - 1]); 
                        } 
                        break;                 
                } 
                charaIcon = null; 
                // Moves to the next stand position, by enum arithmetic, for the next slot.
                standPos = (BattleDef.StandCharaPosType)((int)standPos + 1); 
            } 
            // 総戦力読み込みに変更 
            UILabel teamTextPower = teamObj.transform.FindChild("Status/TeamTotalPowerLabel").GetComponent<UILabel>(); 
            teamTotalPowerLabel.Add(teamTextPower); 
            // 総絆量読み込みに変更 
            var teamTextBonds = teamObj.transform.FindChild("Status/TeamTotalBondsLabel").GetComponent<UILabel>(); 
            teamTotalBondsLabel.Add(teamTextBonds); 
            charaIconList.Add(iconList); 
 
            // The label lists were cleared before the loop, so index count is the label just added
            // for this team.
            teamTotalPowerLabel[count].text = teamList.teamStatus.totalPower.ToString(); 
            teamTotalBondsLabel[count].text = teamList.teamStatus.totalBonds.ToString(); 
 
            // The chart is drawn from the summed stats, scaled against highStatusPoint of the same
            // sums.
            RadarChart chart = teamObj.transform.FindChild("Status/Chart").GetComponent<RadarChart>(); 
            //最大を計算というか気持ち 
            int highStatus = teamStatus.highStatusPoint(); 
            //チームのステータスをレーダーチャートにセット 
            chart.initPlane(teamStatus, highStatus, null); 
            radarChartList.Add(chart); 
             
            teamAlphaList.Add(alphaList); 
 
            teamInfo .Add( team); 
            count++; 
        } 
        // The lights are built after the pages, with one per child of teamListParentObj, so their
        // count matches the pages; the name only labels the object.
        lightBtnParent =  organizeObject.transform.FindChild("NormalWindow/LightBtn").GetComponent<UITable>(); 
 
        for (int childCount = 0; childCount < teamListParentObj.transform.childCount; childCount++)  
        { 
            string name = "NormalWindow/LightBtn/Btn" + childCount; 
            UISprite light = Instantiate( Resources.Load<UISprite>("Prefab/Common/LightBtn")) as UISprite; 
            light.transform.parent = lightBtnParent.transform; 
            light.transform.localPosition = Vector3.zero; 
            light.transform.localScale = Vector3.one; 
            light.name = name; 
            lightList.Add( light); 
        }     
        // Lays the lights out in one row, one column per page.
        lightBtnParent.columns = lightBtnParent.transform.childCount; 
        lightBtnParent.Reposition(); 
         
        center = teamListParentObj.GetComponent<UICenterOnChild>(); 
        // Swiping calls swipeTeam with the centered page; SortBasedOnScrollMovement arranges the
        // wrapped children before the first centering.
        center.onCenter = swipeTeam; 
        teamListParentObj.GetComponent<UIWrapContent>().SortBasedOnScrollMovement(); 
        // Shows the main team page; while isNextLoading is still true, this skips starting its
        // chart.
        setPage(nowTeamNo); 
        // The change window's candidate icons are reset to MAX, which getTeamClass maps to OUT, so
        // none of them counts as placed in a team.
        foreach(CharacterIcon charaIcon in changeWindow.charaIconList) 
        { 
            if (charaIcon == null)  continue; 
            charaIcon.charaData.nowStandPos = BattleDef.StandCharaPosType.MAX; 
        } 
        yield return 0; 
    } 
 
    /// <summary> 
    /// チームのクラスを返す 
    /// </summary> 
    public static TeamOrganizeDef.TeamClass   getTeamClass(BattleDef.StandCharaPosType standPos) 
    { 
        // Relies on the enum order POSITION1 to POSITION6, then LIBERO, then bench positions up to
        // BENCH3, then support. MAX maps to OUT. Example: LIBERO gives STARTING_LIBERO, and any
        // value after BENCH3 other than MAX gives SUPPORT.
        TeamOrganizeDef.TeamClass   ret = TeamOrganizeDef.TeamClass.NULL; 
        ret = TeamOrganizeDef.TeamClass.OUT; 
         
        if(standPos == BattleDef.StandCharaPosType.MAX) 
        { 
            return ret; 
        } 
         
        if(standPos <= BattleDef.StandCharaPosType.POSITION6) 
        { 
            ret = TeamOrganizeDef.TeamClass.STARTING_MEMBER; 
        } 
        else    if(standPos == BattleDef.StandCharaPosType.LIBERO) 
        { 
            ret = TeamOrganizeDef.TeamClass.STARTING_LIBERO; 
        } 
        else if (standPos <= BattleDef.StandCharaPosType.BENCH3) 
        { 
            ret = TeamOrganizeDef.TeamClass.BENCH; 
        } 
        else 
        { 
            ret = TeamOrganizeDef.TeamClass.SUPPORT; 
        } 
        return ret; 
    } 
 
    /// <summary> 
    /// 現在のチーム情報を返す 
    /// </summary> 
    public Team getNowTeam() 
    { 
        // nowTeamNo must be a valid page index; setPage keeps it within 0 to teamCount-1.
        return teamInfo[nowTeamNo]; 
    } 
 
    public Dictionary<BattleDef.StandCharaPosType, CharacterIcon> getNowTeamCharaIconList() 
    {         
        return charaIconList[nowTeamNo]; 
    } 
     
    /// <summary>
    /// Empty slots are ignored. Otherwise the current mode and the chosen id are stored in AppMgr
    /// for the detail scene, and coroutineInit can restore the change window on return.
    /// </summary>
    public void longTapCharaIcon(CharacterIcon icon) 
    { 
        if (icon.charaData.userCharaId == 0) return; 
        radarChartEnable(-1); 
        AppMgr.teamOrganizePhase = sceneStatus; 
        AppMgr.charaDetailID = icon.charaData.userCharaId; 
        changeScene(SurfDef.Scene.SCENE_CHARACTER_DETAIL); 
    } 
    //ボタンとしてタップしたらこっち方向に来るんでUIButtonのcurrentから取得する事にしました 
    public void tapCharaIcon() 
    { 
        // In leader selection a tap is always handled and the flag is cleared; in other modes a
        // tap while a window is open is dropped, and the first tap marks a window as open.
        if (sceneStatus == TeamOrganizeDef.SceneStatus.LEADER_SELECT) 
        { 
            isOpenWindow = false; 
        } 
        else 
        { 
            if (isOpenWindow) 
            { 
                return; 
            } 
            isOpenWindow = true; 
        } 
 
        // The tapped icon comes from UIButton.current because the onClick delegate carries no
        // argument.
        var tappedIcon = UIButton.current.GetComponent<CharacterIcon>(); 
        if (sceneStatus == TeamOrganizeDef.SceneStatus.LEADER_SELECT) 
        { 
            // Support members can't be chosen as leader, and tapping an empty slot does nothing;
            // both leave leader mode open.
            if (tappedIcon.charaData.teamClass == TeamOrganizeDef.TeamClass.SUPPORT) 
            { 
                return;             
            } 
            if (tappedIcon.charaData.userCharaId != 0) 
            { 
                // Clears the mark on every icon of the page shown in the leader window and sets it
                // on the matching one, then stores the id in that page's Team so that deckSave
                // sends it.
                foreach (CharacterIcon icon in charaIconList[nowLeaderChangeTeamNo].Values) 
                { 
                    icon.setLeaderSprite(false); 
                    if (icon.charaData.userCharaId == tappedIcon.charaData.userCharaId) 
                    {                         
                        icon.setLeaderSprite(true);                         
                    } 
                } 
                teamInfo[nowLeaderChangeTeamNo].leaderCharaID = tappedIcon.charaData.userCharaId;                 
                // closeLeaderWindow switches to NORMAL; the lines after it record the mode change
                // again and refresh the header for NORMAL.
                closeLeaderWindow(); 
                preSceneStatus = sceneStatus; 
                sceneStatus = TeamOrganizeDef.SceneStatus.NORMAL; 
                header.startBackKey(TeamOrganizeDef.BACK_KEY_NAME[(int)sceneStatus]); 
                header.setExplanatory(TeamOrganizeDef.EXPLANATORY_NAME[(int)sceneStatus]); 
            } 
            return; 
        } 
        tapChara(tappedIcon); 
    } 
     
    /// <summary>
    /// Enters CHANGE mode for the given icon: charts stop, the id is kept in the static
    /// selectCharaID, and the change window opens on the icon.
    /// </summary>
    private void tapChara(CharacterIcon chara) 
    { 
        radarChartEnable(-1);        
        preSceneStatus = sceneStatus; 
        sceneStatus = TeamOrganizeDef.SceneStatus.CHANGE; 
        selectCharaID = chara.charaData.userCharaId; 
        changeWindow.openWindow(chara); 
        header.startBackKey(TeamOrganizeDef.BACK_KEY_NAME[(int)(sceneStatus)]); 
        header.setExplanatory(TeamOrganizeDef.EXPLANATORY_NAME[(int)sceneStatus]); 
    } 
     
    public void swipeTeam(GameObject obj) 
    { 
        // Page objects are named Team0, Team1 and so on, so Team2 yields 2; a name whose remainder
        // is not a number makes int.Parse throw.
        int nextNo = int.Parse(obj.name.Replace("Team", string.Empty)); 
        if (nextNo == nowTeamNo) return; 
        setPage(nextNo); 
        AppMgr.DebugLog(SurfDef.DebugLogType.INFO," TEAM_NO" + nextNo); 
    } 
     
    public void tapRightBtn() 
    { 
        // The pre-increment relies on setPage to wrap: from the last page, nowTeamNo reaches
        // teamCount and setPage turns it into 0.
        setPage(++nowTeamNo); 
    } 
     
    public void tapLeftBtn() 
    { 
        // From page 0 this passes -1, which setPage turns into teamCount-1.
        setPage(--nowTeamNo); 
    } 
 
    /// <summary> 
    /// ページ設定 
    /// </summary> 
    private void setPage(int no) 
    { 
        // Wraps out-of-range numbers instead of clamping them. Example with teamCount 3: 3 becomes
        // 0 and -1 becomes 2. teamCount must not exceed the number of built pages, because every
        // per-team list below is indexed up to teamCount-1.
        if (no >= teamCount) 
        { 
            nowTeamNo = 0; 
        } 
        else if (no < 0)  
        { 
            nowTeamNo = teamCount - 1; 
        } 
        else  
        { 
            nowTeamNo = no; 
        } 
 
        center.CenterOn(teamListObj[nowTeamNo].transform); 
         
        // The current page lights up, starts its chart once loading is over, and replays its
        // fade-in from the start; every other page dims, stops its chart and fades back. The page
        // held by the leader window is skipped for fading.
        for(int i = 0; i < teamCount; i++) 
        { 
            if (i == nowTeamNo)  
            {                 
                lightList[i].spriteName = SurfDef.LIGHT_BTN_NAME[1]; 
                if (!isNextLoading) 
                { 
                    radarChartList[i].progressStart( ); 
                } 
                 
                if(i != nowLeaderChangeTeamNo) 
                { 
                    foreach(var alpha in teamAlphaList[i]) 
                    { 
                        if(alpha == null) continue; 
                          // Disabling the tween, then ResetToBeginning and PlayForward, restarts
                          // the fade from its first frame each time the page is reached.
                          alpha.enabled = false;                         
                          alpha.ResetToBeginning(); 
                          alpha.PlayForward(); 
                    } 
                } 
            } 
            else 
            {                 
                lightList[i].spriteName = SurfDef.LIGHT_BTN_NAME[0]; 
                radarChartList[i].progressStop( ); 
                 
                if(i != nowLeaderChangeTeamNo) 
                { 
                    foreach(var alpha in teamAlphaList[i]) 
                    { 
                        if(alpha == null) continue; 
                          alpha.enabled = false; 
                          alpha.PlayReverse(); 
                    } 
                } 
            } 
        } 
 
        objSound.PlaySE(SurfDef.SE.SWIPE, true);  
         
        // The header shows the total power of the page in view, so it is updated on every page
        // change, not only on save.
        AppMgr.userData.totalPower = getNowTeam().teamStatus.totalPower; 
        header.updateStatus(); 
    } 
     
    /// <summary>
    /// Sets the shown stat of every team member icon to the current sortType; null entries are
    /// skipped.
    /// </summary>
    public void iconStatusUpdate() 
    { 
        foreach(Dictionary<BattleDef.StandCharaPosType, CharacterIcon> teamDic in charaIconList) 
        { 
            foreach(CharacterIcon icon in teamDic.Values) 
            { 
                if(icon == null) continue; 
                icon.changeViewStatus(sortType); 
            } 
        } 
             
    } 
     
    /// <summary> 
    /// ソートの表示順が変更した時のイベント 
    /// </summary> 
    public void changeSortType() 
    { 
        // Steps to the next sort type. RARITY, GET and FAVORITE become SERVE, ID goes back to
        // TOTAL, and any value at or past MAX_SORT also wraps to TOTAL. The result depends on the
        // enum order in SortDef.
        sortType++; 
        switch( sortType) 
        { 
            case SortDef.SortType.RARITY: 
            case SortDef.SortType.GET: 
            case SortDef.SortType.FAVORITE: 
                sortType = SortDef.SortType.SERVE;   break; 
            case SortDef.SortType.ID:   sortType = SortDef.SortType.TOTAL;  break; 
        } 
         
        if( sortType >= SortDef.SortType.MAX_SORT)   sortType = SortDef.SortType.TOTAL; 
                 
        updateSortView(); 
    } 
    //画面クリック時にコールバックにしてくれるようにしたので第一引数はもういりません 
    //クラス名もOnにしました 
 
    public void OnSortBtn() 
    { 
        // The popup is built once and then reused; its choices are every type from TOTAL up to
        // MAX_SORT except RARITY, GET and FAVORITE, the same ones changeSortType skips.
        if (popupSort == null) 
        { 
            Dictionary<SortDef.SortType, string> lists = new Dictionary<SortDef.SortType, string>(); 
            for (SortDef.SortType i = SortDef.SortType.TOTAL; 
                i < SortDef.SortType.MAX_SORT; i++) 
            { 
                switch (i) 
                { 
                    case SortDef.SortType.RARITY: 
                    case SortDef.SortType.GET: 
                    case SortDef.SortType.FAVORITE: 
                        break; 
                    default: 
                        lists.Add(i, SortDef.SORT_NAME[(int)i]); 
                        break; 
                } 
            } 
            popupSort = PopUpSort.createInstance(objNGUIRoot.transform, SortDef.SORT_NAME[(int)sortType], sortType, (int)SortDef.SortType.MAX_SORT - 1); 
            popupSort.setInfo(lists, DecisionSortBtn, sortPopupCloseEvent); 
        } 
         
        // Charts are hidden by deactivating their objects while the popup is open; both the
        // decision callback and the close callback reactivate them.
        setRadarChartEnable(false); 
        popupSort.setNowSortType(SortDef.SORT_NAME[(int)sortType]); 
        popupSort.openPopup(); 
     
    } 
    /// <summary> 
    /// ソート決定ボタン 
    /// </summary> 
    private  void DecisionSortBtn() 
    { 
        // Reads the choice from the static PopUpSort.nowSortType, then refreshes both icon sets
        // and the labels.
        sortType = PopUpSort.nowSortType; 
        updateSortView(); 
        setRadarChartEnable(true); 
    } 
    /// <summary> 
    /// ソートポップアップが閉じたら呼ばれる 
    /// </summary> 
    private void sortPopupCloseEvent() 
    { 
        setRadarChartEnable(true); 
    } 
 
    /// <summary> 
    /// ソートタイプから一覧表示更新 
    /// </summary> 
    public void updateSortView() 
    { 
        // Sorts sortStatusList, updates the stat shown on team icons and on the change window's
        // icons (skipping null entries), then sets both sort labels to the type's name.
        sortStatusList.Sort( sortType); 
        iconStatusUpdate(); 
        foreach (CharacterIcon icon in changeWindow.charaIconList) 
        { 
            if (icon == null)   continue; 
            icon.changeViewStatus(sortType); 
        } 
        viewListLabel.text = SortDef.SORT_NAME[(int)sortType]; 
        changeWindow.sortNameLabel.text = SortDef.SORT_NAME[(int)sortType]; 
    } 
     
    public void teamEdit() 
    {   
        // Saves all decks; when the server responds, the current page becomes the main team.
        deckSave(webCallBackTeamEdit); 
    } 
 
    public void webCallBackTeamEdit(string text) 
    {         
        // Runs once the save call responds; the response text is not read. Copies the current
        // page's team number, leader, name and total power into userData, then closes the confirm
        // window and the loading indicator.
        AppMgr.userData.mainTeamNo = AppMgr.teamDataList[nowTeamNo].teamNo; 
        AppMgr.userData.leaderCharaID = getNowTeam().leaderCharaID; 
        AppMgr.userData.teamName = getNowTeam().teamName; 
        //起源の力更新                 
        AppMgr.userData.totalPower = getNowTeam().teamStatus.totalPower; 
         
        AppMgr.teamDataList[nowTeamNo].leaderCharaId = getNowTeam().leaderCharaID; 
        saveConfirmWindowTween.closeWindow(); 
        radarChartEnable(nowTeamNo); 
        hideCircleLoading( ); 
    } 
     
    /// <summary> 
    /// シーンのフェードアウト終了直前(表示上はフェードアウト終了時) 
    /// </summary> 
    /// <returns>The ending scene.</returns> 
    public override IEnumerator EndScene( ) 
    {    
        // Leaving the scene saves all decks, with no callback, before the base fade-out runs.
        openCircleLoading(0.502f); 
        deckSave(); 
        changeWindow.confWindow.chartProgressStop(); 
        radarChartEnable(-1); 
        yield return StartCoroutine(base.EndScene( )); 
        yield return 0; 
    } 
     
    /// <summary>
    /// Sends all teams to deck/alledit in one form and writes the same data into
    /// AppMgr.teamDataList. Team fields are numbered from 1, and members are joined with commas:
    /// ids 12, 0 and 35 in the first team become team_list1 "12,0,35". The page at nowTeamNo
    /// becomes main_deck_id, and userData is updated before the request responds. cb, if given,
    /// receives the response.
    /// </summary>
    public void deckSave( WebClient.CallBackMethod cb = null) 
    { 
        WWWForm wwf = new WWWForm(); 
        wwf.AddField("main_deck_id", AppMgr.teamDataList[nowTeamNo].teamNo); 
        AppMgr.userData.mainTeamNo = AppMgr.teamDataList[nowTeamNo].teamNo; 
 
        int no = 0; 
        foreach (Team team in teamInfo) 
        { 
            string str = string.Empty;  
            no++; 
            int count = 0; 
            // Member ids are written back into charaIDList slot by slot, in the dictionary's
            // enumeration order.
            foreach(int member in team.memberIDList.Values) 
            {  
                    AppMgr.teamDataList[no - 1].charaIDList[count] = member; 
                if (str != string.Empty) str += ","; 
                str += member; 
                count++; 
            } 
            AppMgr.teamDataList[no - 1].leaderCharaId = team.leaderCharaID; 
            wwf.AddField("team_id" + no, AppMgr.teamDataList[no - 1].teamNo); 
            wwf.AddField("team_name" + no , AppMgr.teamDataList[no - 1].teamName); 
            wwf.AddField("team_leader_chara_id" + no, team.leaderCharaID);             
            wwf.AddField("team_list" + no, str); 
        } 
        AppMgr.userData.mainTeamNo = AppMgr.teamDataList[nowTeamNo].teamNo; 
        AppMgr.userData.teamName = AppMgr.teamDataList[nowTeamNo].teamName; 
        //起源の力更新                 
        AppMgr.userData.leaderCharaID = getNowTeam().leaderCharaID; 
        AppMgr.userData.totalPower = AppMgr.teamDataList[nowTeamNo].teamStatus.totalPower; 
        webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "deck/alledit", cb, wwf); 
        AppMgr.statusCalc(); 
    } 
    /// <summary> 
    /// ナマエエントリー時に随時呼ばれる 
    /// </summary> 
      
    public void nameInputChange() 
    {                 
        //幅計算で縮めると許可した3byteが4byteになったりするのでStringBuilderはもう使いません 
        //グラフェムの数でカウントする事にしました(サロゲート関係を複合して無駄に消し飛ぶ文字があったりするので防止する為) 
        StringInfo strInfo = new StringInfo(UIInput.current.value); 
        // Counts text elements rather than chars. If any element takes more than one char, such as
        // a surrogate pair or a combined sequence, the input goes back to the last accepted name.
        // Example: three plain letters give 3 elements for 3 chars and pass; one surrogate pair
        // gives 1 element for 2 chars and is rolled back.
        if (strInfo.LengthInTextElements < UIInput.current.value.Length) 
        { 
            UIInput.current.value = selectTeamName; 
            return; 
        } 
        selectTeamName = UIInput.current.value; 
        // Line breaks are removed, and the cleaned name is written both to the page label and back
        // into the input.
        selectTeamName = selectTeamName.Replace("\n", string.Empty); 
        selectTeamName = selectTeamName.Replace("\r", string.Empty); 
        teamNameLabelList[nowTeamNo].text = selectTeamName;        
        UIInput.current.value = selectTeamName; 
    } 
 
    /// <summary>
    /// Drops any surrogate chars, passes the name through Utility.checkMessageText, and posts it
    /// with the current page's team number to deck/name; the charts stay hidden and the loading
    /// indicator stays open until webBackTeamNameSubmit runs.
    /// </summary>
    public void teamNameSubmit() 
    { 
        string builder = string.Empty; 
        foreach (char ch in UIInput.current.value) 
        {   
            if (char.IsSurrogate(ch)) continue;  
            builder += ch; 
        } 
         
        selectTeamName = builder; 
        setRadarChartEnable(false); 
        openCircleLoading(0.502f); 
        WWWForm wwf = new WWWForm(); 
        selectTeamName = Utility.checkMessageText(selectTeamName); 
        wwf.AddField("team_id", AppMgr.teamDataList[nowTeamNo].teamNo); 
        wwf.AddField("team_name", selectTeamName); 
        webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "deck/name", webBackTeamNameSubmit, wwf); 
    } 
     
    public void webBackTeamNameSubmit(string text) 
    { 
        // The server reports a rejected name through check_info, and null means accepted. On
        // success the name is stored in userData and teamDataList. On rejection the input and
        // label go back to the stored name, and the message is shown in the result window, whose
        // close button brings the charts back.
        var result = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>; 
        if(result["check_info"] == null)     //エラーが無ければ適応 
        { 
            AppMgr.userData.teamName = selectTeamName; 
            AppMgr.teamDataList[nowTeamNo].teamName = selectTeamName; 
            teamNameLabelList[nowTeamNo].text = selectTeamName;         
            header.updateStatus(); 
            radarChartEnable(nowTeamNo);     
            setRadarChartEnable(true); 
        } 
        else    //エラーが有るので前に戻す 
        { 
            selectTeamName = AppMgr.teamDataList[nowTeamNo].teamName; 
            nameInputList[nowTeamNo].value = selectTeamName; 
            teamNameLabelList[nowTeamNo].text = AppMgr.teamDataList[nowTeamNo].teamName;         
            nameInputResultWindow.openWindow(); 
            nameInputResultLabel.text = (string)result["check_info"]; 
        } 
        hideCircleLoading( ); 
    } 
     
    /// <summary> 
    /// 自動メモリー装備セットのコールバック 
    /// </summary> 
    public void webBackAutoMemorySet(string text) 
    { 
        // Applies the server's memory assignment to each character listed in data. Each character
        // first loses all its memories, which are marked unequipped, then gets main_memory_id and
        // the sub ids; ids of 0 and missing sub keys are skipped. JSON numbers arrive from
        // MiniJSON as long, hence the double casts.
        var results = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>; 
        List<int> apply = new List<int>();       //仮あて処理用のバッファ 
        var data = results["data"] as IDictionary; 
         
        foreach (IDictionary values in data.Values)     
        { 
            int charaID = (int)(long)values["user_chara_id"]; 
 
            foreach (int id in AppMgr.charaDataList[charaID].MemoryIDList) 
            { 
                AppMgr.memoryDataList[id].isEquipment = false; 
            } 
            AppMgr.charaDataList[charaID].MemoryIDList.Clear( ); 
             
            if((int)(long)values["main_memory_id"] != 0) 
            { 
                AppMgr.charaDataList[charaID].MemoryIDList.Add((int)(long)values["main_memory_id"]); 
                apply.Add((int)(long)values["main_memory_id"]); 
            } 
             
            // Example: memoryEquipmentCount 3 checks sub_memory_id1 and sub_memory_id2, since the
            // main memory takes the first place.
            for (int i = 1; i < AppMgr.charaDataList[charaID].memoryEquipmentCount; i++) 
            { 
                string str = "sub_memory_id" + i;                 
                 
                if (values.Contains(str) && (int)(long)values[str] != 0)  
                { 
                    AppMgr.charaDataList[charaID].MemoryIDList.Add((int)(long)values[str]); 
                    apply.Add((int)(long)values[str]); 
                } 
            } 
        } 
        // Equipped flags are set only after every character is processed; otherwise a memory moved
        // from a character handled later to one handled earlier would be set back to unequipped.
        // The pages are then rebuilt.
        foreach (int id in apply) 
        { 
            AppMgr.memoryDataList[id].isEquipment = true; 
            AppMgr.memoryDataList[id].memoryStatus.calcTotalPower();  
        } 
         
        StartCoroutine(updateTeamList()); 
    } 
     
    /// <summary> 
    /// チームリストの更新 
    /// </summary> 
    IEnumerator updateTeamList() 
    { 
        // Rebuilds all pages from the updated data, recalculates the current team, refreshes its
        // chart, labels and icons, and closes the loading indicator opened by the auto memory OK
        // handler.
        yield return StartCoroutine(createTeamList()); 
         
        getNowTeam().statusClac(); 
        AppMgr.statusCalc(); 
         
        radarChartList[nowTeamNo].setStatus(getNowTeam().teamStatus, getNowTeam().teamStatus.highStatusPoint()); 
        radarChartList[nowTeamNo].progressStart(); 
        teamTotalPowerLabel[nowTeamNo].text =   getNowTeam().teamStatus.totalPower.ToString(); 
        teamTotalBondsLabel[nowTeamNo].text = getNowTeam().teamStatus.totalBonds.ToString(); 
        iconStatusUpdate(); 
     
        hideCircleLoading(); 
    } 
     
    /// <summary> 
    /// メニュー押したらレーダーチャートを消す 
    /// </summary> 
    public void tapMenuBtn() 
    { 
        radarChartEnable(-1); 
    } 
     
    /// <summary> 
    /// メニュー閉じた後にレーダーチャートを表示 
    /// </summary> 
    public void tapMenuCloseBtn() 
    { 
        // Charts come back only in NORMAL mode and only when the auto team window is closed, since
        // otherwise another window still covers the page.
        if (sceneStatus != TeamOrganizeDef.SceneStatus.NORMAL) return; 
        if (autoTeamWindow.activeSelf) return; 
        radarChartEnable(nowTeamNo); 
    } 
     
    /// <summary> 
    /// 左上のボタン 
    /// </summary> 
    public void backWindow() 
    { 
        // Steps back one level based on sceneStatus. NORMAL leaves for home. CHANGE and
        // CONFIRMATION each close one layer of the change window. LEADER_SELECT and DECK_BONUS
        // return to NORMAL, and PRESENT_BOX restores the saved mode. In every case but NORMAL the
        // header is then updated for the new mode.
        isOpenWindow = false; 
        AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "sceneStatus = " + sceneStatus); 
        switch (sceneStatus) 
        { 
            case TeamOrganizeDef.SceneStatus.NORMAL: 
                // Clearing the static id keeps a later visit from reopening the change window.
                selectCharaID = 0; 
                changeScene(SurfDef.Scene.SCENE_HOME); 
                return; 
                 
            case TeamOrganizeDef.SceneStatus.CHANGE: 
                changeWindow.backWindow(); 
                radarChartEnable(nowTeamNo); 
                preSceneStatus = sceneStatus; 
                sceneStatus = TeamOrganizeDef.SceneStatus.NORMAL; 
                break; 
                 
            case TeamOrganizeDef.SceneStatus.CONFIRMATION: 
                changeWindow.confWindow.backWindow(); 
                preSceneStatus = sceneStatus; 
                sceneStatus = TeamOrganizeDef.SceneStatus.CHANGE; 
                break; 
                 
            case TeamOrganizeDef.SceneStatus.LEADER_SELECT: 
                preSceneStatus = sceneStatus; 
                sceneStatus = TeamOrganizeDef.SceneStatus.NORMAL; 
                // Only an active leader window is closed; closing it also moves the member list
                // back onto its page.
                if (leaderWindow.gameObject.activeSelf) 
                    closeLeaderWindow();  //メインウィンドウに戻るときはリーダー画面を閉じる                
                radarChartEnable(nowTeamNo); 
                break; 
            case TeamOrganizeDef.SceneStatus.DECK_BONUS: 
                preSceneStatus = sceneStatus; 
                sceneStatus = TeamOrganizeDef.SceneStatus.NORMAL; 
                radarChartEnable(nowTeamNo); 
                deckBonusPopUp.closeWindow(); 
                break; 
        
            case TeamOrganizeDef.SceneStatus.PRESENT_BOX: 
                // Returns to the mode saved by pushPresentBoxBtn, refreshes the change window's
                // character list and shows the 3D camera that was hidden.
                sceneStatus = preSceneStatus; 
                changeWindow.updateCharacterList(); 
                camera3D.SetActive(true); 
                break; 
            default: 
                break;           
        } 
        header.startBackKey(TeamOrganizeDef.BACK_KEY_NAME[(int)sceneStatus]); 
        header.setExplanatory(TeamOrganizeDef.EXPLANATORY_NAME[(int)sceneStatus]); 
    } 
     
    /// <summary> 
    /// AndroidのBackKeyが押された時 
    /// </summary> 
    public override void tapBackKeyMgr() 
    { 
        // The Android back key always leaves for home, whatever the mode, after stopping the
        // confirm window's chart.
        AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "tap andorid back"); 
         
        if (changeWindow != null && changeWindow.confWindow != null) 
        { 
            changeWindow.confWindow.chartProgressStop(); 
        } 
        changeScene(SurfDef.Scene.SCENE_HOME); 
    } 
 
    /// <summary> 
    /// 自動編成処理 
    /// </summary> 
    public void autoTeamOrg() 
    { 
        // Closes the auto team window and fills the current team with the strategy named by the
        // pressed button. Until the tutorial is cleared, the loop repeats for each following page
        // while the index is below 3, then sets nowTeamNo back to 0. Example: starting on page 0
        // before clearing, pages 0, 1 and 2 are all organized.
        do 
        { 
            isOpenWindow = false; 
            autoTeamWindowTween.ResetToBeginning(); 
            autoTeamWindow.SetActive(false); 
            radarChartEnable(nowTeamNo); 
            AutoTeam auto; 
            // If the button name matches none of the cases, nothing is organized, but the stats
            // below are still recalculated.
            switch (UIButton.current.name) 
            { 
                case "TeamAttackBtn": 
                    auto = new AutoTeamAttack(); 
                    auto.init(getNowTeam(), charaIconList[nowTeamNo], changeWindow.charaIconList); 
                    auto.organize();             
                    break; 
                case "TeamDefenseBtn": 
                    auto = new AutoTeamDefense(); 
                    auto.init(getNowTeam(), charaIconList[nowTeamNo], changeWindow.charaIconList); 
                    auto.organize();                    
                    break; 
                case "TeamBalanceBtn": 
                    auto = new AutoTeamBalance();                                 
                    auto.init(getNowTeam(), charaIconList[nowTeamNo], changeWindow.charaIconList); 
                    auto.organize();         
                    break; 
            } 
            // Recalculates the team just organized and refreshes its chart and labels; only the
            // page handled in this pass is refreshed.
            getNowTeam().statusClac(); 
            AppMgr.statusCalc(); 
            radarChartList[nowTeamNo].setStatus(getNowTeam().teamStatus, getNowTeam().teamStatus.highStatusPoint()); 
            radarChartList[nowTeamNo].progressStart(); 
            teamTotalPowerLabel[nowTeamNo].text = getNowTeam().teamStatus.totalPower.ToString(); 
            teamTotalBondsLabel[nowTeamNo].text = getNowTeam().teamStatus.totalBonds.ToString();           
             
            if (!TutorialMgr.Instance.isCleared()) 
            { 
                nowTeamNo++; 
            } 
        } while (!TutorialMgr.Instance.isCleared() && nowTeamNo < 3); 
         
        if (!TutorialMgr.Instance.isCleared()) 
        { 
            nowTeamNo = 0; 
        } 
		// Runs once after the loop, so every page shows the current sort stat.
		iconStatusUpdate(); 
    } 
    /// <summary> 
    /// 引数のチームのサポートキャラをグレーにする 
    /// </summary> 
    public void setSupportGrayEnable(bool enable, int teamNo) 
    { 
        // Grays empty slots and every support position, or ungrays them when enable is false;
        // these are the slots tapCharaIcon won't accept as leader.
        foreach(var chara in charaIconList[teamNo]) 
        { 
            if(chara.Value.charaData.userCharaId == 0) 
            {                 
                chara.Value.setGraySprite( enable ); 
            } 
            if(Character.getStandPosType(chara.Key) == BattleDef.CharaPosType.SUPPORT ) 
            { 
                chara.Value.setGraySprite( enable ); 
            } 
        } 
    } 
 
    /// <summary> 
    /// レーダーチャートのON、OFF 
    /// </summary> 
    public void radarChartEnable(int number = -1) 
    { 
        // Stops every chart, then starts only the one at index number; -1, or any index past the
        // list, leaves all of them stopped.
        int count = 0; 
        foreach (RadarChart chart in radarChartList) 
        {  
            chart.progressStop(); 
            if (number == count) 
            { 
                chart.progressStart(); 
            } 
            count++; 
        }                
    } 
    public void onRadarChartNow() 
    { 
        radarChartEnable(nowTeamNo); 
    } 
     
    /// <summary> 
    /// リーダー変更画面を閉じた際に呼ばれるメソッド 
    /// </summary> 
    public void closeLeaderWindow() 
    { 
        // Undoes the LeaderBtn steps: removes the gray from both the current and the edited page,
        // restarts the edited page's chart, and moves its member list back under its page at
        // MEMBER_POS_TEAM_CHANGE.
        preSceneStatus = sceneStatus; 
        sceneStatus = TeamOrganizeDef.SceneStatus.NORMAL; 
        setSupportGrayEnable(false, nowTeamNo); 
        setSupportGrayEnable(false, nowLeaderChangeTeamNo);         
        radarChartEnable(nowLeaderChangeTeamNo);         
        leaderWindow.SetActive(false); 
        teamMemberParentObjList[nowLeaderChangeTeamNo].transform.parent = teamListObj[nowLeaderChangeTeamNo].transform; 
        teamMemberParentObjList[nowLeaderChangeTeamNo].transform.localPosition = TeamOrganizeDef.MEMBER_POS_TEAM_CHANGE; 
    } 
     
    /// <summary> 
    /// レーダーチャートのEnable 
    /// </summary> 
    public void setRadarChartEnable(bool enable) 
    { 
        // Unlike radarChartEnable, this toggles the chart objects themselves, so charts hidden
        // here stay hidden until this is called with true.
        foreach (RadarChart chart in radarChartList) 
        { 
            chart.gameObject.SetActive(enable); 
        } 
    } 
     
    /// <summary> 
    /// ボタンのコールバック 
    /// </summary> 
    public void tapBtn() 
    { 
        // While a window is open, buttons listed in CHECK_BUTTON_LIST are ignored and all other
        // buttons still work.
        if (isOpenWindow && TeamOrganizeDef.CHECK_BUTTON_LIST.Contains(UIButton.current.name)) 
        { 
            return; 
        } 
        switch (UIButton.current.name) 
        { 
            case "BackBtn": 
                backWindow(); 
 
                break; 
 
            case "AutoBtn": 
                // Opens the auto team chooser with its tween; the CloseBtn case resets the tween
                // and hides it again.
                isOpenWindow = true; 
                radarChartEnable(-1); 
                autoTeamWindow.SetActive(true); 
                autoTeamWindowTween.PlayForward(); 
                break; 
            case "AutoMemoryBtn": 
                { 
                    isOpenWindow = true; 
                    radarChartEnable(-1); 
                    // On OK, the decks are saved first, and the auto memory request is sent only
                    // from the save callback, after the save has responded. The loading indicator
                    // stays open until updateTeamList finishes.
                    var window = MessageBox.Create(objNGUIRoot.transform, MessageBoxDef.MessageBoxType.CANCEL_OK, "チームに編成されているキャラクターの\nメモリーをすべておまかせでセットします。", "確認", true); 
                    window.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, () => 
                        { 
                            isOpenWindow = false; 
                            // その場で呼ぶと画面忙殺して先にロードパネルが上に来る為延期 
                            openCircleLoading(0.502f); 
                            radarChartEnable(nowTeamNo); 
                            window.hideAnimation();                                                         
                            deckSave( (string text)=> 
                                { 
                                    WWWForm wwf = new WWWForm(); 
                                    selectTeamName = Utility.checkMessageText(selectTeamName); 
                                    wwf.AddField("user_deck_id", AppMgr.teamDataList[nowTeamNo].teamNo); 
                                    webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "deck/edit/automemoryset", webBackAutoMemorySet, wwf); 
                                }); 
                        }); 
                    window.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.CANCEL, () => 
                        { 
                            isOpenWindow = false; 
                            radarChartEnable(nowTeamNo); 
                            window.hideAnimation(); 
                        }); 
                    break; 
                } 
 
            case "CloseBtn": 
                isOpenWindow = false; 
                radarChartEnable(nowTeamNo); 
                autoTeamWindowTween.ResetToBeginning(); 
                autoTeamWindow.SetActive(false); 
                break; 
            case "SortBtn": 
                changeSortType(); 
                break; 
            case "LeaderBtn": 
                // Enters leader mode for the current page. Its member list is moved under the
                // leader window at MEMBER_POS_LEADER_CHANGE, toggled off and on, and its support
                // and empty slots are grayed. closeLeaderWindow reverses these steps for
                // nowLeaderChangeTeamNo.
                isOpenWindow = true; 
                preSceneStatus = sceneStatus; 
                sceneStatus = TeamOrganizeDef.SceneStatus.LEADER_SELECT; 
                header.startBackKey(TeamOrganizeDef.BACK_KEY_NAME[(int)sceneStatus]); 
                header.setExplanatory(TeamOrganizeDef.EXPLANATORY_NAME[(int)sceneStatus]); 
                nowLeaderChangeTeamNo = nowTeamNo; 
                radarChartEnable(-1);  //アクティブがNowTeamならすべて非表示にする 
                leaderWindow.SetActive(true); 
                teamMemberParentObjList[nowLeaderChangeTeamNo].transform.parent = leaderWindow.transform; //メンバーのリストをリーダー専用ウィンドウに移動させる 
                teamMemberParentObjList[nowLeaderChangeTeamNo].transform.localPosition = TeamOrganizeDef.MEMBER_POS_LEADER_CHANGE;//チームウィンドウ内に表示して座標調整 
                teamMemberParentObjList[nowLeaderChangeTeamNo].SetActive(false); 
                teamMemberParentObjList[nowLeaderChangeTeamNo].SetActive(true);//アクティブ切り替えで見栄えを調整 
                setSupportGrayEnable(true, nowTeamNo); 
                break; 
            case "LeaderCloseBtn": 
                isOpenWindow = false; 
                preSceneStatus = sceneStatus; 
                sceneStatus = TeamOrganizeDef.SceneStatus.NORMAL; 
                header.startBackKey(TeamOrganizeDef.BACK_KEY_NAME[(int)sceneStatus]); 
                header.setExplanatory(TeamOrganizeDef.EXPLANATORY_NAME[(int)sceneStatus]); 
                closeLeaderWindow(); 
                break; 
            case "DeckBonusBtn": 
                // Opens the bonus popup for the current team; backWindow's DECK_BONUS case closes
                // it and returns to NORMAL.
                isOpenWindow = true; 
                preSceneStatus = sceneStatus; 
                sceneStatus = TeamOrganizeDef.SceneStatus.DECK_BONUS; 
                radarChartEnable(-1); 
                deckBonusPopUp.openWindow(teamInfo[nowTeamNo]); 
                header.startBackKey(TeamOrganizeDef.BACK_KEY_NAME[(int)sceneStatus]); 
                break; 
            case "SaveBtn": 
                // Saving needs confirmation: SaveOkBtn runs teamEdit, and SaveCloseBtn closes the
                // window without saving.
                saveConfirmWindowTween.openWindow(); 
                radarChartEnable(-1);           
                break;              
            case "SaveOkBtn": 
                teamEdit(); 
                break; 
            case "SaveCloseBtn": 
                saveConfirmWindowTween.closeWindow(); 
                radarChartEnable(nowTeamNo);        
                break; 
            case "NameResultWindowCloseBtn": 
                nameInputResultWindow.closeWindow(); 
                radarChartEnable(nowTeamNo); 
                setRadarChartEnable(true); 
                break; 
            case "ViewChangeBtn": 
                break;                  
        } 
    } 
    private void OnDestroy() 
    { 
        // Drops the references and empties the lists when the manager is destroyed.
        changeWindow = null; 
        nameInputResultWindow = null; 
        saveConfirmWindowTween = null; 
        sortStatusList = null; 
        radarChartList.Clear( ); 
        teamInfo.Clear( ); 
        lightList.Clear( ); 
        charaIconList.Clear( ); 
        teamTotalBondsLabel.Clear(); 
        teamTotalPowerLabel.Clear( ); 
        nameInputList.Clear( ); 
        teamNameLabelList.Clear( ); 
        teamListObj.Clear(); 
        teamMemberParentObjList.Clear( ); 
        teamAlphaList.Clear( ); 
    } 
     
    /// <summary> 
    /// プレゼントボックスボタン 
    /// </summary> 
    private void pushPresentBoxBtn() 
    { 
        // Enters PRESENT_BOX, saving the current mode for the two return paths, and hides the 3D
        // camera while the box is open.
        header.startBackKey("プレゼント"); 
        header.presentBox.openWindow(); 
        preSceneStatus = sceneStatus; 
        sceneStatus = TeamOrganizeDef.SceneStatus.PRESENT_BOX; 
        camera3D.SetActive(false); 
    } 
     
    /// <summary> 
    /// プレゼントをタップしてないポップアップ閉じたら 
    /// </summary> 
    private void presentNoPopupCloseEvent() 
    { 
        // Closing the box without taking a present returns to the saved mode and refreshes the
        // character list and the header.
        header.presentBox.updateBalloon(); 
        header.presentBox.closePresnetWindow(); 
        sceneStatus = preSceneStatus; 
        changeWindow.updateCharacterList(); 
        header.startBackKey(TeamOrganizeDef.BACK_KEY_NAME[(int)sceneStatus]); 
        header.setExplanatory(TeamOrganizeDef.EXPLANATORY_NAME[(int)sceneStatus]); 
    } 
     
} 

/*
 * Lists each character with a nonzero userCharaId as a tappable icon, so the player can pick a
 * replacement for a team slot in team organizing or in training. Whichever Init method ran sets
 * organizeMgr or trainingMgr, and later methods branch on which one is non-null. The usual order
 * is Init, then createCharaIcon to build icons, then openWindow with the icon being replaced,
 * which greys out choices that break slot rules. After that, tapCharaIcon records the pick and
 * shows the confirmation window. The OK case in tapBtn runs characterChange, which swaps user IDs
 * in the manager's team and refreshes its icons and totals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// キャラチェンジウィンドウクラス
/// </summary>
public class CharacterOrganizeChangeWindow : MonoBehaviour {
    /// <summary>
    /// Holds the character icons and the disengage button; objFind looks it up again by path, so
    /// any value set in the inspector is replaced.
    /// </summary>
    public MyGrid charaListGrid;          //キャラリスト
    /// <summary>
    /// openWindow shows or hides this depending on whether the member being replaced may leave the
    /// team.
    /// </summary>
    private GameObject disengageBtnObj;   //離脱ボタン
    /// <summary>
    /// Gets one icon per character added by createCharaIcon or updateCharacterList, in creation
    /// order; openWindow refreshes every entry.
    /// </summary>
    public List<CharacterIcon> charaIconList = new List<CharacterIcon>();  //キャラアイコンリスト
    /// <summary>
    /// Kept parallel to charaIconList with each icon's masterCharaId; updateCharacterList uses it
    /// to tell whether a character already has an icon.
    /// </summary>
    private List<int> charaMasterIDList = new List<int>();                //キャラマスターID
    /// <summary>
    /// PlayForward slides the window in and PlayReverse slides it out; backWindow attaches
    /// activeOff to onFinished and openWindow detaches it.
    /// </summary>
    private TweenPosition changeWindowTween; //Windowの表示非表示TweenPosition
    public ConfirmationWindow confWindow;    //確認ウィンドウ
    public UILabel sortNameLabel;             //ソートボタン名

    /// <summary>
    /// Assigned only in InitOrganizeScene, so it stays null in training mode.
    /// </summary>
    private TeamOrganizeMgr organizeMgr;    //TeamOrganizeMgr
    /// <summary>
    /// Assigned only in InitTrainingScene; the as-cast yields null when the scene manager is not a
    /// TrainingMgr.
    /// </summary>
    private TrainingMgr trainingMgr;        //TrainingMgr

    private UIButton closeBtn;
    private UIButton sortBtn;
    private GameObject filterBG;  //フィルターBG
    /// <summary>
    /// Data of the member being replaced, taken from the icon passed to openWindow; it is null when
    /// openWindow got no icon.
    /// </summary>
    private CharaData changeBeforeChara = new CharaData();
    /// <summary>
    /// Data of the tapped replacement icon, set in tapCharaIcon; it becomes a fresh CharaData if
    /// the tapped button carries no CharacterIcon.
    /// </summary>
    private CharaData changeAfterChara = new CharaData();

    private static Dictionary<string, int> vm;

    /// <summary>
    /// キャラチェンジウィンドウ初期処理（チームOrganize用）
    /// </summary>
    /// <param name="teamMgr">TeamOrganizeMgr</param>
    public void InitOrganizeScene(TeamOrganizeMgr teamMgr){
        // objFind must run first: it fills charaListGrid, which the SortStatusList component is
        // attached to below, and it leaves the window inactive until openWindow.
        objFind();

        organizeMgr = teamMgr;
        // The sort list lives on the grid object but is stored on the manager; createCharaIcon and
        // updateCharacterList feed each character into it.
        organizeMgr.sortStatusList = charaListGrid.gameObject.AddComponent<SortStatusList>();
        organizeMgr.sortStatusList.setObject(charaListGrid, "CharacterIcon");

        closeBtn = transform.FindChild("BackBtn").GetComponent<UIButton>();
        sortBtn = transform.FindChild("SortBtn").GetComponent<UIButton>();

        // The back button calls the manager's backWindow, not this class's; the sort button goes
        // through tapBtn, which matches the name "SortBtn".
        EventDelegate.Add(closeBtn.onClick, organizeMgr.backWindow);
        EventDelegate.Add(sortBtn.onClick, tapBtn);
    }

    /// <summary>
    /// キャラチェンジウィンドウ初期処理（トレーニング用）
    /// </summary>
    public void InitTrainingScene(){
        objFind();

        // Training mode takes its manager from the current scene manager rather than receiving it
        // as a parameter.
        trainingMgr = AppMgr.getSceneBaseManager() as TrainingMgr;
        trainingMgr.sortStatusList = charaListGrid.gameObject.AddComponent<SortStatusList>();
        trainingMgr.sortStatusList.setObject(charaListGrid, "CharacterIcon");

        closeBtn = transform.FindChild("BackBtn").GetComponent<UIButton>();
        sortBtn = transform.FindChild("SortBtn").GetComponent<UIButton>();

        // Here the back button goes to the training manager's own tapBtn handler.
        EventDelegate.Add(closeBtn.onClick, trainingMgr.tapBtn);
        EventDelegate.Add(sortBtn.onClick, tapBtn);

        // The grey filter child is moved to a position that TrainingDef fixes for this scene.
        filterBG = transform.FindChild("Gray").gameObject;
        filterBG.transform.localPosition = TrainingDef.FILTER_BG_POS;
    }

    /// <summary>
    /// ゲームオブジェクト取得
    /// </summary>
    private void objFind(){
        Transform trans = this.gameObject.transform;

        // Every reference is looked up by child path under this object, so renaming a child in the
        // prefab breaks initialization.
        charaListGrid = trans.FindChild("Scroll View/Grid").GetComponent<MyGrid>();
        disengageBtnObj = charaListGrid.transform.FindChild("DisengageBtn").gameObject;
        changeWindowTween = this.gameObject.GetComponent<TweenPosition>();
        confWindow = trans.FindChild("ConfirmationWindow").GetComponent<ConfirmationWindow>();
        sortNameLabel = trans.FindChild("SortBtn/ViewLabel").GetComponent<UILabel>();

        // The window starts hidden; only openWindow activates it.
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 所持キャラ分のアイコン作成
    /// </summary>
    /// <returns>IEnumerator</returns>
    public IEnumerator createCharaIcon()
    {
        // Used only to give each icon a distinct name (CharacterIcon0, CharacterIcon1 and so on)
        // in the dictionary's enumeration order.
        int count = 0;
        foreach (CharaData charaData in AppMgr.charaDataList.Values)
        {
            // Entries with userCharaId 0 get no icon.
            if (charaData.userCharaId == 0) continue;

            CharacterIcon charaIcon = Instantiate(Resources.Load<CharacterIcon>("Prefab/TeamOrganize/CharacterIcon"));
            Transform iconTrans = charaIcon.transform;
            iconTrans.parent = charaListGrid.transform;
            iconTrans.localScale = Vector3.one;
            iconTrans.localPosition = Vector3.zero;
            charaIcon.name = "CharacterIcon" + count.ToString();
            count++;

            UIButton button = charaIcon.gameObject.GetComponent<UIButton>();
            EventDelegate.Add(button.onClick, tapCharaIcon);

            // chara is immediately replaced by the AppMgr entry, so the totalPower and nowStandPos
            // writes below go to the shared CharaData in AppMgr.charaDataList.
            CharaData chara = charaIcon.charaData;
            chara = charaData;
            chara.totalStatus.totalPower = chara.totalStatus.calcTotalPower();

            // Both checks run independently; the manager set by Init receives the character for
            // its sort list.
            if (organizeMgr != null) { organizeMgr.sortStatusList.addCharacterList(chara); }
            if (trainingMgr != null) { trainingMgr.sortStatusList.addCharacterList(chara); }

            // MAX marks the character as standing in no slot; tapCharaIcon and characterChange
            // later assign real positions.
            chara.nowStandPos = BattleDef.StandCharaPosType.MAX;
            charaIcon.changeCharaInfo(chara);
            charaIcon.charaData.nowStandPos = BattleDef.StandCharaPosType.MAX;

            //表示用リストに格納
            charaIconList.Add(charaIcon);
            // Kept in step with charaIconList so that updateCharacterList can skip characters that
            // already have an icon.
            charaMasterIDList.Add(charaData.masterCharaId);
        }

        charaListGrid.RePosition();
        // Every icon is built before this single yield, so the whole list appears on the first
        // step; the method does nothing unless it is run through StartCoroutine or iterated.
        yield return 0;
    }

    /// <summary>
    /// ウィンドウ開く処理
    /// </summary>
    /// <param name="before">変更前キャラアイコン</param>
    public void openWindow(CharacterIcon before){
        // Activation comes first so the tween and icon changes below run on an active object.
        this.gameObject.SetActive(true);

        // Detached so that the opening tween's finish does not call activeOff and hide the window
        // right after it slides in.
        EventDelegate.Remove(changeWindowTween.onFinished, activeOff);

        //変更前アイコンが存在するとき
        if (before != null && before.charaData != null){
            //リーダー取得※トレーニングモードだと取得しないので注意
            int leaderID = new int();
            // leaderID stays 0 in training mode, which turns off both leader branches below.
            if (organizeMgr != null)
            {
                leaderID = organizeMgr.getNowTeam().leaderCharaID;
            }

            disengageBtnObj.SetActive(true);
            // && binds tighter than ||, so the disengage button hides for a starting member only
            // in organize mode. In either mode it also hides for an empty slot (userCharaId 0) or
            // for the team leader.
            if (before.charaData.teamClass == TeamOrganizeDef.TeamClass.STARTING_MEMBER && organizeMgr != null ||
                before.charaData.userCharaId == 0 ||
                before.charaData.userCharaId == leaderID ){
                disengageBtnObj.SetActive(false);
            }

            //編成中チームのキャラ分だけ
            List<int> team = new List<int>();
            // team collects every member ID of the current team; enableList is used only to grey
            // those members when an empty slot is being filled.
            List<int> enableList = new List<int>();
            if (organizeMgr != null)
            {
                // memberIDList values are taken in enumeration order, so count follows the slots:
                // the first six members (POSITION1 through POSITION6) go into enableList.
                BattleDef.StandCharaPosType count = BattleDef.StandCharaPosType.POSITION1;
                foreach (int id in organizeMgr.getNowTeam().memberIDList.Values)
                {
                    team.Add(id);
                    if (count <= BattleDef.StandCharaPosType.POSITION6)
                    {
                        enableList.Add(id);
                    }
                    count++;
                }
            }
            if (trainingMgr != null)
            {
                // Training mode fills team only, so enableList stays empty and no member is greyed
                // by the empty-slot rule.
                foreach (int id in trainingMgr.getNowTeam().memberIDList.Values)
                {
                    team.Add(id);
                }
            }

            //全キャラアイコン最新情報に変更＆初期化
            foreach (CharacterIcon icon in charaIconList){
                // Each icon is reset before the rules below reapply marks and grey, so state from
                // an earlier opening does not carry over.
                icon.updateView();
                icon.setGraySprite(false);      // もしすでに灰色になっていれば戻す
                icon.gameObject.SetActive(true);
                icon.setTeamSprite.gameObject.SetActive(false);
                icon.setLeaderSprite(false);

                //所持キャラ分ループ
                bool useCharaFlag = false;
                // Every team member gets the team mark. When the replaced slot is empty
                // (userCharaId 0), members among the first six are also greyed.
                foreach (int charaID in team)
                {
                    //編成してるならチームマークオン＆編成時は主力5人がグレイにする
                    if (icon.charaData.userCharaId == charaID)
                    {
                        icon.setTeamSprite.gameObject.SetActive(true);
                        useCharaFlag = true;

                        if (before.charaData.userCharaId == 0)
                        {
                            foreach (int enableID in enableList)
                            {
                                if (icon.charaData.userCharaId == enableID)
                                {
                                    icon.setGraySprite(true);
                                    break;
                                }
                            }
                        }
                    }
                }
                //リーダーならチームマークオン
                if (leaderID != 0 && icon.charaData.userCharaId == leaderID && !useCharaFlag)
                {
                    // Only the first matching branch of this chain applies. A leader outside the
                    // team is greyed and marked. When the replaced member is the leader, every
                    // non-member is greyed. Team members fall through to the later checks.
                    icon.setGraySprite(true);
                    icon.setLeaderSprite(true);
                }
                //変更リストだった時灰色
                else if (leaderID != 0 && before.charaData.userCharaId == leaderID && !useCharaFlag)
                {
                    icon.setGraySprite(true);
                }
                //キャラが変更前のアイコンだった時灰色
                else if (before.charaData.userCharaId == icon.charaData.userCharaId){
                    icon.setGraySprite(true);
                }
                //変更前が補助アイコンだった時
                else {
                    //変更前が補助のとき
                    if (before.charaData.teamClass == TeamOrganizeDef.TeamClass.SUPPORT)
                    {
                        // Position rules only grey icons and never restore them, so an icon greyed
                        // earlier stays grey. Replacing a SUPPORT member greys every icon whose
                        // position is not SP; replacing any other class greys the SP icons.
                        if (icon.charaData.position != BattleDef.CharaPos.SP)
                        {
                            icon.setGraySprite(true);
                        }
                    }
                    else {
                        if (icon.charaData.position == BattleDef.CharaPos.SP)
                        {
                            icon.setGraySprite(true);
                        }
                    }

                    //変更前がリベロのとき
                    if (before.charaData.teamClass == TeamOrganizeDef.TeamClass.STARTING_LIBERO)
                    {
                        // The libero rule works the same way and runs after the support rule. When
                        // a SUPPORT member is replaced, a Li icon is greyed by both rules, while
                        // an SP icon stays selectable.
                        if (icon.charaData.position != BattleDef.CharaPos.Li)
                        {
                            icon.setGraySprite(true);
                        }
                    }
                    else {
                        if (icon.charaData.position == BattleDef.CharaPos.Li)
                        {
                            icon.setGraySprite(true);
                        }
                    }

                    icon.gameObject.SetActive(true);
                }
            }
        }

        charaListGrid.RePosition();

        // This is stored for tapCharaIcon and characterChange. When before is null, the icon
        // refresh above was skipped and the icons keep their previous state.
        changeBeforeChara = before != null ? before.charaData : null;
        changeWindowTween.PlayForward();
    }

    /// <summary>
    /// キャラアイコンタップ時処理
    /// </summary>
    public void tapCharaIcon(){
        //確認ウィンドウ開く
        if (organizeMgr != null)
        {
            // Organize mode enters confirmation status. The header texts are indexed by the
            // status's int value in TeamOrganizeDef's name arrays, so those arrays need an entry
            // for each status used.
            organizeMgr.sceneStatus = TeamOrganizeDef.SceneStatus.CONFIRMATION;
            organizeMgr.header.startBackKey(TeamOrganizeDef.BACK_KEY_NAME[(int)organizeMgr.sceneStatus]);
            organizeMgr.header.setExplanatory(TeamOrganizeDef.EXPLANATORY_NAME[(int)organizeMgr.sceneStatus]);
            organizeMgr.radarChartEnable(-1);
            organizeMgr.header.collideEnableAll(true, true);
            organizeMgr.setRadarChartEnable(false);
        }
        
        if (trainingMgr != null)
        {
            trainingMgr.header.collideEnableAll(true, true);
        }
        
        // Reset first so that a tap on a button without a CharacterIcon does not reuse the
        // previous pick.
        changeAfterChara = new CharaData();

        // UIButton.current is the button whose onClick is running; this handler is registered on
        // every icon's button, so it identifies the tapped icon.
        CharacterIcon icon = UIButton.current.GetComponent<CharacterIcon>();
        if (icon != null)
        {
            // changeAfterChara now references the icon's own CharaData, so setting nowStandPos
            // below changes that icon's data.
            changeAfterChara = icon.charaData;

            //変更後キャラの位置確認
            if (organizeMgr != null)
            {
                // Reset to MAX, then set to the slot key that holds this user ID; it stays MAX
                // when the pick is not in the current team. Training mode keeps whatever
                // nowStandPos the data already had.
                changeAfterChara.nowStandPos = BattleDef.StandCharaPosType.MAX;
                foreach (KeyValuePair<BattleDef.StandCharaPosType, int> keyVal in organizeMgr.getNowTeam().memberIDList)
                {
                    if (changeAfterChara.userCharaId == keyVal.Value)
                    {
                        changeAfterChara.nowStandPos = keyVal.Key;
                    }
                }
            }
            
        }

        // The confirmation window receives both sides; changeBeforeChara can be null if openWindow
        // got no icon.
        confWindow.setInfo(changeBeforeChara, changeAfterChara);
        confWindow.openWindow();

        if (organizeMgr != null)
        {
            organizeMgr.radarChartEnable(-1);
        }
    }

    /// <summary>
    /// 閉じるボタン押下時処理
    /// </summary>
    public void backWindow(){
        //変更後レーダーチャートを非稼動
        if (organizeMgr != null)
        {
            // Only organize mode has radar charts to reset here.
            organizeMgr.radarChartEnable(-1);
        }

        // activeOff is hooked to the tween's finish so the object is deactivated once the
        // slide-out ends; openWindow unhooks it before the next slide-in.
        EventDelegate.Add(changeWindowTween.onFinished, activeOff);
        changeWindowTween.PlayReverse();
    }

    /// <summary>
    /// 非表示
    /// </summary>
    public void activeOff(){
        // Runs from the tween's onFinished after backWindow's reverse play.
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// キャラ変更
    /// </summary>
    public void characterChange(){
        //BefAfどちらかnullの時に補えるように
        CharaData after = new CharaData();
        // These fallback objects let the swap logic below run without null checks when either side
        // is missing.
        CharaData bef = new CharaData();
        if (changeAfterChara != null) { after = changeAfterChara; }
        if (changeBeforeChara != null) { bef = changeBeforeChara; }
                
        // Positions and classes start from the stored data; the team scans below replace them with
        // the actual slot where each user ID is found.
        BattleDef.StandCharaPosType aftPos = after.nowStandPos;
        BattleDef.StandCharaPosType befPos = bef.nowStandPos;
        TeamOrganizeDef.TeamClass aftTeamClass = after.teamClass;
        TeamOrganizeDef.TeamClass befTeamClass = bef.teamClass;

        if (organizeMgr != null)
        {            
            //編成中のチーム取得
            Team now_team = organizeMgr.getNowTeam();
            foreach (KeyValuePair<BattleDef.StandCharaPosType, int> keyVal in now_team.memberIDList)
            {
                // Slots holding 0 are skipped, so an empty replaced slot (userCharaId 0) matches
                // nothing and keeps the position it came with.
                if (keyVal.Value == 0)
                {
                    continue;
                }
                // Because of else-if, when both sides share an ID only bef's position and class
                // are updated. Classes come from the slot through getTeamClass.
                if (keyVal.Value == bef.userCharaId)
                {
                    befPos = keyVal.Key;
                    befTeamClass = TeamOrganizeMgr.getTeamClass(keyVal.Key);
                }
                else if (keyVal.Value == after.userCharaId)
                {
                    aftPos = keyVal.Key;
                    aftTeamClass = TeamOrganizeMgr.getTeamClass(keyVal.Key);
                }
                else
                {
                    //そのまま
                }
            }

            //主力以外チェンジ時
            if (aftPos != BattleDef.StandCharaPosType.MAX)
            {
                // Each side moves into the other's slot. For example, with bef in POSITION2 and
                // after in POSITION7, POSITION7 gets bef and POSITION2 gets after. If after is
                // outside the team (aftPos MAX), only the second block runs and bef leaves the
                // team. If bef is an empty slot, its ID 0 goes into after's old slot.
                now_team.memberIDList[aftPos] = bef.userCharaId;
                // The team icon at the slot takes the moved character's data, and then its
                // position and class are overwritten with the slot's own values.
                organizeMgr.charaIconList[organizeMgr.nowTeamNo][aftPos].changeCharaInfo(bef);
                organizeMgr.charaIconList[organizeMgr.nowTeamNo][aftPos].charaData.nowStandPos = aftPos;
                organizeMgr.charaIconList[organizeMgr.nowTeamNo][aftPos].charaData.teamClass = aftTeamClass;
                // The crossed updates keep each CharaData's nowStandPos pointing at its new slot.
                after.nowStandPos = befPos;
            }
            //主力分メンバー交換
            if (befPos != BattleDef.StandCharaPosType.MAX)
            {
                now_team.memberIDList[befPos] = after.userCharaId;
                organizeMgr.charaIconList[organizeMgr.nowTeamNo][befPos].changeCharaInfo(after);
                organizeMgr.charaIconList[organizeMgr.nowTeamNo][befPos].charaData.nowStandPos = befPos;
                organizeMgr.charaIconList[organizeMgr.nowTeamNo][befPos].charaData.teamClass = befTeamClass;
                bef.nowStandPos = aftPos;
            }

            //変更後の数値再計算
            organizeMgr.getNowTeam().statusClac();
            organizeMgr.radarChartList[organizeMgr.nowTeamNo].setStatus(organizeMgr.getNowTeam().teamStatus, organizeMgr.getNowTeam().teamStatus.highStatusPoint());
            organizeMgr.radarChartList[organizeMgr.nowTeamNo].progressStart();
            organizeMgr.teamTotalPowerLabel[organizeMgr.nowTeamNo].text = organizeMgr.getNowTeam().teamStatus.totalPower.ToString();
            organizeMgr.teamTotalBondsLabel[organizeMgr.nowTeamNo].text = organizeMgr.getNowTeam().teamStatus.totalBonds.ToString();
        }

        //編成中のチーム取得
        if (trainingMgr != null){
            // Training mode edits trainingMgr.trainingTeam and reads each member's class from its
            // data rather than from the slot.
            Team nowTeam = trainingMgr.trainingTeam;
            foreach (KeyValuePair<BattleDef.StandCharaPosType, int> keyVal in nowTeam.memberIDList)
            {
                CharaData data = new CharaData();
                if (keyVal.Value != 0)
                {
                    // The dictionary indexer throws KeyNotFoundException if a slot's ID has no
                    // entry in AppMgr.charaDataList.
                    data = AppMgr.charaDataList[keyVal.Value];
                }

                if (data.userCharaId == 0)
                {
                    continue;
                }
                if (data.userCharaId == bef.userCharaId)
                {
                    befPos = keyVal.Key;
                    befTeamClass = data.teamClass;
                }
                else if (data.userCharaId == after.userCharaId)
                {
                    aftPos = keyVal.Key;
                    aftTeamClass = data.teamClass;
                }
                else
                {
                    //そのまま
                }
            }

            //主力以外チェンジ時
            if (aftPos != BattleDef.StandCharaPosType.MAX)
            {
                // This is the same swap as in organize mode, using the training team's icons keyed
                // by slot.
                trainingMgr.teamCharaIconList[aftPos].charaData.teamClass = befTeamClass;

                nowTeam.memberIDList[aftPos] = bef.userCharaId;
                trainingMgr.teamCharaIconList[aftPos].changeCharaInfo(bef);
                trainingMgr.teamCharaIconList[aftPos].charaData.nowStandPos = aftPos;
                trainingMgr.teamCharaIconList[aftPos].charaData.teamClass = aftTeamClass;
                after.nowStandPos = befPos;
            }
            //主力分メンバー交換
            if (befPos != BattleDef.StandCharaPosType.MAX)
            {
                trainingMgr.teamCharaIconList[befPos].charaData.teamClass = aftTeamClass;

                nowTeam.memberIDList[befPos] = after.userCharaId;
                trainingMgr.teamCharaIconList[befPos].changeCharaInfo(after);
                trainingMgr.teamCharaIconList[befPos].charaData.nowStandPos = befPos;
                trainingMgr.teamCharaIconList[befPos].charaData.teamClass = befTeamClass;
                bef.nowStandPos = aftPos;
            }
        }

        //戻る
        confWindow.backWindow();
        // The confirmation window closes first. In organize mode, the leader mark then moves to
        // whichever current-team icon now holds leaderCharaID.
        if (organizeMgr != null)
        {
            int leaderID = organizeMgr.getNowTeam().leaderCharaID;
            foreach (CharacterIcon icon in organizeMgr.charaIconList[organizeMgr.nowTeamNo].Values)
            {
                icon.setLeaderSprite(false);
                if (icon.charaData.userCharaId == leaderID)
                {
                    icon.setLeaderSprite(true);
                }
            }

            organizeMgr.iconStatusUpdate();
        }

        // Training cost is recomputed for the new members, and training team icons never keep a
        // leader mark.
        if (trainingMgr != null){
            trainingMgr.actionCourtWindow.updateTrainingCost();
            //全アイコンのリーダーマークOFF
            foreach (CharacterIcon teamIcon in trainingMgr.teamCharaIconList.Values)
            {
                teamIcon.setLeaderSprite(false);
            }
        }

        // The list slides out directly; unlike backWindow, this does not attach activeOff.
        changeWindowTween.PlayReverse();
    }

    /// <summary>
    /// キャラリスト更新
    /// </summary>
    public void updateCharacterList(){
        // Set when at least one icon is added, so the layout and sort refresh at the end run only
        // then.
        bool updateFlag = false;

        foreach (CharaData charaData in AppMgr.charaDataList.Values)
        {
            if (charaData.userCharaId == 0) continue;

            //表示用リストに無かったら（新規キャラ）
            if (!charaMasterIDList.Contains(charaData.masterCharaId))
            {
                // New characters are detected by master ID, so a character whose masterCharaId
                // already has an icon is not added again.
                CharacterIcon charaIcon = Instantiate(Resources.Load<CharacterIcon>("Prefab/TeamOrganize/CharacterIcon"));
                charaIcon.transform.parent = charaListGrid.transform;
                charaIcon.transform.localScale = Vector3.one;
                charaIcon.transform.localPosition = Vector3.zero;
                // Naming continues from the current count: with five icons, the next one is named
                // CharacterIcon5, which continues createCharaIcon's numbering.
                charaIcon.name = "CharacterIcon" + charaIconList.Count.ToString();

                UIButton button = charaIcon.gameObject.GetComponent<UIButton>();
                EventDelegate.Add(button.onClick, tapCharaIcon);

                // This is the same setup as createCharaIcon: chara becomes the shared AppMgr
                // entry, goes to the sort list and is shown unplaced.
                CharaData chara = charaIcon.charaData;
                chara = charaData;
                chara.totalStatus.totalPower = chara.totalStatus.calcTotalPower();

                if (organizeMgr != null) { organizeMgr.sortStatusList.addCharacterList(chara); }
                if (trainingMgr != null) { trainingMgr.sortStatusList.addCharacterList(chara); }

                chara.nowStandPos = BattleDef.StandCharaPosType.MAX;
                charaIcon.changeCharaInfo(chara);
                charaIcon.charaData.nowStandPos = BattleDef.StandCharaPosType.MAX;

                //表示用リストに格納
                charaIconList.Add(charaIcon);
                charaMasterIDList.Add(charaData.masterCharaId);

                updateFlag = true;
            }
        }

        //新アイコンはあったとき
        if (updateFlag)
        {
            charaListGrid.RePosition();
            // Each manager's updateSortView runs after the grid has been laid out again with the
            // new icons.
            if (organizeMgr != null) { organizeMgr.updateSortView(); }
            if (trainingMgr != null) { trainingMgr.updateSortView(); }
        }
    }

    #region イベント処理

    public void tapBtn(){
        // Dispatches on the tapped button's GameObject name; names other than the four cases below
        // do nothing.
        switch (UIButton.current.name)
        {
            case "SortBtn":     //ソートボタン
                if (organizeMgr != null) { organizeMgr.OnSortBtn(); }
                if (trainingMgr != null) { trainingMgr.OnSortBtn(); }
                break;
            case "SortCloseBtn":     //ソート強制終了ボタン
                if (organizeMgr != null) { organizeMgr.header.collideEnableAll(false, true); }
                if (trainingMgr != null) { trainingMgr.header.collideEnableAll(false, true); }
                break;
            case "ConfOkBtn":     //従う
                if (organizeMgr != null)
                {
                    // OK in organize mode returns to NORMAL status, restores the header texts and
                    // radar charts, and clears isOpenWindow before the swap runs.
                    organizeMgr.sceneStatus = TeamOrganizeDef.SceneStatus.NORMAL;
                    organizeMgr.header.startBackKey(TeamOrganizeDef.BACK_KEY_NAME[(int)organizeMgr.sceneStatus]);
                    organizeMgr.header.setExplanatory(TeamOrganizeDef.EXPLANATORY_NAME[(int)organizeMgr.sceneStatus]);
                    organizeMgr.radarChartEnable(-1);
                    organizeMgr.setRadarChartEnable(true);
                    organizeMgr.header.collideEnableAll(false, true);
                    organizeMgr.isOpenWindow = false;
                }
                if (trainingMgr != null)
                {
                    trainingMgr.sceneType = TrainingDef.TrainingSceneType.CHARACTER_SELECT;
                    // The header back label is the area name when nowAreaID is not 0; otherwise it
                    // is the current menu's training name, which also becomes the explanatory
                    // text.
                    if (trainingMgr.nowAreaID != 0)
                    {
                        trainingMgr.header.startBackKey(AppMgr.trainingDataList[trainingMgr.nowAreaID].areaName);
                    }
                    else
                    {
                        trainingMgr.header.startBackKey(trainingMgr.actionCourtWindow.nowMenu.trainingName);
                    }
                    trainingMgr.header.setExplanatory(trainingMgr.actionCourtWindow.nowMenu.trainingName);
                    trainingMgr.header.collideEnableAll(false, true);
                }
                // The swap runs after the scene state has switched; the training bonus icons are
                // refreshed only afterwards, so they reflect the new members.
                characterChange();
                if (trainingMgr != null)
                {
                    trainingMgr.UpdateExpBonusIcon(trainingMgr.charaSelectWindow.GetAllIcon());
                    trainingMgr.updateSpecialUPIcon(trainingMgr.charaSelectWindow.GetAllIcon(), true);
                    trainingMgr.specialMarqueeSetting();
                }
                break;

            case "ConfCancelBtn":     //戻る
                if (organizeMgr != null)
                {
                    // Cancel returns organize mode to CHANGE status and closes only the
                    // confirmation window, leaving this list open.
                    organizeMgr.sceneStatus = TeamOrganizeDef.SceneStatus.CHANGE;
                    organizeMgr.header.startBackKey(TeamOrganizeDef.BACK_KEY_NAME[(int)organizeMgr.sceneStatus]);
                    organizeMgr.header.setExplanatory(TeamOrganizeDef.EXPLANATORY_NAME[(int)organizeMgr.sceneStatus]);
                    organizeMgr.header.collideEnableAll(false, true);
                    organizeMgr.setRadarChartEnable(true);
                }
                if (trainingMgr != null)
                {
                    // Training returns to list selection, with explanatory text indexed by the
                    // scene type's int value.
                    trainingMgr.sceneType = TrainingDef.TrainingSceneType.CHARACTER_LIST_SELECT;
                    trainingMgr.header.setExplanatory(TrainingDef.EXPLANATORY_NAME[(int)trainingMgr.sceneType]);
                    trainingMgr.header.collideEnableAll(false, true);
                }
                confWindow.backWindow();
                if (organizeMgr != null)
                {
                    organizeMgr.radarChartEnable(-1);
                }
                break;
        }
    }

    #endregion
}

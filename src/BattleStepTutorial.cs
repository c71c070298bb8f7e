/*
 * Runs the battle tutorial. The static Play coroutine requests memory, deck and support-list data,
 * waits until the memory and deck callbacks have both set their flags, and then switches to the
 * battle scene. Loading is chained: the memory callback issues the deck request, and the
 * support-list callback builds AppMgr.battleData with a cheer player taken from the first friend
 * entry. In the scene, the instance builds an ordered list of Scenario steps whose Start, Update
 * and End actions pause the match, force battle and touch phases, show dialogue and focus icons,
 * and wait on battle state before calling ToNext. The last picture step releases the result screen
 * and starts the home tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleStepTutorial : TutorialPlayer
{
    /// <summary>
    /// Both teams get this many cheer points in step 1, and the cheer-wait step only moves on once
    /// my team has START_POINT + 4, which is 24.
    /// </summary>
    private const int START_POINT = 20;
    public BattleMgr m_SceneMgr;
    /// <summary>
    /// These colliders are disabled in step 0. Their UIButton components are gathered into
    /// m_InvalidBtns, which later steps gray out and disable every frame.
    /// </summary>
    public BoxCollider[] m_InvalidColliders;
    /// <summary>
    /// Step 0 reassigns this array to one slot per entry of m_InvalidColliders, in the same order,
    /// so any value set in the inspector is replaced.
    /// </summary>
    public UIButton[] m_InvalidBtns;
    public UILabel m_MyPointLabel;
    public UILabel m_EnemyPointLabel;

    /// <summary>
    /// The deck and memory callbacks set these flags, and Play waits until both are true. Because
    /// they are static, they keep their values after a scene change; no code here sets them back to
    /// false.
    /// </summary>
    private static bool m_isDeckLoaded;
    private static bool m_isMemoryLoaded;

    // ステップ1
    private float teamGaugeWaitTimer = 0f;

    /// <summary>
    /// Callers run this as a coroutine. SetTutorialData fires the web requests, then the
    /// STEP_BATTLE voice load is awaited. WaitUntil checks both load flags every frame before the
    /// scene change.
    /// </summary>
    public static IEnumerator Play(SceneMgr mgr)
    {
        SetTutorialData();
        List<TutorialDef.SERIF_CAT> cats = new List<TutorialDef.SERIF_CAT>();
        cats.Add(TutorialDef.SERIF_CAT.STEP_BATTLE);
        yield return TutorialMgr.Instance.LoadTutorialVoice(cats, null);
        // The flags come from chained callbacks, memory first and then deck, so this wait also
        // covers the deck request that CallBackMemory issues.
        yield return new WaitUntil(delegate() { return (m_isDeckLoaded && m_isMemoryLoaded); });
        mgr.changeScene(SurfDef.Scene.SCENE_BATTLE);
        yield return null;
    }

    /// <summary>
    /// Starts two web calls. The deck request is not made here; it is chained from CallBackMemory.
    /// The user name cleared here is set again by CallBackSupportList.
    /// </summary>
    private static void SetTutorialData()
    {
        // 思い出一覧の取得
        TutorialMgr.Instance.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "../tutorial/memorylist.json", CallBackMemory, null);

        // サポートメンバー一覧情報を取得
        TutorialMgr.Instance.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "battle/supportlist", CallBackSupportList, null);

        // リセット
        AppMgr.userData.userName = string.Empty;
    }

    /// <summary>
    /// Clears the team and character lists before parsing, so the tutorial deck replaces earlier
    /// data instead of being added to it. Then it marks the deck as loaded.
    /// </summary>
    private static void CallBackDeck(string text)
    {
        AppMgr.teamDataList.Clear();
        AppMgr.charaDataList.Clear();
        TitleMgr.ParseCallBackDeck(text);
        m_isDeckLoaded = true;
    }

    /// <summary>
    /// Parses the memory list first and only then requests the deck list, so deck loading always
    /// starts after memory loading.
    /// </summary>
    private static void CallBackMemory(string text)
    {
        AppMgr.memoryDataList.Clear();
        TitleMgr.webCallBackMemory(text);
        m_isMemoryLoaded = true;

        // デッキ一覧の取得
        TutorialMgr.Instance.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "../tutorial/decklist.json", CallBackDeck, null);
    }

    /// <summary>
    /// Shows the circle loading indicator and starts the home tutorial coroutine on TutorialMgr,
    /// not on this component. The home tutorial opens at the SCHOOL_SELECT type.
    /// </summary>
    public void GoNextScene()
    {
        m_SceneMgr.openCircleLoading(0.502f);
        TutorialMgr.Instance.StartCoroutine(HomeTutorial.Play(m_SceneMgr, HomeTutorial.TYPE.SCHOOL_SELECT));
    }

    /// <summary>
    /// Parses the support-list JSON and creates a fresh BattleData for area 1 and training 5 with
    /// the battle BGM. It then fills the cheer player from the first friend in the parsed
    /// dictionary.
    /// </summary>
    private static void CallBackSupportList(string text)
    {
        Dictionary<string, object> dic = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;

        //	サポートプレイヤーのキャラ情報を登録する
        Dictionary<int, BattleData.BattleFriendData> friendChara = new Dictionary<int, BattleData.BattleFriendData>();
        // The response must contain a chara_list key. If the key is missing, the dictionary
        // indexer throws.
        BattlePreparation.ToSupportlist(ref friendChara, (IList)dic["chara_list"]);

        AppMgr.battleData = new BattleData();
        AppMgr.battleData.nowAreaID = 1;
        AppMgr.battleData.trainingData = new TrainingData();
        AppMgr.battleData.trainingData.trainingID = 5;
        AppMgr.battleData.bgmID = SurfDef.BGM.BGM_BATTLE;

        // 応援する仲間
        BattleData.BattleFriendData intFriend = new BattleData.BattleFriendData();
        // Only the first value in the dictionary's enumeration order is used. If the list is
        // empty, intFriend stays the newly constructed BattleFriendData.
        foreach (BattleData.BattleFriendData one in friendChara.Values)
        {
            intFriend = one;
            break;
        }

        AppMgr.battleData.cheerPlayerData.friendEnable = intFriend.isFriend;
        AppMgr.battleData.cheerPlayerData.charaData = intFriend.leaderChara;
        AppMgr.battleData.cheerPlayerData.id = intFriend.friendData.playerID;
        AppMgr.battleData.cheerPlayerData.name = "日向 翔陽";
        AppMgr.battleData.cheerPlayerData.rank = intFriend.friendData.rank;
        AppMgr.battleData.cheerPlayerData.charaData.position = intFriend.leaderChara.position;
        AppMgr.battleData.cheerPlayerData.charaData.schoolType = intFriend.leaderChara.schoolType;
        // This display name replaces the empty name that SetTutorialData set.
        AppMgr.userData.userName = "試合チュートリアル";
    }

    /// <summary>
    /// The tutorial runs only while TutorialMgr reports it as not cleared. Otherwise this object
    /// destroys itself.
    /// </summary>
    public void Start()
    {
        if (TutorialMgr.Instance.isCleared() == false)
        {
            base.Start();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Runs the base per-frame logic, then resets the action gauge size rate every frame while a
    /// touch action and its gauge exist.
    /// </summary>
    public void Update()
    {
        base.Update();
        if (m_SceneMgr.getTouchAction() != null && m_SceneMgr.getTouchAction().actionGauge != null)
        {
            m_SceneMgr.getTouchAction().actionGauge.setGaugeSizeRate(9, 9);
        }
    }

    /// <summary>
    /// Builds the ordered step list. All steps share the local Window variable:
    /// CreateScenario_ShowSerifWindow assigns it and each CreateScenario_ChangeText receives it by
    /// ref. Because lambdas capture the variable itself, each closure uses whatever window is
    /// assigned when it runs.
    /// </summary>
    protected override List<Scenario> CreateScenarioList()
    {
        List<Scenario> ans = new List<Scenario>();
        TutorialSerifWindow Window;

        // 0: 試合準備完了まで待機
        Scenario scenario = new Scenario();
        scenario.Start.Add(() =>
        {
            TutorialMgr.Instance.SetStatus(TutorialDef.STATUS.CHECK_BATTLE, null);
            // Step 0 records the CHECK_BATTLE status and fills m_InvalidBtns index by index with
            // the UIButton found on each collider it disables.
            m_InvalidBtns = new UIButton[m_InvalidColliders.Length];
            for (int i = 0; i < m_InvalidColliders.Length; i++)
            {
                m_InvalidColliders[i].enabled = false;
                m_InvalidBtns[i] = m_InvalidColliders[i].GetComponent<UIButton>();
            }
        });
        scenario.Update.Add(() =>
        {
            // Waits for the scene fade to finish before the tutorial continues.
            if (m_SceneMgr.objFade.isFading == false)
            {
                ToNext(1);
            }
        });
        ans.Add(scenario);

        // 1: マイチームの応援ポイント数を20に
        scenario = new Scenario();
        scenario.Start.Add(() =>
        {
            // Both teams start at 20 points, and the labels are written directly so the display
            // matches the values just set.
            BattleMgr.myTeam.nowPoint = BattleStepTutorial.START_POINT;
            BattleMgr.enemyTeam.nowPoint = BattleStepTutorial.START_POINT;
            m_MyPointLabel.text = BattleStepTutorial.START_POINT.ToString();
            m_EnemyPointLabel.text = BattleStepTutorial.START_POINT.ToString();
        });
        scenario.Update.Add(() =>
        {
            // As soon as play begins, the phase is forced to POSE_TIME so the match holds for the
            // first dialogue.
            if (BattleMgr.nowBattlePhase == BattleDef.Phase.PLAY)
            {
                BattleMgr.nowBattlePhase = BattleDef.Phase.POSE_TIME;
                ToNext(1);
            }
        });
        ans.Add(scenario);

        // 2: CheckBattle 応援はハイタッチで
        scenario = CreateScenario_ShowSerifWindow(out Window, TutorialDef.WINDOW_POS_DOWN, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_BATTLE, 0), TutorialSerifWindow.TYPE.CHARA, false);
        scenario.End.Add(() =>
        {
            // Closing the first dialogue switches to the CHEER phase and starts the cheer with the
            // support character set in CallBackSupportList.
            BattleMgr.changeBattlePhase(BattleDef.Phase.CHEER);
            m_SceneMgr.cheerAction.startCheer(AppMgr.battleData.cheerPlayerData.charaData);
            Window.Hide(true);
        });
        ans.Add(scenario);

        scenario = new Scenario();
        scenario.Update.Add(() =>
        {
            // Every frame this step grays and disables the blocked buttons and suppresses action
            // start. It moves on once my team has 24 points (20 + 4) and the enemy team has the
            // serve.
            for (int i = 0; i < m_InvalidBtns.Length; i++)
            {
                m_InvalidBtns[i].setBtnColorInChild(Color.gray, true);
                m_InvalidBtns[i].enabled = false;
            }
            m_SceneMgr.isActionStart = false;
            if (BattleMgr.myTeam.nowPoint == BattleStepTutorial.START_POINT + 4 && m_SceneMgr.getServeTeam() == BattleDef.TeamType.ENEMY_TEAM)
            {
                ToNext(1);
            }
        });

        ans.Add(scenario);
        // ハイタッチを促す
        scenario = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_BATTLE, 1));
        scenario.Start.Add(() =>
        {
            Window.Show();
            // Turns the cheer button's collider, component and color back on, then holds the match
            // with POSE_TIME while the prompt is shown.
            m_SceneMgr.cheerBtn.GetComponent<BoxCollider>().enabled = true;
            m_SceneMgr.cheerBtn.enabled = true;
            m_SceneMgr.cheerBtn.setBtnColorInChild(Color.white, true);
            BattleMgr.nowBattlePhase = BattleDef.Phase.POSE_TIME;
        });
        scenario.End.Add(() =>
        {
            Window.Hide(true);
        });
        ans.Add(scenario);

        // ハイタッチまで待機
        scenario = new Scenario();
        scenario.Start.Add(() =>
        {
            Window.Hide(true);
            TutorialFocusIcon.Create(transform, TutorialDef.StepBattle.ICON_POS_CHEER, 0, 150f);
        });
        // Keeps the cheer button enabled and white every frame until the phase becomes CHEER. Then
        // it grays the button and clears the focus icon.
        scenario.Update.Add(() =>
        {
            m_SceneMgr.cheerBtn.enabled = true;
            m_SceneMgr.cheerBtn.setBtnColorInChild(Color.white, true);
            if (BattleMgr.nowBattlePhase == BattleDef.Phase.CHEER)
            {
                m_SceneMgr.cheerBtn.enabled = false;
                m_SceneMgr.cheerBtn.setBtnColorInChild(Color.gray, true);
                TutorialFocusIcon.AllClear();
                ToNext(1);
            }
        });
        ans.Add(scenario);

        // 試合の動きを止める
        scenario = new Scenario();
        scenario.Update.Add(() =>
        {
            // Waits for the phase to leave CHEER, then holds the match again with POSE_TIME.
            if (BattleMgr.nowBattlePhase != BattleDef.Phase.CHEER)
            {
                BattleMgr.nowBattlePhase = BattleDef.Phase.POSE_TIME;
                ToNext(1);
            }
        });
        ans.Add(scenario);

        scenario = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_BATTLE, 2));
        scenario.Start.Add(() =>
        {
            Window.Show();
        }); ;
        // In this step the End action also calls ToNext(1).
        scenario.End.Add(() =>
        {
            Window.Hide(true);
            ToNext(1);
        }); ;
        ans.Add(scenario);

        // 球の支配率を75に
        scenario = new Scenario();
        scenario.Start.Add(() =>
        {
            // Passes the difference so that my team's tension ends at exactly 75. For example, a
            // current tension of 40 gives fValue 35.
            float fValue = (75f - m_SceneMgr.getTeam(BattleDef.TeamType.MY_TEAM).getTension());
            m_SceneMgr.upTension(BattleDef.TeamType.MY_TEAM, fValue, 0, true);
        });
        scenario.Update.Add(() =>
        {
            // Frame time accumulates in the field. After at least 0.2 seconds, ToNext(1) is
            // called.
            teamGaugeWaitTimer += Time.deltaTime;
            if (teamGaugeWaitTimer >= 0.2f)
            {
                ToNext(1);
            }
        });
        ans.Add(scenario);

        // 「自分のチームの状態を確認しよう」
        scenario = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_BATTLE, 3));
        scenario.Start.Add(() =>
        {
            Window.Show();
            // Draws a frame at each position in GAUGE_FOCUS_POS_LIST and adds two blocking regions
            // around the gauges.
            for (int i = 0; i < TutorialDef.StepBattle.GAUGE_FOCUS_POS_LIST.Length; i++)
            {
                TutorialFocusIcon.CreateFrame(transform, TutorialDef.StepBattle.GAUGE_FOCUS_POS_LIST[i], 0,
                   TutorialDef.StepBattle.GAUGE_FOCUS_FRAME_WIDTH, TutorialDef.StepBattle.GAUGE_FOCUS_FRAME_HEIGHT).Show();
            }
            TutorialFocusIcon.CreateBlock(transform, new Vector3(0f, -178.96f, 0f), new Vector3(15f, 14.4f, 0f), 0, true);
            TutorialFocusIcon.CreateBlock(transform, new Vector3(0f, 938.96f, 0f), new Vector3(15f, 5.4f, 0f), 0, true);
        });
        scenario.Update.Add(() =>
        {
            Window.Show();
            // Re-shows the window each frame until the rally reaches ACTION_SELECT, then calls
            // ToNext with 4 rather than 1.
            if (RallyAction.phase == RallyAction.RallyPhase.ACTION_SELECT)
            {
                ToNext(4);
            }
        });
        scenario.End.Add(() =>
        {
            Window.Hide(true);
        });
        ans.Add(scenario);

        // @緊急ストーリー 無理でした。。崩壊の危機です
        scenario = CreateScenario_Picture(PictureScroll.TYPE.BATTLE1);
        scenario.Start.Add(() =>
        {
            // Clears the frames and blocks left by the gauge step. When the picture closes, the
            // phase is set back to PLAY.
            TutorialFocusIcon.AllClear();
        });
        scenario.End.Add(() =>
        {
            ToNext(1);
            BattleMgr.nowBattlePhase = BattleDef.Phase.PLAY;
        });
        ans.Add(scenario);

        // Picture2 スキルを使い、試合を有利に
        scenario = new Scenario();
        scenario.Update.Add(() =>
        {
            // isActionStart is false while ServeTeam's numeric value is 0 and true otherwise. Once
            // ACTION_SELECT is reached, it is forced to false.
            if ((int)m_SceneMgr.ServeTeam == 0)
            {
                m_SceneMgr.isActionStart = false;
            }
            else
            {
                m_SceneMgr.isActionStart = true;
            }
            if (RallyAction.phase == RallyAction.RallyPhase.ACTION_SELECT)
            {
                ToNext(1);
                m_SceneMgr.isActionStart = false;
            }
        });
        ans.Add(scenario);
        // 「試合の開始だ、スキルを慌てて使用する」
        scenario = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_BATTLE, 6));
        scenario.Start.Add(() =>
        {
            Window.Show();
        });
        scenario.Update.Add(() =>
        {
            Window.Show();
            // While this dialogue is up, a COURT_SELECT touch phase is pushed to COURT_ACT every
            // frame. The steps that wait for a choice push it the other way.
            if (m_SceneMgr.getTouchAction().nowPhase == BattleDef.TOUCH_ACTION_PHASE.COURT_SELECT)
            {
                m_SceneMgr.getTouchAction().nowPhase = BattleDef.TOUCH_ACTION_PHASE.COURT_ACT;
            }
        });
        scenario.End.Add(() =>
        {
            ToNext(1);
            Window.Hide(true);
        });
        ans.Add(scenario);

        // @CHCL 燃えろ!俺の闘志!!
        scenario = CreateScenario_Picture(PictureScroll.TYPE.BATTLE2);
        scenario.Start.Add(() =>
        {
            // The focus icon, frame and block are parented to the rally select log's transform,
            // not to this tutorial object.
            TutorialFocusIcon.Create(m_SceneMgr.rallyAction.getSelectLog().transform, 
                TutorialDef.StepBattle.ICON_POS_SKILL_BTN, 10, 0f);
            TutorialFocusIcon.CreateFrame(m_SceneMgr.rallyAction.getSelectLog().transform,
                new Vector3(25.19f, 370f, 0f), 8,
                353, 137);
            TutorialFocusIcon.CreateBlock(m_SceneMgr.rallyAction.getSelectLog().transform,
                new Vector3(25.18f, 495.64f, 0f), (Vector3)new Vector2(3.8f, 1.45f), 10, false);
        });
        scenario.End.Add(() =>
        {
            ToNext(1);
        });
        ans.Add(scenario);

        // @JMP25 選択ボタンが増えてきました
        scenario = new Scenario();
        scenario.Start.Add(() =>
        {
            // Forces COURT_SELECT on entry and undoes any move to COURT_ACT every frame until the
            // selected action type is TOSS.
            m_SceneMgr.getTouchAction().nowPhase = BattleDef.TOUCH_ACTION_PHASE.COURT_SELECT;
        });
        scenario.Update.Add(() =>
        {
            if (m_SceneMgr.getTouchAction().nowPhase == BattleDef.TOUCH_ACTION_PHASE.COURT_ACT)
            {
                m_SceneMgr.getTouchAction().nowPhase = BattleDef.TOUCH_ACTION_PHASE.COURT_SELECT;
            }
            if (m_SceneMgr.rallyAction.getSelectLog().getSelectActionType() == BattleDef.ActionType.TOSS)
            {
                TutorialFocusIcon.AllClear();
                ToNext(1);
            }
        });
        ans.Add(scenario);

        // @JMP29 二つに別れたゲージを見てみましょう
        scenario = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_BATTLE, 7));
        scenario.Start.Add(() =>
        {
            Window.Show();
        });
        scenario.Update.Add(() =>
        {
            Window.Show();
            // Same COURT_SELECT to COURT_ACT push as the earlier dialogue, for as long as this
            // text is shown.
            if (m_SceneMgr.getTouchAction().nowPhase == BattleDef.TOUCH_ACTION_PHASE.COURT_SELECT)
            {
                m_SceneMgr.getTouchAction().nowPhase = BattleDef.TOUCH_ACTION_PHASE.COURT_ACT;
            }
        });
        scenario.End.Add(() =>
        {
            Window.Hide(true);
        });
        ans.Add(scenario);

        // アタックを選択して待機
        scenario = new Scenario();
        scenario.Update.Add(() =>
        {
            // Same hold as the toss step, but it waits for SPIKE to be selected.
            if (m_SceneMgr.getTouchAction().nowPhase == BattleDef.TOUCH_ACTION_PHASE.COURT_ACT)
            {
                m_SceneMgr.getTouchAction().nowPhase = BattleDef.TOUCH_ACTION_PHASE.COURT_SELECT;
            }
            if (m_SceneMgr.rallyAction.getSelectLog().getSelectActionType() == BattleDef.ActionType.SPIKE)
            {
                ToNext(1);
            }
        });
        ans.Add(scenario);

        // @JMP26 交代を選択して、少し待ってください
        scenario = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_BATTLE, 8));
        scenario.Start.Add(() =>
        {
            Window.Show();
        });
        scenario.Update.Add(() =>
        {
            Window.Show();
            if (m_SceneMgr.getTouchAction().nowPhase == BattleDef.TOUCH_ACTION_PHASE.COURT_SELECT)
            {
                m_SceneMgr.getTouchAction().nowPhase = BattleDef.TOUCH_ACTION_PHASE.COURT_ACT;
            }
        });
        scenario.End.Add(() =>
        {
            // The End action switches back to COURT_SELECT, which the next step then keeps in
            // place.
            m_SceneMgr.getTouchAction().nowPhase = BattleDef.TOUCH_ACTION_PHASE.COURT_SELECT;
            Window.Hide(true);
        });
        ans.Add(scenario);

        // JMP27　寄った攻撃で！
        scenario = new Scenario();
        scenario.Update.Add(() =>
        {
            // Every frame this step resets the gauge size rate and holds COURT_SELECT. It moves on
            // only when the rally is in COURT_SELECT and touch is enabled.
            m_SceneMgr.getTouchAction().actionGauge.setGaugeSizeRate(9, 9);
            if (m_SceneMgr.getTouchAction().nowPhase == BattleDef.TOUCH_ACTION_PHASE.COURT_ACT)
            {
                m_SceneMgr.getTouchAction().nowPhase = BattleDef.TOUCH_ACTION_PHASE.COURT_SELECT;
            }
            if (RallyAction.phase == RallyAction.RallyPhase.COURT_SELECT)
            {
                if (m_SceneMgr.getTouchAction().touchEnable)
                {
                    ToNext(1);
                }
            }
        });
        ans.Add(scenario);

        // JMP28 アタックを選択して、少し待ってください
        scenario = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_BATTLE, 9));
        scenario.Start.Add(() =>
        {
            // Moves the window beside the gauge, stops the bar, rewinds its tween and disables
            // touch. The stop and rewind repeat every frame so the gauge stays still during the
            // dialogue.
            Window.transform.localPosition = TutorialDef.StepBattle.WINDOW_POS_GAUGE;
            Window.Show();
            m_SceneMgr.getTouchAction().actionGauge.barStop();
            m_SceneMgr.getTouchAction().actionGauge.targetTween.ResetToBeginning();
            m_SceneMgr.getTouchAction().touchEnable = false;
        });
        scenario.Update.Add(() =>
        {
            Window.Show();
            m_SceneMgr.getTouchAction().actionGauge.barStop();
            m_SceneMgr.getTouchAction().actionGauge.targetTween.ResetToBeginning();
            // If the result screen is already active, this step calls ToNext(4). The End action
            // restarts the bar and turns touch back on.
            if (m_SceneMgr.result != null && m_SceneMgr.result.battleResultAction!=null)
            {
                if(m_SceneMgr.result.battleResultAction.gameObject.activeInHierarchy)
                    ToNext(4);
            }
        });
        scenario.End.Add(() =>
        {
            Window.Hide(true);
            m_SceneMgr.getTouchAction().actionGauge.barStart();
            m_SceneMgr.getTouchAction().touchEnable = true;
        });
        ans.Add(scenario);

        // JMP30　そして10ターン　攻防を続け、五分五分の戦い
        scenario = new Scenario();
        scenario.Update.Add(() =>
        {
            // Waits for the rally END phase, then clears the icons and grays and disables the
            // blocked buttons again.
            if (RallyAction.phase == RallyAction.RallyPhase.END)
            {
                TutorialFocusIcon.AllClear();
                for (int i = 0; i < m_InvalidBtns.Length; i++)
                {
                    m_InvalidBtns[i].setBtnColorInChild(Color.gray, true);
                    m_InvalidBtns[i].enabled = false;
                }
                ToNext(1);
            }
        });
        ans.Add(scenario);

        // JMP31 リザルトが出るまで待機
        scenario = new Scenario();
        scenario.Start.Add(() =>
        {
            // Start calls ToNext(1) at once, so this step has no Update or End.
            ToNext(1);
        });
        ans.Add(scenario);

        // Picture3
        scenario = new Scenario();
        scenario.Update.Add(() =>
        {
            // Waits until the result screen's action object is active in the hierarchy, and keeps
            // the blocked buttons grayed and disabled every frame.
            if (m_SceneMgr.result != null && m_SceneMgr.result.battleResultAction != null)
            {
                if (m_SceneMgr.result.battleResultAction.gameObject.activeInHierarchy)
                {
                    ToNext(1);
                }
            }
            for (int i = 0; i < m_InvalidBtns.Length; i++)
            {
                m_InvalidBtns[i].setBtnColorInChild(Color.gray, true);
                m_InvalidBtns[i].enabled = false;
            }
        });
        ans.Add(scenario);
        // 「ファントムの崩壊、見事阻止出来ました」
        scenario = CreateScenario_Picture(PictureScroll.TYPE.BATTLE3);
        scenario.End.Add(() =>
        {
            // Closing the last picture releases the result's back-scene state if a result exists,
            // then starts the home tutorial through GoNextScene.
            if (m_SceneMgr.result != null)
            {
                m_SceneMgr.result.backSceneRelease();
            }
            GoNextScene();
        });
        ans.Add(scenario);

        // 終了
        scenario = new Scenario();
        ans.Add(scenario);

        return ans;
    }
}

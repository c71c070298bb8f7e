/*
 * Drives the team-organization tutorial step. Play requests the memory and deck lists, loads this
 * step's voice lines, and waits until both web callbacks have set their static flags before
 * trimming the first team and switching to the team organize scene. In that scene, Start runs the
 * scenario list built by CreateScenarioList unless the tutorial is already cleared. The scenarios
 * walk the player through opening and closing the auto-team window with other controls locked,
 * then record the clear and load the title scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TeamOrganizeTutorial : TutorialPlayer
{
    public TeamOrganizeMgr m_SceneMgr;

    public Transform m_ChangeMemoryGrid;

    public UIScrollView m_TeamScroll;

    public CharacterOrganizeChangeWindow m_OrganizeWindow;

    public BoxCollider[] m_InvalidColliders;

    static bool m_isCharacterLoaded = false;
    static bool m_isMemoryLoaded = false;

    /// <summary>
    /// Needs AppMgr.teamDataList to hold at least one team with at least six character slots once
    /// the deck list is parsed.
    /// </summary>
    public static IEnumerator Play(SceneMgr mgr)
    {
        //データコール
        SetTutorialData();

        List<TutorialDef.SERIF_CAT> cats = new List<TutorialDef.SERIF_CAT>();
        cats.Add(TutorialDef.SERIF_CAT.STEP_TEAMORA);
        yield return TutorialMgr.Instance.LoadTutorialVoice(cats);

        // The two web calls finish in any order; each callback sets one flag, so this wait resumes
        // only after both lists are parsed.
        yield return new WaitUntil(() => { return (m_isCharacterLoaded && m_isMemoryLoaded); });

        //編成画面遷移　データ受信待ち
        for (int i = 0; i < 6; i++)
        {
            if (AppMgr.teamDataList[0].leaderCharaId != AppMgr.teamDataList[0].charaIDList[i])
            {
                AppMgr.teamDataList[0].charaIDList[i] = 0;
            }
        }
        mgr.changeScene(SurfDef.Scene.SCENE_TEAM_ORGANIZE);

        yield return null;
    }

    /// <summary>
    /// Both requests are sent back to back without waiting; completion is reported only through the
    /// static flags set in the callbacks.
    /// </summary>
    static void SetTutorialData()
    {
        //メモリ一覧
        WWWForm MemoryData = new WWWForm();
        string url = AppMgr.GetWebServerApiAddr() + "memory/list";
        TutorialMgr.Instance.webClient.callWebApi(url, CallBackMemory, MemoryData);

        //デッキ一覧API（チーム数分のデッキが返る）
        WWWForm deckList = new WWWForm();
        url = AppMgr.GetWebServerApiAddr() + "deck/list";
        TutorialMgr.Instance.webClient.callWebApi(url, CallBackChara, deckList);
    }

    //チーム一覧
    static void CallBackChara(string text)
    {
        // Team and character lists are emptied before parsing the deck response, so entries from
        // earlier loads do not remain beside the new ones.
        AppMgr.teamDataList.Clear();
        AppMgr.charaDataList.Clear();

        TitleMgr.ParseCallBackDeck(text);
        m_isCharacterLoaded = true;
    }

    //メモリ一覧
    static void CallBackMemory(string text)
    {
        AppMgr.memoryDataList.Clear();

        TitleMgr.webCallBackMemory(text);
        m_isMemoryLoaded = true;
    }

    /// <summary>
    /// A cleared tutorial removes this object instead of running the scenarios again.
    /// </summary>
    public void Start()
    {
        if (!TutorialMgr.Instance.isCleared()) base.Start();
        else Object.Destroy(gameObject);
    }

    public void GoMemoryMix()
    {
        m_SceneMgr.openCircleLoading();

        // The coroutine runs on TutorialMgr rather than on this component, so it keeps going if
        // this object is destroyed by a scene change.
        TutorialMgr.Instance.StartCoroutine(MemoryMixTutorial.Play(m_SceneMgr));
    }

    /// <summary>
    /// Each Scenario carries Start, Update and End actions; the list is built in the order the
    /// steps advance, and an Update action calls ToNext once its condition holds.
    /// </summary>
    protected override List<Scenario> CreateScenarioList()
    {
        TutorialSerifWindow Window;
        List<Scenario> scnList = new List<Scenario>();

        //scn wait
        var scn = new Scenario();
        scn.Update.Clear();

        scn.Start.Add(() =>
        {
            TutorialFocusIcon.AllClear();
            // Header and footer buttons are recolored using the school chosen earlier in the
            // tutorial.
            m_SceneMgr.header.btnColorChange((int)TutorialMgr.Instance.m_SelectSchoolType);
            m_SceneMgr.footer.btnColorChange((int)TutorialMgr.Instance.m_SelectSchoolType);
            TutorialMgr.Instance.SetStatus(TutorialDef.STATUS.CHECK_TEAMORA);
        });

        // Holds the first step until the scene-entry fade has finished.
        scn.Update.Add(() =>
        {
            //フェード終了
            if (!m_SceneMgr.objFade.isFading)
            {
                ToNext();
            }
        });

        scnList.Add(scn);

        //show
        scn = CreateScenario_ShowSerifWindow(out Window, TutorialDef.WINDOW_POS_DOWN, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_TEAMORA, 0), TutorialSerifWindow.TYPE.CHARA, false);
        scn.Start.Add(() =>
        {
            //表示
            Window.Show();
        });
        scnList.Add(scn);

        //scn 
        scn = new Scenario();
        // Locks the team scroll, the header and footer buttons and the extra colliders, and blocks
        // around the character area, steering input to the highlighted character slot.
        scn.Start.Add(() =>
        {
            Window.Hide();

            //操作不可設定
            m_TeamScroll.enabled = false;
            m_SceneMgr.header.menuBtn.GetComponent<BoxCollider>().enabled = false;
            m_SceneMgr.header.recoverAPBtn.GetComponent<BoxCollider>().enabled = false;
            m_SceneMgr.header.backKeyBtn.GetComponent<BoxCollider>().enabled = false;
            m_SceneMgr.header.TicketBtn.GetComponent<BoxCollider>().enabled = false;
            m_SceneMgr.header.presentBtn.GetComponent<BoxCollider>().enabled = false;
            m_SceneMgr.header.CoinRecoverBtn.GetComponent<BoxCollider>().enabled = false;

            m_SceneMgr.footer.HomeBtn.isEnabled = false;
            m_SceneMgr.footer.GuildBtn.isEnabled = false;
            m_SceneMgr.footer.TrainingBtn.isEnabled = false;
            m_SceneMgr.footer.TeamBtn.isEnabled = false;
            m_SceneMgr.footer.LeagueBtn.isEnabled = false;
            m_SceneMgr.footer.GashaBtn.isEnabled = false;
            m_SceneMgr.footer.ShopBtn.isEnabled = false;

            foreach (BoxCollider bc in m_InvalidColliders) bc.enabled = false;

            TutorialFocusIcon.Create(transform, TutorialDef.StepTeamOrganize.ICON_POS_CHARA, 0, -90.66f);
            TutorialFocusIcon.CreateBlock(transform, TutorialDef.StepTeamOrganize.BLOCK_POS_CHARA, TutorialDef.StepTeamOrganize.BLOCK_SCL_CHARA, 0, false);
            TutorialFocusIcon.CreateBlock(transform, TutorialDef.StepTeamOrganize.BLOCK_POS_CHARA2, TutorialDef.StepTeamOrganize.BLOCK_SCL_CHARA2, 0, false);
            TutorialFocusIcon.CreateBlock(transform, TutorialDef.StepTeamOrganize.BLOCK_POS_CHARA3, TutorialDef.StepTeamOrganize.BLOCK_SCL_CHARA3, 0, false);
            TutorialFocusIcon.CreateBlock(transform, TutorialDef.StepTeamOrganize.BLOCK_POS_CHARA4, TutorialDef.StepTeamOrganize.BLOCK_SCL_CHARA4, 0, false);
        });

        // Advances as soon as the auto-team window appears; the focus icons are cleared so the
        // next step can place its own.
        scn.Update.Add(() =>
        {
            //キャラオートセットの場合
            if (m_SceneMgr.autoTeamWindow.activeInHierarchy)
            {
                TutorialFocusIcon.AllClear();
                ToNext();
                return;
            }
        });

        scnList.Add(scn);

        //scn
        scn = new Scenario();
        // While the auto-team window is open, blocks cover its top and bottom and a frame marks
        // one area; the step ends when the window closes.
        scn.Start.Add(() =>
        {
            TutorialFocusIcon.CreateBlock(transform, new Vector3(0f, 161f, 0f), new Vector3(7.81f, 2.64f, 1f), 0, false);
            TutorialFocusIcon.CreateBlock(transform, new Vector3(0f, -219f, 0f), new Vector3(7.81f, 2.64f, 1f), 0, false);
            TutorialFocusIcon.CreateFrame(transform, new Vector3(-167.29f, -26.6f, 0f), 0, 254, 114);
        });

        scn.Update.Add(() =>
        {
            //戻ったら
            if(!m_SceneMgr.autoTeamWindow.activeInHierarchy)
            {
                TutorialFocusIcon.AllClear();
                ToNext();
            }
        });

        scnList.Add(scn);

        //show
        scn = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_TEAMORA, 1));
        // Window is passed by ref so these text steps reuse the window from the first dialogue
        // step; Show runs every frame here to bring back the window hidden when the character step
        // began.
        scn.Update.Add(() =>
        {
            Window.Show();
        });

        scnList.Add(scn);

        //show
        scn = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_TEAMORA, 2));

        scnList.Add(scn);

        //show
        scn = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_TEAMORA, 3));
        // After the last line the voices are unloaded and the clear is recorded on the server; the
        // title scene loads only in that request's callback.
        scn.End.Add(() =>
        {
            m_SceneMgr.openCircleLoading();

            TutorialMgr.Instance.UnloadAllVoice();
            TutorialMgr.Instance.SetClearDate(() =>
            {
                m_SceneMgr.changeScene(SurfDef.Scene.SCENE_BLACKTITLE);

            });

        });

        scnList.Add(scn);

        //none
        scn = new Scenario();

        scnList.Add(scn);
        

        return scnList;
    }
}

/*
 * Runs the character-detail tutorial as an ordered list of Scenario steps. It waits for the fade
 * and shows dialogue. It then disables header and footer buttons, scroll views and colliders, and
 * blocks regions so only the highlighted character can be opened. After the circle loading
 * indicator appears and then disappears, it shows another line. Finally it opens the footer team
 * menu by running its click handlers, grays the other menu buttons and rewires the team organize
 * button to start the team organize tutorial.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterDetailTutorial : TutorialPlayer
{
    public CharacterDetailMgr m_SceneMgr;
    public Transform m_MemoryGrid;
    public CharacterBondsLvTabWindow m_BondLvTab;
    public CharacterBondsSkillTabWindow m_BondSkillTab;
    public BoxCollider[] m_InvalidColliders;
    public UIScrollView[] m_InvalidScrolls;

    /// <summary>
    /// Shows the circle loading indicator and runs the team organize tutorial coroutine on
    /// TutorialMgr. It is called from the handler added to the team organize button in the last
    /// step.
    /// </summary>
    public void GoTeamOrganize()
    {
        m_SceneMgr.openCircleLoading(0.502f);
        TutorialMgr.Instance.StartCoroutine(TeamOrganizeTutorial.Play(m_SceneMgr));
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
    /// Window is assigned by CreateScenario_ShowSerifWindow and passed by ref to
    /// CreateScenario_ChangeText. Later closures capture the variable and use whichever window it
    /// holds when they run.
    /// </summary>
    protected override List<Scenario> CreateScenarioList()
    {
        List<Scenario> ans = new List<Scenario>();
        TutorialSerifWindow Window;

        // 0: キャラ詳細のフェード終了を待つ
        Scenario scenario = new Scenario();
        scenario.Start.Add(() =>
        {
            // Step 0 colors the header and footer buttons for the selected school type.
            m_SceneMgr.header.btnColorChange((int)TutorialMgr.Instance.m_SelectSchoolType);
            m_SceneMgr.footer.btnColorChange((int)TutorialMgr.Instance.m_SelectSchoolType);
        });
        // Update is cleared before the fade check is added, so that check is the only Update
        // action in step 0.
        scenario.Update.Clear();
        scenario.Update.Add(() =>
        {
            if (m_SceneMgr.objFade.isFading == false)
            {
                ToNext(1);
            }
        });
        ans.Add(scenario);

        // @CHR01　キャラ詳細ね、まずこのキャラについて詳しく
        scenario = CreateScenario_ShowSerifWindow(out Window, TutorialDef.WINDOW_POS_DOWN, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_CHARADETAIL, 0), TutorialSerifWindow.TYPE.CHARA, false);
        scenario.Start.Add(() =>
        {
            Window.Show();
        });
        ans.Add(scenario);

        // @CHR02 現状の特性を上げるには、絆掲示板のキャラを育てる必要がある
        // ステップ分岐に誘導　会話待ち
        scenario = new Scenario();
        scenario.Start.Add(() =>
        {
            // Disables the header colliders and footer buttons so the player cannot navigate
            // anywhere other than the highlighted character.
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
            Window.Hide(true);

            TutorialFocusIcon.Create(transform, TutorialDef.StepCharacterList.ICON_POS_CHARACTER, 0, 0f);
            TutorialFocusIcon.CreateBlock(transform, new Vector3(-26.52f, -311f, 0f), new Vector3(7.37f, 4.41f, 1f), 0, false);
            foreach (UIScrollView scroll in m_InvalidScrolls)
            {
                scroll.enabled = false;
            }
            foreach (BoxCollider col in m_InvalidColliders)
            {
                col.enabled = false;
            }
            TutorialFocusIcon.CreateBlock(transform, TutorialDef.StepCharaDetail.BLOCK_POS, TutorialDef.StepCharaDetail.BLOCK_SCL, 0, false);  // キャラクター図鑑
            TutorialFocusIcon.CreateBlock(transform, TutorialDef.StepCharaDetail.BLOCK2_POS, TutorialDef.StepCharaDetail.BLOCK2_SCL, 0, false); // キャラクター図鑑
        });

        scenario.Update.Add(() =>
        {
            // The circle loading indicator becoming active is treated as the player having opened
            // the target. The next step waits for it to go away.
            if (m_SceneMgr.circleLoadObj.activeInHierarchy)
            {
                ToNext(1);
            }
        });
        scenario.End.Add(() =>
        {
            TutorialFocusIcon.AllClear();
        });
        ans.Add(scenario);

        // キャラ一覧のフェードインを待つ
        scenario = new Scenario();
        scenario.Update.Add(() =>
        {
            if (!m_SceneMgr.circleLoadObj.activeInHierarchy)
            {
                ToNext(1);
            }
        });
        ans.Add(scenario);

        scenario = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_CHARADETAIL, 1));
        scenario.Start.Add(() =>
        {
            Window.Show();
        });
        scenario.Update.Add(() =>
        {
            // Re-shows the window every frame while this text is current.
            Window.Show();
        });
        ans.Add(scenario);

        scenario = new Scenario();
        scenario.Start.Add(() =>
        {
            Window.Hide(true);
            // ボタンクリック
            UIButton.current = m_SceneMgr.footer.TeamBtn;
            EventDelegate.Execute(m_SceneMgr.footer.TeamBtn.onClick);
            UIButton.current = null;
            TutorialFocusIcon.Create(transform, (Vector3)TutorialDef.Home1.ICON_POS_TEAMOR, 0, 0f);
            ButtonGray(m_SceneMgr.footer.TeamMenu.MemberListBtn);
            ButtonGray(m_SceneMgr.footer.TeamMenu.MemoryListBtn);
            ButtonGray(m_SceneMgr.footer.TeamMenu.MemoryMixBtn);
            ButtonGray(m_SceneMgr.footer.TeamMenu.CloseBtn);
            // Clears the existing handlers so the organize button only starts the team organize
            // tutorial. The new handler also clears the list after it runs.
            m_SceneMgr.footer.TeamMenu.TeamOrganizeBtn.onClick.Clear();
            EventDelegate.Add(m_SceneMgr.footer.TeamMenu.TeamOrganizeBtn.onClick, delegate()
            {
                GoTeamOrganize();
                m_SceneMgr.footer.TeamMenu.TeamOrganizeBtn.onClick.Clear();
            });
            // 音声データをリリースする
            TutorialMgr.Instance.UnloadAllVoice();
        });
        scenario.End.Add(() =>
        {
            TutorialFocusIcon.AllClear();
        });
        ans.Add(scenario);

        return ans;
    }
}

/*
 * Runs the memory-list step of the tutorial. Play fetches the player's memories and deck from the
 * web server, waits for both replies and for the step's voice data, then switches to the memory
 * list scene. Each callback empties its AppMgr lists, parses the reply and raises a static flag,
 * and Play polls both flags. Once the scene is running, CreateScenarioList gives the ordered steps
 * this tutorial plays: wait for the fade, two dialogue lines with a focus icon and touch blocks, a
 * tap on a memory, a picture scroll, and a forced opening of the team menu whose member-list
 * button hands off to CharacterListTutorial.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MemoryListTutorial : TutorialPlayer
{
	public MemoryListMgr	m_SceneMgr;
	public UIGrid			m_Grid;

	/// <summary>
	/// Raised by CallBackMemory and CallBackChara; Play waits until both are true.
	/// </summary>
	static bool	m_isMemoryLoaded;
	static bool	m_isCharacterLoaded;

	public static IEnumerator Play( SceneMgr mgr )
	{
		// The requests are issued first and answered through callbacks, so they can arrive in
		// either order while the voice data loads, which is why Play waits on both flags.
		SetTutorialData();

		List< TutorialDef.SERIF_CAT >	cats = new List< TutorialDef.SERIF_CAT >() ;
		cats.Add( TutorialDef.SERIF_CAT.STEP_MEMORYLIST ) ;
		yield return TutorialMgr.Instance.LoadTutorialVoice( cats ) ;

		// WaitUntil checks once per frame, so if either callback never runs, Play stays here and
		// the scene never changes.
		yield return new WaitUntil( () => {
			return ( m_isMemoryLoaded && m_isCharacterLoaded );
		});
		mgr.changeScene( SurfDef.Scene.SCENE_MEMORY_LIST );

		yield return null;
	}
    private static void SetTutorialData() {
        WWWForm form = new WWWForm();
        string requestUrl = AppMgr.GetWebServerApiAddr() + "memory/list";
        TutorialMgr.Instance.webClient.callWebApi( requestUrl, CallBackMemory, form );
        WWWForm charaform = new WWWForm();
        requestUrl = AppMgr.GetWebServerApiAddr() + "deck/list";
        TutorialMgr.Instance.webClient.callWebApi( requestUrl, CallBackChara, charaform );
    }
    private static void CallBackChara(string text)
    {
        // The team and character lists are emptied first so the deck parse starts from empty
        // lists.
        AppMgr.teamDataList.Clear();
        AppMgr.charaDataList.Clear();
        TitleMgr.ParseCallBackDeck(text);
        AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "m_isCharacterLoaded = true");
        m_isCharacterLoaded = true;
    }

    private static void CallBackMemory(string text)
    {
        AppMgr.memoryDataList.Clear();
        TitleMgr.webCallBackMemory(text);
        m_isMemoryLoaded = true;
    }
    public void Start()
	{
		// When the tutorial is already cleared, the object is destroyed and base.Start never runs,
		// so no scenario is built.
		if (!TutorialMgr.Instance.isCleared()) {
			base.Start() ;
		}
		else {
			Destroy(gameObject) ;
		}
	}

	public void GoMemberList()
	{
		// The coroutine is started on TutorialMgr's instance rather than on this component, so it
		// is not stopped when this object goes away during the scene change.
		m_SceneMgr.openCircleLoading( 0.502f );
		TutorialMgr.Instance.StartCoroutine( CharacterListTutorial.Play(m_SceneMgr) );
	}

	protected override List< Scenario >	CreateScenarioList()
	{
		TutorialSerifWindow	Window = null ;

		List< Scenario > list = new List< Scenario >() ;
		Scenario scenario ;

		scenario = new Scenario() ;
		{
			scenario.Update.Clear() ;	// 一瞬で終わる

			// Tints header and footer by the selected school type, records the step in the
			// tutorial status and hides the memory detail, so that a later step can detect it
			// opening.
			scenario.Start.Add( () => {
				m_SceneMgr.header.btnColorChange( (int)TutorialMgr.Instance.m_SelectSchoolType );
				m_SceneMgr.footer.btnColorChange( (int)TutorialMgr.Instance.m_SelectSchoolType );
				TutorialMgr.Instance.SetStatus( TutorialDef.STATUS.CHECK_MEMORYLIST ) ;
                m_SceneMgr.memoryDetail.gameObject.SetActive(false);
            } ) ;

            scenario.Update.Add( () => {
                //登録が終わるまで待つ
                if (!m_SceneMgr.objFade.isFading)
                {
                    ToNext();
                }
            });
        }
        list.Add( scenario ) ;

		// Window is assigned through out here and read later by the lambdas, which capture the
		// variable, so they see the created window.
		scenario = CreateScenario_ShowSerifWindow(
			out Window,
			TutorialDef.WINDOW_POS_DOWN,
			TutorialMgr.Instance.GetSerifData( TutorialDef.SERIF_CAT.STEP_MEMORYLIST, 0 ),
			TutorialSerifWindow.TYPE.CHARA
		) ;
		scenario.Start.Add( () => {
			Window.Show() ;
		} ) ;
		scenario.End.Add( () => {
		} ) ;
		list.Add( scenario ) ;

		scenario = CreateScenario_ChangeText(
			ref Window,
			TutorialMgr.Instance.GetSerifData( TutorialDef.SERIF_CAT.STEP_MEMORYLIST, 1 )
		) ;
		scenario.Start.Add( () => {
			// One focus icon at the memory position plus three touch blocks whose positions and
			// scales are literal values tied to this scene's layout.
			TutorialFocusIcon.Create( transform, TutorialDef.StepMemoryList.ICON_POS_MEMORY, 0 ) ;
			TutorialFocusIcon.CreateBlock( transform, new Vector3( 289f, 476f, 0f ),  new Vector2( 1.66f, 1f ), 0 ) ;
			TutorialFocusIcon.CreateBlock( transform, new Vector3( 84f, 337f, 0f ),   new Vector2( 5.57f, 2.51f ), 0 ) ;
			TutorialFocusIcon.CreateBlock( transform, new Vector3( -16f, 118f, 0f ),  new Vector2( 7.87f, 2.67f ), 0 ) ;
		} ) ;
		scenario.End.Add( () => {
			Window.Hide( true ) ;
		} ) ;
		list.Add( scenario ) ;


		//-----------------------------------
		scenario = new Scenario() ;
		{
			// The listed header colliders and footer buttons are switched off so the player is led
			// to tap a memory instead of leaving the scene.
			scenario.Start.Add( () => {
				BoxCollider memuBtn = m_SceneMgr.header.menuBtn.GetComponent<BoxCollider>() ;
				memuBtn.enabled = false ;
				BoxCollider recoverBtn = m_SceneMgr.header.recoverAPBtn.GetComponent<BoxCollider>() ;
				recoverBtn.enabled = false ;
				BoxCollider backkeyBtn = m_SceneMgr.header.backKeyBtn.GetComponent<BoxCollider>() ;
				backkeyBtn.enabled = false ;
				BoxCollider ticketBtn = m_SceneMgr.header.TicketBtn.GetComponent<BoxCollider>() ;
				ticketBtn.enabled = false ;
				BoxCollider presentBtn = m_SceneMgr.header.presentBtn.GetComponent<BoxCollider>();
				presentBtn.enabled = false;
				BoxCollider pointBtn = m_SceneMgr.header.CoinRecoverBtn.GetComponent<BoxCollider>();
				pointBtn.enabled = false;

				m_SceneMgr.footer.HomeBtn.isEnabled = false ;
				m_SceneMgr.footer.GuildBtn.isEnabled = false ;
				m_SceneMgr.footer.TrainingBtn.isEnabled = false ;
				m_SceneMgr.footer.TeamBtn.isEnabled = false ;
				m_SceneMgr.footer.LeagueBtn.isEnabled = false ;
				m_SceneMgr.footer.GashaBtn.isEnabled = false ;
				m_SceneMgr.footer.ShopBtn.isEnabled = false ;
			} ) ;
			scenario.Update.Add( () => {
				// 作成が終わるまで待つ
				if( m_SceneMgr.memoryDetail.gameObject.activeInHierarchy){

					ToNext() ;
				}
			} ) ;
			scenario.End.Add( () => {
				// クリア表示を削除
				TutorialFocusIcon.AllClear();
			} ) ;
		}
		list.Add( scenario ) ;

		scenario = new Scenario() ;
		{
			scenario.Update.Add( () => {
				// クリックされるまで待つ
				if( Input.GetMouseButtonDown(0)){
					m_SceneMgr.memoryDetail.gameObject.SetActive(false);
					ToNext() ;
				}
			} ) ;
		}
		list.Add( scenario ) ;

		scenario = CreateScenario_Picture(
            PictureScroll.TYPE.TEAM1
		) ;
		list.Add( scenario ) ;

		scenario = new Scenario() ;
		{
			scenario.Start.Add( () => {
				// Simulates a tap on the team button: NGUI onClick handlers read UIButton.current
				// for the sender, so it is set just for the call and cleared afterwards.
				UIButton.current =  m_SceneMgr.footer.TeamBtn ;
				EventDelegate.Execute( m_SceneMgr.footer.TeamBtn.onClick ) ;
				UIButton.current = null ;

                TutorialFocusIcon.Create(transform, TutorialDef.StepMemoryList.ICON_POS_TEAMWINDOW, 0);

                // Every team-menu button but the member-list one is grayed; that button's handlers
                // are replaced by one that starts the next tutorial and then clears itself, so
                // later taps call nothing.
                ButtonGray(m_SceneMgr.footer.TeamMenu.TeamOrganizeBtn);
                ButtonGray(m_SceneMgr.footer.TeamMenu.MemoryListBtn);
                ButtonGray(m_SceneMgr.footer.TeamMenu.MemoryMixBtn);
                ButtonGray(m_SceneMgr.footer.TeamMenu.CloseBtn);
                m_SceneMgr.footer.TeamMenu.MemberListBtn.onClick.Clear();
                EventDelegate.Add(m_SceneMgr.footer.TeamMenu.MemberListBtn.onClick, delegate {
                    GoMemberList();
                    m_SceneMgr.footer.TeamMenu.MemberListBtn.onClick.Clear();
                });

                //キャラリストオープン開始、音声を開放
                TutorialMgr.Instance.UnloadAllVoice();

			} ) ;
		}
		list.Add( scenario ) ;

		return list ;
	}
}

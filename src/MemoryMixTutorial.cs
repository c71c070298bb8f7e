/*
 * Runs the memory-mix step of the tutorial with the same loading pattern as the memory list: Play
 * requests memories and deck, waits for both callbacks and the step's voice data, then opens the
 * mix scene. CreateScenarioList then plays five dialogue lines and walks the player through
 * picking the highest-rarity target memory, opening the material picker, choosing one material,
 * confirming and mixing. Most of these steps advance when MemoryMixMgr's scene type reaches the
 * expected value. The mix button's click is rerouted so SetClearDate is called before the real mix
 * runs. After a picture scroll and three closing lines, SetClearDate is called again and its
 * callback changes the scene to the black title.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MemoryMixTutorial : TutorialPlayer
{
	public MemoryMixMgr m_SceneMgr;

	public BoxCollider[]	m_InvalidColliders;

	public UIScrollView[]	m_InvalidScroll;

	public Transform	m_MemoryTargetGrid;
	public Transform	m_MemoryMaterialGrid;

	public RadarChart m_Chart;
    public UIButton m_MixButton;

    /// <summary>
    /// Raised by CallBackChara and CallBackMemory; Play waits until both are true.
    /// </summary>
    static bool	m_isCharacterLoaded;
    static bool m_isMemoryLoaded;
    public static IEnumerator Play(SceneMgr mgr)
    {
        MemoryMixTutorial.SetTutorialData();

        List<TutorialDef.SERIF_CAT> cats = new List<TutorialDef.SERIF_CAT>();
        cats.Add(TutorialDef.SERIF_CAT.STEP_MEMORYMIX);
        yield return TutorialMgr.Instance.LoadTutorialVoice(cats);

        // Polled once per frame, so if either callback never runs, the mix scene is never opened.
        yield return new WaitUntil(() => {
            return (m_isCharacterLoaded && m_isMemoryLoaded);
        });
        mgr.changeScene(SurfDef.Scene.SCENE_MEMORY_MIX);

        yield return null;
    }
    private static void SetTutorialData()
    {
        WWWForm form = new WWWForm();
        string requestUrl = AppMgr.GetWebServerApiAddr() + "memory/list";
        TutorialMgr.Instance.webClient.callWebApi(requestUrl, CallBackMemory, form);
        WWWForm charaform = new WWWForm();
        requestUrl = AppMgr.GetWebServerApiAddr() + "deck/list";
        TutorialMgr.Instance.webClient.callWebApi(requestUrl, CallBackChara, charaform);
    }
    private static void CallBackChara(string text)
    {
        AppMgr.teamDataList.Clear();
        AppMgr.charaDataList.Clear();
        TitleMgr.ParseCallBackDeck(text);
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
		if (!TutorialMgr.Instance.isCleared()) {
			base.Start() ;
		}
		else {
			Destroy(gameObject) ;
		}
	}

	protected override List< Scenario >	CreateScenarioList()
	{
		// Duration given to the timed step in which the material grid is searched, before the
		// focus icon is placed on the found material.
		const float	WAIT_SEC	= 0.4f ;

		TutorialSerifWindow	Window = null ;

		List< Scenario > list = new List< Scenario >() ;
		Scenario scenario ;

		scenario = new Scenario() ;
		{
			scenario.Update.Clear() ;	// 一瞬で終わる

			scenario.Start.Add( () => {
				TutorialMgr.Instance.SetStatus( TutorialDef.STATUS.CHECK_MEMORYMIX ) ;
			} ) ;

			// UIの配置が最大まで決定するまで待つ
			scenario.Update.Add( () => {
				if( !m_SceneMgr.objFade.isFading ){
					ToNext() ;
				}
			} ) ;

		}
		list.Add( scenario ) ;

		// Window is assigned through out here; the lambdas and the following ref calls capture the
		// same variable, so they all work on this window.
		scenario = CreateScenario_ShowSerifWindow(
			out Window,
			TutorialDef.WINDOW_POS_DOWN,
			TutorialMgr.Instance.GetSerifData( TutorialDef.SERIF_CAT.STEP_MEMORYMIX, 0 ),
			TutorialSerifWindow.TYPE.CHARA
		) ;
		scenario.Start.Add( () => {
			Window.Show() ;
		} ) ;
		list.Add( scenario ) ;

		scenario = CreateScenario_ChangeText(
			ref Window,
			TutorialMgr.Instance.GetSerifData( TutorialDef.SERIF_CAT.STEP_MEMORYMIX, 1 )
		) ;
		list.Add( scenario ) ;

		scenario = CreateScenario_ChangeText(
			ref Window,
			TutorialMgr.Instance.GetSerifData( TutorialDef.SERIF_CAT.STEP_MEMORYMIX, 2 )
             );
        list.Add( scenario ) ;

		scenario = CreateScenario_ChangeText(
			ref Window,
			TutorialMgr.Instance.GetSerifData( TutorialDef.SERIF_CAT.STEP_MEMORYMIX, 3 )
		) ;
		list.Add( scenario ) ;

		scenario = CreateScenario_ChangeText(
			ref Window,
			TutorialMgr.Instance.GetSerifData( TutorialDef.SERIF_CAT.STEP_MEMORYMIX, 4 )
		) ;
		list.Add( scenario ) ;

		//-----------------------------------
		scenario = new Scenario() ;
		{
			scenario.Start.Add( () => {
				// Only the highest-rarity target icon gets its collider enabled. The focus icon is
				// first moved to that icon's world position and then shifted by a local offset;
				// the order matters because the offset is relative to the icon's spot.
				Window.Hide( true ) ;

				MemoryIcon icon = FindMaxRarityIcon( m_MemoryTargetGrid, true ) ;
				icon.gameObject.GetComponent<BoxCollider>().enabled = true ;

				TutorialFocusIcon obj = TutorialFocusIcon.Create( transform, Vector3.zero, 0 ) ;
				obj.transform.position  = icon.transform.position ;
				obj.transform.localPosition += TutorialDef.StepMemoryMix.MEMORY_ICON_OFFSET ;

				// Header colliders, footer buttons, and the colliders and scroll views assigned in
				// the inspector arrays are switched off so the chosen icon is the intended target.
				BoxCollider memuBtn = m_SceneMgr.header.menuBtn.GetComponent<BoxCollider>() ;
				memuBtn.enabled = false ;
				BoxCollider recoverBtn = m_SceneMgr.header.recoverAPBtn.GetComponent<BoxCollider>() ;
				recoverBtn.enabled = false ;
				BoxCollider backkeyBtn = m_SceneMgr.header.backKeyBtn.GetComponent<BoxCollider>() ;
				backkeyBtn.enabled = false ;
				BoxCollider ticketBtn = m_SceneMgr.header.TicketBtn.GetComponent<BoxCollider>() ;
				ticketBtn.enabled = false ;

				m_SceneMgr.footer.HomeBtn.isEnabled = false ;
				m_SceneMgr.footer.GuildBtn.isEnabled = false ;
				m_SceneMgr.footer.TrainingBtn.isEnabled = false ;
				m_SceneMgr.footer.TeamBtn.isEnabled = false ;
				m_SceneMgr.footer.LeagueBtn.isEnabled = false ;
				m_SceneMgr.footer.GashaBtn.isEnabled = false ;
				m_SceneMgr.footer.ShopBtn.isEnabled = false ;

				foreach( BoxCollider value in m_InvalidColliders ){
					value.enabled = false ;
				}

				foreach( UIScrollView value in m_InvalidScroll ){
					value.enabled = false ;
				}
			} ) ;
			scenario.Update.Add( () => {
				// 作成が終わるまで待つ
				if( m_SceneMgr.GetSceneType() == MemoryMixDef.MemoryMixSceneType.MIX ){

					ToNext() ;
				}
			} ) ;

		}
		list.Add( scenario ) ;

		scenario = new Scenario() ;
		{
			scenario.Start.Add( () => {
				// The inspector-listed colliders are switched off again here as well. The focus
				// moves to the material box, and a touch block covers the cancel area so the
				// picker is the way forward.
				foreach( BoxCollider value in m_InvalidColliders ){
					value.enabled = false ;
				}

				// クリア表示を削除
				TutorialFocusIcon.AllClear();
				TutorialFocusIcon.Create( transform, TutorialDef.StepMemoryMix.ICON_POS_MATERIALBOX, 0 ) ;

				// タッチブロック
				TutorialFocusIcon.CreateBlock( transform, TutorialDef.StepMemoryMix.BLOCK_POS_CANCEL,   TutorialDef.StepMemoryMix.BLOCK_SCL_CANCEL, 0, false ) ;

			} );

			scenario.Update.Add( () => {
				// クリックされるまで待つ
				if( m_SceneMgr.GetSceneType() == MemoryMixDef.MemoryMixSceneType.MATERIAL_SELECT ){

					ToNext() ;
				}
			} ) ;
		}
		list.Add( scenario ) ;

		// Shared by the timed step's Start, which picks it, and its End, which places the focus
		// icon on it; it is declared outside so both closures see the same variable.
		MemoryIcon icon = null ;

		scenario = CreateScenario_Timewait( WAIT_SEC ) ;
		{
			scenario.Start.Add( () => {
				TutorialFocusIcon.AllClear() ;

				// FindIconAloneMemory is tried first, and the grid is scanned for the three listed
				// memory IDs only when it returns null. Every match gets its collider enabled, but
				// icon keeps the last match in child order. Example: children A (match), B, C
				// (match) enable A and C, and icon ends as C.
				icon = FindIconAloneMemory( m_MemoryMaterialGrid, true ) ;

				if( icon == null ){
					foreach( Transform child in m_MemoryMaterialGrid ){
						MemoryIcon comp = child.GetComponent<MemoryIcon>() ;
						if( comp == null ){	// 空のデータが存在する場合は Null になる
							continue ;
						}

						// カラス、くらげ、ねこま
						if(	comp.memoryData.masterMemoryID == TutorialDef.Start.KARASNO_MEMORY_MIX ||
							comp.memoryData.masterMemoryID == TutorialDef.Start.AOBA_MEMORY_MIX ||
							comp.memoryData.masterMemoryID == TutorialDef.Start.NEKOMA_MEMORY_MIX ){

							icon = comp ;
							
							child.GetComponent<BoxCollider>().enabled = true ;
						}
					}
				}

				// タッチブロック
				TutorialFocusIcon.CreateBlock( transform, TutorialDef.StepMemoryMix.BLOCK_POS_MATOK, TutorialDef.StepMemoryMix.BLOCK_SCL_MATOK, 0, false );

			} );

			// 終了時にObj作成
			scenario.End.Add( () => {
				// If no icon was found either way, no focus icon is placed and only the touch
				// block remains.
				if( icon != null ){
					TutorialFocusIcon obj = TutorialFocusIcon.Create( transform, Vector3.zero, 0 ) ;
					obj.transform.position = icon.transform.position ;
					obj.transform.localPosition += TutorialDef.StepMemoryMix.MEMORY_ICON_OFFSET ;
				}
				else {
				}
			} ) ;
		}
		list.Add( scenario ) ;

		scenario = new Scenario() ;
		{
			// マテリアルが選択されるまで待つ
			scenario.Update.Add( () => {
				// Once at least one material is chosen, every BoxCollider in the material grid is
				// turned off so no more can be picked. Children without one are skipped.
				if( m_SceneMgr.memoryMaterialSelect.GetMatCnt() > 0 ){

					foreach( Transform child in m_MemoryMaterialGrid ){
						BoxCollider comp  = child.GetComponent<BoxCollider>();
						if( comp == null ){
							continue ;
						}
						comp.enabled = false ;
					}

					ToNext() ;
				}
			} ) ;
			scenario.End.Add( () => {
			} ) ;
		}
		list.Add( scenario ) ;

		scenario = new Scenario() ;
		{
			scenario.Start.Add( () => {
				TutorialFocusIcon.AllClear() ;
				TutorialFocusIcon.Create( transform, TutorialDef.StepMemoryMix.ICON_POS_MATOK, 0, TutorialDef.StepMemoryMix.ICON_ROT_MATOK ) ;
			} ) ;

			scenario.Update.Add( () => {
				// 素材選択が完了するまで待つ
				if( m_SceneMgr.GetSceneType() == MemoryMixDef.MemoryMixSceneType.MIX ){

					// ボタンを隠蔽する
					System.Collections.Generic.List<EventDelegate> tmpBackup = m_MixButton.onClick;
					// On return to MIX the mix button's handlers are replaced. The new handler
					// shows the loading circle and calls SetClearDate, and its callback replays
					// the tap through tapBtn with UIButton.current set to the mix button for the
					// call.
					m_MixButton.onClick.Clear();
					EventDelegate.Add(m_MixButton.onClick, delegate
					{
						m_SceneMgr.openCircleLoading(0.502f);
						TutorialMgr.Instance.SetClearDate(delegate
						{
							UIButton.current = m_MixButton;
							m_SceneMgr.tapBtn();
							UIButton.current = null;
						});
					});
					ToNext() ;
				}
			} ) ;
			scenario.End.Add( () => {
			} ) ;
		}
		list.Add( scenario ) ;

		scenario = new Scenario() ;
		{
			scenario.Start.Add( () => {
				TutorialFocusIcon.AllClear() ;
				// Points at the mix button and blocks the cancel and material areas, so going to
				// the mix effect is the way forward.
				TutorialFocusIcon.Create( transform, TutorialDef.StepMemoryMix.ICON_POS_GOMIX, 0 ) ;
				TutorialFocusIcon.CreateBlock( transform, TutorialDef.StepMemoryMix.BLOCK_POS_CANCEL, TutorialDef.StepMemoryMix.BLOCK_SCL_CANCEL, 0, false );
				TutorialFocusIcon.CreateBlock( transform, TutorialDef.StepMemoryMix.BLOCK_POS_MAT, TutorialDef.StepMemoryMix.BLOCK_SCL_MAT, 0, false );
			} );

			scenario.Update.Add( () => {
				// 素材選択が完了するまで待つ
				if( m_SceneMgr.GetSceneType() == MemoryMixDef.MemoryMixSceneType.MIX_EFFECT ){
					TutorialFocusIcon.AllClear() ;
					ToNext() ;
				}
			} ) ;
		}
		list.Add( scenario ) ;

		scenario = new Scenario() ;
		{
			scenario.Update.Add( () => {
				// 演出が終わるまで待つ
				if( m_SceneMgr.GetSceneType() == MemoryMixDef.MemoryMixSceneType.MIX ){
					ToNext() ;
				}
			} ) ;
		}
		list.Add( scenario ) ;

		scenario = CreateScenario_Picture(
            PictureScroll.TYPE.TEAM2
		) ;
		// The radar chart is forced inactive on every Update of the picture step and reactivated
		// at its End, so it stays hidden while the pictures are shown.
		scenario.Update.Add( () => {
			m_Chart.gameObject.SetActive(false) ;
		}) ;
		scenario.End.Add( () => {
			m_Chart.gameObject.SetActive(true) ;
		}) ;
		list.Add( scenario ) ;

		scenario = CreateScenario_ChangeText(
			ref Window,
			TutorialMgr.Instance.GetSerifData( TutorialDef.SERIF_CAT.STEP_MEMORYMIX, 5 )
		) ;
		// The window hidden before the target selection is shown again for the closing lines.
		scenario.Start.Add( () => {
			Window.Show() ;
		} ) ;
		list.Add( scenario ) ;

		scenario = CreateScenario_ChangeText(
			ref Window,
			TutorialMgr.Instance.GetSerifData( TutorialDef.SERIF_CAT.STEP_MEMORYMIX, 6 )
		) ;
		scenario.Start.Add( () => {
		} ) ;
		list.Add( scenario ) ;

		scenario = CreateScenario_ChangeText(
			ref Window,
			TutorialMgr.Instance.GetSerifData( TutorialDef.SERIF_CAT.STEP_MEMORYMIX, 7 )
		) ;
		scenario.End.Add( () => {
			// On the last line's End the loading circle opens and voices are unloaded. The change
			// to the black title runs from SetClearDate's callback, not directly.
			m_SceneMgr.openCircleLoading( 0.502f );
            TutorialMgr.Instance.UnloadAllVoice();
            TutorialMgr.Instance.SetClearDate(delegate {
                m_SceneMgr.changeScene ( SurfDef.Scene.SCENE_BLACKTITLE ) ;
            });
		} ) ;
		list.Add( scenario ) ;


		scenario = new Scenario() ;
		{
		}
		list.Add( scenario ) ;


		return list ;

	}
}

/*
 * Runs the training step of the tutorial. The static Play coroutine starts three web requests for
 * the deck, training and item data. It waits on the flags their static callbacks set, then
 * switches to the training scene. When this component starts and the tutorial is not yet cleared,
 * the base player runs the ordered scenario list built in CreateScenarioList. Each scenario's
 * Start, Update and End events show dialogue, lock header and footer input, or watch the scene
 * manager's sceneType and timers, and call ToNext(1) to advance. The last scenario rewires the
 * battle start button so that tapping it launches the battle-step tutorial.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// トレーニングチュートリアル
/// </summary>
public class TrainingTutorial : TutorialPlayer
{
	/// <summary>
	/// 画面外演技をさせるための演出用の時間
	/// </summary>
	private	const	float	WAIT_SECONDS_FOR_SHOW_TRAINING_COART	= 5.0f;
	/// <summary>
	/// Mgr
	/// </summary>
	public TrainingMgr m_SceneMgr;
	/// <summary>
	/// 当たり判定を消してしまうコライダー
	/// </summary>
	public BoxCollider[] m_InvalidColliders;

	/// <summary>
	/// These are static so the static web callbacks can report back to the static Play coroutine;
	/// each one is set true only by its own callback.
	/// </summary>
	static bool m_isDeckLoaded;
	static bool m_isTrainingLoaded;
	static bool m_isItemLoaded;

	/// <summary>
	/// Clears isNextLoading after n seconds; the first scenario's Update advances only while that
	/// flag is false, so this delay holds the tutorial while the court window plays.
	/// </summary>
	IEnumerator WaitForShowTrainingCoart( float n )
	{
		yield return new WaitForSeconds( n );
		m_SceneMgr.isNextLoading = false;
	}

	/// <summary>
	/// The requests are issued before the voice load, so the downloads run alongside it. The
	/// WaitUntil has no timeout: if any callback never fires, the coroutine never reaches the scene
	/// change.
	/// </summary>
	public static IEnumerator Play( SceneMgr mgr )
	{
		//	ロード管理
		m_isDeckLoaded		= false;
		m_isTrainingLoaded	= false;
		//	初期化
		SetTutorialData();
		//	ボイスのロード
		List<TutorialDef.SERIF_CAT> cats = new List<TutorialDef.SERIF_CAT>();
		cats.Add( TutorialDef.SERIF_CAT.STEP_TRAINING );
		yield return TutorialMgr.Instance.LoadTutorialVoice( cats, null );
		yield return new WaitUntil( () =>
			m_isDeckLoaded
		&&	m_isTrainingLoaded
		&&	m_isItemLoaded
		);
		// The scene changes only after all three payloads have been parsed, so the training scene
		// starts with the tutorial data in place.
		mgr.changeScene(SurfDef.Scene.SCENE_TRAINING);
		yield return null;
	}

	/// <summary>
	/// If the tutorial is already cleared, the object destroys itself and no scenario runs.
	/// </summary>
	public void Start()
	{
		//	チュートリアルフラグがオフならDis
		if( TutorialMgr.Instance.isCleared() == false )
		{
			base.Start();
		}
		else 
		{
			//	終了
			GameObject.Destroy( gameObject );
		}
	}

	/// <summary>
	/// Fires all three requests without waiting between them, so their callbacks may arrive in any
	/// order. The training URL embeds the selected school type's enum name, so each type loads its
	/// own list file.
	/// </summary>
	private static void SetTutorialData()
	{
		/***********
		 * デッキ取得
		 */
		//	データ
		TutorialMgr.Instance.webClient.callWebApi (AppMgr.GetWebServerApiAddr() + "../tutorial/decklist.json", new WebClient.CallBackMethod(CallBackDeck), null);
		
		/***********
		 * トレーニング取得
		 */
		//	属性で、別ファイルにしてるから属性別にロードする
		string trainingUrl = AppMgr.GetWebServerApiAddr () + string.Format ("../tutorial/traininglist_{0}.json",  TutorialMgr.Instance.m_SelectSchoolType.ToString() );
		TutorialMgr.Instance.webClient.callWebApi (trainingUrl, new WebClient.CallBackMethod(CallBackTraining), null);
		
		/***********
		 * アイテム
		 */
		//	WEB API
		WWWForm		form		= new WWWForm ();
		// The item request posts an empty form, while the other two calls pass null.
		TutorialMgr.Instance.webClient.callWebApi (AppMgr.GetWebServerApiAddr () + "item/list", new WebClient.CallBackMethod(CallBackItem), form);
	}

	/// <summary>
	/// デッキ取得
	/// </summary>
	/// <param name="text">Text.</param>
	private static void CallBackDeck(string text){
		
		// Empties the team and character lists before the deck text is parsed.
		AppMgr.teamDataList.Clear ();
		AppMgr.charaDataList.Clear ();
		
		TitleMgr.ParseCallBackDeck (text);
		m_isDeckLoaded = true;
	}
	
	/// <summary>
	/// トレーニング取得
	/// </summary>
	/// <param name="text">Text.</param>
	private static void CallBackTraining(string text){
		TitleMgr.ParseCallBackTraining (text);
		m_isTrainingLoaded	= true;
	}
	
	/// <summary>
	/// アイテム
	/// </summary>
	/// <param name="text">Text.</param>
	private static void CallBackItem(string text){
		TitleMgr.ParseWebCallBackItem (text);
		m_isItemLoaded = true;
	}
	
	/// <summary>
	/// Starts the battle-step tutorial on TutorialMgr's instance, so that coroutine is owned by
	/// TutorialMgr rather than by this component.
	/// </summary>
	public void GoNextScene()
	{
		m_SceneMgr.openCircleLoading (0.502f);
		TutorialMgr.Instance.StartCoroutine( BattleStepTutorial.Play( m_SceneMgr ) );
	}

	/// <summary>
	/// Scenarios run in list order, and ToNext(1) moves to the next entry. Window is assigned by
	/// the first scenario and passed by ref to every later text scenario, so all of them reuse one
	/// dialogue window. The lambdas capture Window and the other locals by reference.
	/// </summary>
	protected override List<Scenario> CreateScenarioList()
	{
		TutorialSerifWindow Window;
		List<Scenario> List = new List<Scenario>();
		Scenario s;

		//「トレーニング」デッキの編成をする
		s	= CreateScenario_ShowSerifWindow( out Window, TutorialDef.WINDOW_POS_DOWN, 	//	ダイアログ
			TutorialMgr.Instance.GetSerifData( TutorialDef.SERIF_CAT.STEP_TRAINING, 0 ),
			TutorialSerifWindow.TYPE.CHARA, false );
		// Removes the default update events, so this scenario advances only through the custom
		// check added below.
		s.Update.Clear();
		s.Start.Add( new Event( () => {
			Window.Hide(false);
			// Hides the dialogue, tints the header and footer to the school type, then disables
			// every header button collider and footer button so the player cannot leave the scene
			// during the step.
			TutorialMgr.Instance.SetStatus( TutorialDef.STATUS.CHECK_TRAINING, null );

			//	演出用フラグ初期化
			AppMgr.userData.userName = string.Empty;
			m_SceneMgr.header.btnColorChange((int)TutorialMgr.Instance.m_SelectSchoolType );
			m_SceneMgr.footer.btnColorChange((int)TutorialMgr.Instance.m_SelectSchoolType );
			
			m_SceneMgr.header.menuBtn.GetComponent<BoxCollider>().enabled = false;
			m_SceneMgr.header.homeBtn.GetComponent<BoxCollider>().enabled = false;
			m_SceneMgr.header.backKeyBtn.GetComponent<BoxCollider>().enabled = false;
			m_SceneMgr.header.recoverAPBtn.GetComponent<BoxCollider>().enabled = false;
			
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

			// Also disables the extra colliders assigned in the inspector.
			foreach( var root in m_InvalidColliders ) root.enabled = false;

			// When the court window's tween finishes, the delay coroutine starts and the dialogue
			// is moved to the gauge position for the following lines.
			m_SceneMgr.actionCourtWindow.gameObject.GetComponent<TweenPosition>().AddOnFinished(new EventDelegate.Callback(
				() => {
					StartCoroutine(WaitForShowTrainingCoart(WAIT_SECONDS_FOR_SHOW_TRAINING_COART));
					Window.transform.localPosition = TutorialDef.StepTraining.WINDOW_POS_GAUGE;
				} 
			) );
		} ) );
		// Once the areas exist, this taps area index 1 and the first training menu on the player's
		// behalf, then advances whenever isNextLoading is false.
		s.Update.Add( new Event( () => {
			if( m_SceneMgr.areaList.Count > 0 )
			{
				m_SceneMgr.tapAreaBtn(m_SceneMgr.areaList[1]);
				m_SceneMgr.tapTrainingMenu(m_SceneMgr.fieldWindow.trainingMenuList[0]);
			}
			if( m_SceneMgr.isNextLoading == false )
				ToNext(1);
		} ) );
		// Showing the window on End lets the following text scenarios appear at the gauge
		// position.
		s.End.Add( new Event( () => {
			Window.Show();
		} ) );
		List.Add( s );

		//「練習パート」は
		s	= CreateScenario_ChangeText( ref Window,
			TutorialMgr.Instance.GetSerifData( TutorialDef.SERIF_CAT.STEP_TRAINING, 2 ) );
		List.Add( s );

		//「演技パート」は
		s	= CreateScenario_ChangeText( ref Window,
			TutorialMgr.Instance.GetSerifData( TutorialDef.SERIF_CAT.STEP_TRAINING, 3 ) );
		List.Add( s );



		//演技ボタンをタップしてみて！
		s	= CreateScenario_ChangeText( ref Window,
			TutorialMgr.Instance.GetSerifData( TutorialDef.SERIF_CAT.STEP_TRAINING, 4 ) );
		s.Start.Add( new Event( () => {
			// Draws a 640x300 focus frame centred at y -505 around the area the dialogue asks the
			// player to tap.
			TutorialFocusIcon.CreateFrame (transform, new Vector3 (0, -505),0, 640, 300).Show ();
		} ) );
		// Sets sceneType to TRAINING before tapStart, and blocks action touches until the gauge
		// scenario re-enables them.
		s.End.Add( new Event( () => {
			Window.Hide(true);
			TutorialFocusIcon.AllClear();
			m_SceneMgr.sceneType = TrainingDef.TrainingSceneType.TRAINING;
			m_SceneMgr.actionCourtWindow.tapStart();
			TrainingAction.bTouchable = false;
		} ) );
		List.Add( s );


		//待ち
		s	= CreateScenario_Timewait( 0.5f );
		// Skips ahead as soon as sceneType returns to CHARACTER_SELECT, in addition to the base
		// half-second wait.
		s.Update.Add( new Event( () => {
			if( m_SceneMgr.sceneType == TrainingDef.TrainingSceneType.CHARACTER_SELECT )
				ToNext(1);
		} ) );
		List.Add( s );

		//「時間が過ぎると」
		{
			// Start records the time and Update compares against it, so the captured variable
			// carries the start time between the two events.
			float	TimeCnt	= 0f;
			s	= CreateScenario_ChangeText( ref Window,
				TutorialMgr.Instance.GetSerifData( TutorialDef.SERIF_CAT.STEP_TRAINING, 5 ) );
			s.Update.Clear();
			s.Start.Add( new Event( () => {
				TimeCnt	= Time.time;
				Window.Show();
			} ) );
			s.Update.Add( new Event( () => {
				// Advances after 9 seconds or on the first click, whichever comes first. For
				// example, a start at t=12.0 advances at t≥21.0.
				if( 9.0f <= Time.time - TimeCnt )
				{
					Window.Hide(false);
					ToNext(1);
				}
				if( Input.GetMouseButtonDown(0) )
				{
					Window.Hide(false);
					ToNext(1);
				}
			} ) );
		}
		List.Add( s );

		{
			//「ゲージで表現される」
			float windowHideBallPosX = 0f;

			// Tween and windowHideBallPosX are filled in Start, because the gauge belongs to the
			// court window.
			UITweener	Tween=null;
			s	= new Scenario();
			s.Start.Add( new Event( () => {
				//DempGaugeのTweenを取得
				Tween	= m_SceneMgr.actionCourtWindow.GetActionGauge().targetTween;
				windowHideBallPosX = Tween.gameObject.transform.localPosition.x;
			} ) );
			s.Update.Add( new Event( () => {
				if( Tween != null )
				{
					// ゲージを回収したので徐々に元の反対の位置に移動していく
					// 画面内に呼び出したものと反対に動くのでどちらがプラスマイナスでも耐えるような式にする
					// そのためにクランプ値も調整
					if( Tween.transform.localPosition.x * windowHideBallPosX < 0)
					{
						Tween.transform.localPosition = Vector3.zero;
						Tween.enabled = false;
						// Returns the gauge to the centre, stops its tween and restores action
						// touches before advancing.
						TrainingAction.bTouchable = true;	//演技タッチボタン

						//	ゲージがリセットされたら次に進める
						ToNext(1);
					}
				}
			} ) );
		}
		List.Add( s );

		//「タップで回収しよう」
		{
			// The label is created at scale zero at local y 61. A click hides it, and the step
			// advances once sceneType reaches CHARACTER_SELECT.
			GameObject	TapLabel=null;
			s	= new Scenario();
			s.Start.Add( new Event( () => {
				TapLabel	= Instantiate( Resources.Load( "Prefab/Tutorial/Dynamic/GaugeTapLabel" ) ) as GameObject;
				TapLabel.transform.parent		= transform;
				TapLabel.transform.localScale	= Vector3.zero;
				TapLabel.transform.localPosition= new Vector3(0,61,0);//ポジションが0,0,0らしくて位置がおかしくなるので手動で調整
			} ) );
			s.Update.Add( new Event( () => {
				if( Input.GetMouseButtonDown(0) && TapLabel != null )
					TapLabel.SetActive (false);
				if( m_SceneMgr.sceneType == TrainingDef.TrainingSceneType.CHARACTER_SELECT ) {
					TrainingAction.bTouchable = true;
					ToNext(1);
				}
			} ) );
		}
		List.Add( s );

		//「演技で得た「特技ゲージ」もトレーニングで使う」
		s	= CreateScenario_ChangeText( ref Window,
			TutorialMgr.Instance.GetSerifData( TutorialDef.SERIF_CAT.STEP_TRAINING, 6 ) );
		s.Start.Add( new Event( () => {
			Window.Show();
			// Moves the window back from the gauge position to the lower position.
			Window.transform.localPosition	= TutorialDef.WINDOW_POS_DOWN;
		} ) );
		List.Add( s );

		//「そのままトレーニングに移ろう」
		s	= CreateScenario_ChangeText( ref Window,
			TutorialMgr.Instance.GetSerifData( TutorialDef.SERIF_CAT.STEP_TRAINING, 7 ) );
		s.End.Add( new Event( () => {
			Window.Hide(true);
		} ) );
		List.Add( s );

		// Shows no dialogue and only waits for the player to reach TRAINING_SELECT.
		s	= new Scenario();
		s.Update.Add( new Event( () => {
			if( m_SceneMgr.sceneType == TrainingDef.TrainingSceneType.TRAINING_SELECT )
				ToNext(1);
		} ) );
		List.Add( s );

		s	= CreateScenario_Picture( PictureScroll.TYPE.TRAINING );
		List.Add( s );
		
		//「トレーニングパートだと」
		s	= CreateScenario_ChangeText( ref Window,
			TutorialMgr.Instance.GetSerifData( TutorialDef.SERIF_CAT.STEP_TRAINING, 8 ) );
		s.Start.Add( new Event( () => {
			// Selects the second training menu entry on the player's behalf before explaining it.
			m_SceneMgr.tapTrainingMenu(m_SceneMgr.fieldWindow.trainingMenuList[1]);
			Window.Show();
		} ) );
		List.Add( s );
		
		//3ターンに1回、選べる
		s	= CreateScenario_ChangeText( ref Window,
			TutorialMgr.Instance.GetSerifData( TutorialDef.SERIF_CAT.STEP_TRAINING, 9 ) );
		s.End.Add( new Event( () => {
			Window.Hide(true);
		} ) );
		List.Add( s );

		//特訓選択画面
		s	= new Scenario();
		s.Start.Add( new Event( () => {
			// Places an arrow and an input block. The battle prep scroll is disabled only when
			// battlePrep exists.
			TutorialFocusIcon.Create( transform, new Vector3(147f,80f,0f), 0, 0 );
			TutorialFocusIcon.CreateBlock( transform, new Vector3( 281f, 368.28f,0f ), new Vector3(1.93f,1.61f,0f), 0 );
			if( m_SceneMgr.battlePrep != null )
			{
				m_SceneMgr.battlePrep.scroll.enabled	= false;
			}
		} ) );
		s.Update.Add( new Event(
			()=>{
				// Clears the focus icons as soon as the team prep screen opens.
				if( m_SceneMgr.sceneType == TrainingDef.TrainingSceneType.BATTLE_PREP_TEAM )
				{
					TutorialFocusIcon.AllClear();
					ToNext(1);
				}
			}
		) );
		List.Add( s );

		s	= new Scenario();
		s.Start.Add( new Event( () => {
			TutorialFocusIcon.Create( transform, new Vector3(171f,-522f,0f), 0 ,0 );
			TutorialFocusIcon.CreateBlock( transform, new Vector3(0,150f,0f),new Vector3(8, 11, 0),0 );
			// Removes the button's existing handlers, then adds GoNextScene followed by
			// tutorialTapBattle, so only these two run, in that order.
			m_SceneMgr.battlePrep.BattleStartBtn.onClick.Clear();
			EventDelegate.Add(m_SceneMgr.battlePrep.BattleStartBtn.onClick,new EventDelegate.Callback( GoNextScene ));
			EventDelegate.Add(m_SceneMgr.battlePrep.BattleStartBtn.onClick,new EventDelegate.Callback( m_SceneMgr.battlePrep.tutorialTapBattle ));

			// The tutorial voices are unloaded at the last scenario.
			TutorialMgr.Instance.UnloadAllVoice();
		} ) );
		List.Add( s );

		return List;
	}
}

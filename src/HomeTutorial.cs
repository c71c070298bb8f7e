/*
 * Runs the home-screen tutorial as an ordered list of scenarios, and the stage passed to the
 * static Play coroutine picks which list. Play stores that stage in a static field, waits until
 * the tutorial manager reports that the stage's voice lines are loaded, and then changes to the
 * home tutorial scene. In that scene, the CreateScenarioList override reads the same static field
 * to build the steps. Each scenario adds Start, Update and End callbacks and moves on with
 * ToNext(1) after a fade, a tween, a window event or a finished choice. The scenarios share the
 * speech window, the Live2D objects and the tweens, and Update drives lip sync on those objects
 * every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#region HomeTutorial.cs

/// <summary>
/// ホーム画面チュートリアル
/// TUTORIAL_HOME
/// </summary>
public class HomeTutorial : TutorialPlayer
{
	/// <summary>
	/// チュートリアルタイプ
	/// </summary>
	public enum TYPE
	{
		/// <summary>
		/// This stage builds the longest list: school selection, the second character sliding in,
		/// and then a handoff through the footer training button.
		/// </summary>
		PRE_TRAINING,		// チュートリアル前処理（育成へ促す）
		/// <summary>
		/// Despite the name, this stage asks for the player name and then moves to the gasha scene.
		/// The school choice itself happens in the PRE_TRAINING list.
		/// </summary>
		SCHOOL_SELECT,		// 出身校選択
		/// <summary>
		/// This stage points the player at the team menu and then at its memory list button.
		/// </summary>
		PRE_MEMORYLIST,		// チュートリアル前処理（チーム編成へ促す）
	}

	/// <summary>
	/// シーンマネージャ
	/// </summary>
	public HomeTutorialMgr m_SceneMgr;

	/// <summary>
	/// ホーム画面オブジェクト郡（進行度によって非表示になるオブジェクト）
	/// </summary>
	public GameObject[] m_HomeObjects;

	/// <summary>
	/// 進行度応じて無効になるコライダー
	/// </summary>
	public BoxCollider[] m_InvalidColliders;

	/// <summary>
	/// At the start of each stage's first scenario this texture is reparented under this object.
	/// </summary>
	public UITexture m_CharaTexture;

	/// <summary>
	/// Live2Dオブジェクト（清水）
	/// </summary>
	private Live2dObject m_Live2DKiyoko;

	/// <summary>
	/// Live2Dオブジェクト（澤村）
	/// </summary>
	private Live2dObject m_Live2DSawa;

	/// <summary>
	/// 清水舞台下移動
	/// </summary>
	private TweenPosition m_TweenKiyoko;

	/// <summary>
	/// 澤村舞台下移動
	/// </summary>
	private TweenPosition m_TweenSawa;

	/// <summary>
	/// 名前入力ウィンドウ
	/// </summary>
	private TutorialNameInput m_NameInputWindow;

	/// <summary>
	/// チュートリアル進行段階
	/// </summary>
	private static TYPE m_Type;

	/// <summary>
	/// 学校決定ウィンドウ
	/// </summary>
	private SchoolButtons m_SchoolButtons;
	/// <summary>
	/// SetMemoryProduction creates this on each call. The school-selection scenario starts its
	/// texture loading when it ends.
	/// </summary>
	CharaGetProduction m_charaGetProduction;

	/// <summary>
	/// Live2dオブジェクトを起動し、2D画面で清水先生と会話を行う
	/// 学校、名前を選択する
	/// </summary>
	public static IEnumerator Play(SceneMgr mgr, TYPE type)
	{
		// 本チュートリアルへ遷移するまでに再生する音声のリストを作成する
		List<TutorialDef.SERIF_CAT> cats = new List<TutorialDef.SERIF_CAT>();
		// The static field carries the stage across the scene change, because the instance in the
		// new scene builds its scenarios later from it.
		m_Type = type;
		switch (m_Type)
		{
			case TYPE.PRE_TRAINING:
				cats.Add(TutorialDef.SERIF_CAT.STEP_PRETRAINING);
				break;

			case TYPE.PRE_MEMORYLIST:
				cats.Add(TutorialDef.SERIF_CAT.STEP_PREMEMORYLIST);
				break;

			case TYPE.SCHOOL_SELECT:
				cats.Add(TutorialDef.SERIF_CAT.STEP_NAME);
				// Only the SCHOOL_SELECT stage clears the team data list, and it does so before
				// the voices load.
				AppMgr.teamDataList.Clear();
				break;
		}

		// 音声の準備ができるまで待つ
		bool bVoiceLoaded = false;
		// The load runs as a coroutine hosted on the tutorial manager and signals completion only
		// through this callback. The local flag captured by the lambda is the handshake that
		// WaitUntil polls each frame.
		TutorialMgr.Instance.StartCoroutine(TutorialMgr.Instance.LoadTutorialVoice(cats, () =>
		{
			bVoiceLoaded = true;
		}));
		yield return new WaitUntil(() => { return bVoiceLoaded; });

		// The scene changes only after the load callback has set the flag.
		mgr.changeScene(SurfDef.Scene.SCENE_HOME_TUTORIAL);
		yield return null;
	}

	/// <summary>
	/// Create the Scenario
	/// </summary>
	protected override List<Scenario> CreateScenarioList()
	{
		// CreateScenario_ShowSerifWindow assigns this local by out, and each
		// CreateScenario_ChangeText call receives it by ref. The lambdas capture the variable
		// itself, so when they run they all see the same window.
		TutorialSerifWindow Window;
		var scenarios = new List<Scenario>();

		// イベント別シナリオ作成
		switch (m_Type)
		{
			case TYPE.PRE_TRAINING:				// チュートリアル前処理（育成へ促す）
				{
					#region シナリオ0: NG背景を表示

					// The window is created with empty serif data and hidden when the scenario
					// starts. It is shown only in this scenario's End, so scenario 1's first line
					// is visible.
					var sc00 = CreateScenario_ShowSerifWindow(out Window, TutorialDef.WINDOW_POS_DOWN, default(TutorialMgr.SerifData), TutorialSerifWindow.TYPE.NO_CHARA, false);
					{
						// Clears any Update handlers the helper registered, so the fade check
						// below alone decides when to advance.
						sc00.Update.Clear();
						sc00.Start.Add(() =>
						{
							Window.Hide(false);

							var SceneMgr = AppMgr.getSceneBaseManager();
							// Paired with the ixheaderEdit(false) and ixfooterEdit(false) calls at
							// the start of scenario 10, after the header and footer slide back in.
							SceneMgr.ixheaderEdit(true);
							SceneMgr.ixfooterEdit(true);

							m_SceneMgr.footer.transform.localPosition = new Vector3(0, -450.0f, 0);

							// 清水先生	Live2dオブジェクトを作成する
							m_Live2DKiyoko = Live2dObject.Create(m_SceneMgr.objNGUIRoot.transform, new Vector3(0.0f, 0.0f, TutorialDef.Home1.LIVE2D_OBJ_POS_Z), 15);
							// 出身校選択ウィンドウの作成
							m_SchoolButtons = SchoolButtons.Create(this.transform, m_SceneMgr);

							// The tap handler gives the character a random motion. It stays
							// registered until onStart is cleared in scenario 10's End.
							EventDelegate.Add(onStart, () =>
							{
								// これもタップしたときに鳴るように
								m_Live2DKiyoko.RandamMotion();
							});

							// DHCから呼び出すときに一緒に来ないための処置
							m_CharaTexture.transform.parent = this.transform;

							// タップ無効のためのプレイヤーネームをヌル指定
							AppMgr.userData.userName = string.Empty;

							// For each listed collider, any TapSound component on it is turned off
							// first, then the collider itself. Unity's bool conversion of the
							// component skips colliders without one.
							foreach (var col in m_InvalidColliders)
							{
								var tapSound = col.GetComponent<TapSound>();
								if (tapSound)
								{
									tapSound.enabled = false;
								}
								col.enabled = false;
							}

							// ヘッダ、フッタ移動
							m_SceneMgr.header.transform.localPosition = new Vector3(-1500f, 0, 0.0f);
							// The header and footer are parked at x -1500. Scenario 10 tweens them
							// from that position back to zero.
							m_SceneMgr.footer.transform.localPosition = new Vector3(-1500f, 0, 0.0f);
						});

						// シーン#2に遷移するとき
						sc00.Update.Add(() =>
						{
							// The first line is held back until the scene fade has finished.
							if (!m_SceneMgr.objFade.isFading)
							{
								// シナリオ[1]へ遷移
								ToNext(1);
							}
						});

						// シナリオの終了時処理
						sc00.End.Add(() =>
						{
							Window.Show();
						});
					}
					scenarios.Add(sc00);

					#endregion

					#region シナリオ1: 吹き出し表示する

					var sc01 = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_PRETRAINING, 0));
					{
						sc01.Start.Add(() =>
						{
						});
					}
					scenarios.Add(sc01);

					#endregion

					#region シナリオ2: 吹き出し表示する

					var sc02 = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_PRETRAINING, 1));
					{
						sc02.Start.Add(() =>
						{
						});
					}
					scenarios.Add(sc02);

					#endregion

					#region シナリオ3: 吹き出し表示する

					var sc03 = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_PRETRAINING, 2));
					{
						sc03.Start.Add(() =>
						{
						});
					}
					scenarios.Add(sc03);

					#endregion

					#region シナリオ4: 学校選択ウィンドウ表示

					var sc04 = new Scenario();
					{
						sc04.Start.Add(() =>
						{
							Window.Hide(true);

							m_SchoolButtons.Show(null);
							var data = TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_NAME, 6);
							m_SchoolButtons.m_ConfirmText.text = data.serif;
							// TryGetValue writes the clip straight into the window's field. When
							// the key is missing, that field is set to null.
							TutorialMgr.Instance.m_VoiceList.TryGetValue(data.voice, out m_SchoolButtons.m_ConfirmVoice);

							// 清水舞台外演出
							m_TweenKiyoko = m_Live2DKiyoko.gameObject.AddComponent<TweenPosition>();
							m_TweenKiyoko.from = Vector3.zero;
							m_TweenKiyoko.to = Vector3.left * TutorialDef.Home1.LIVE2D_OBJ_POS_MOVE;
							m_TweenKiyoko.animationCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
							m_TweenKiyoko.duration = 0.6f;

							EventDelegate.Add(m_SchoolButtons.m_OnSelectFinished, () =>
							{
								m_TweenKiyoko.PlayReverse();
								// 次のシナリオへ遷移
								ToNext(1);
							});
						});
						sc04.End.Add(() =>
						{
							// With bLeader true only one character entry is queued. Its textures
							// start loading on this component.
							SetMemoryProduction(TutorialMgr.Instance.m_SelectSchoolType,true);
							StartCoroutine(m_charaGetProduction.startTextureLoading());
						});
					}
					scenarios.Add(sc04);

					#endregion

					#region シナリオ5: 吹き出し表示する

					var sc05 = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_PRETRAINING, 3));
					{
						sc05.Start.Add(() =>
						{
							// Shows the window again, because scenario 4 hid it.
							Window.Show();
						});
					}
					scenarios.Add(sc05);

					#endregion

					#region シナリオ6: 澤村を表示する

					var sc06 = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_PRETRAINING, 4));
					{
						sc06.Start.Add(() =>
						{
							// 澤村	Live2dオブジェクトを作成する
							m_Live2DSawa = Live2dObject.Create(m_SceneMgr.objNGUIRoot.transform, new Vector3(TutorialDef.Home1.LIVE2D_OBJ_POS_MOVE, 0.0f, TutorialDef.Home1.LIVE2D_OBJ_POS_Z), TutorialDef.Start.m_SchoolDatas[(int)TutorialMgr.Instance.m_SelectSchoolType].charaId);
						});

						sc06.End.Add(() =>
						{
							// 吹き出しウィンドウを隠す
							Window.Hide(false);

							// 清水舞台外演出
							m_TweenKiyoko = m_Live2DKiyoko.gameObject.AddComponent<TweenPosition>();
							m_TweenKiyoko.from = Vector3.zero;
							m_TweenKiyoko.to = Vector3.left * TutorialDef.Home1.LIVE2D_OBJ_POS_MOVE;
							m_TweenKiyoko.animationCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
							m_TweenKiyoko.duration = 0.6f;
							// 澤村舞台内演出
							m_TweenSawa = m_Live2DSawa.gameObject.AddComponent<TweenPosition>();
							m_TweenSawa.from = Vector3.left * -TutorialDef.Home1.LIVE2D_OBJ_POS_MOVE;
							m_TweenSawa.to = Vector3.zero;
							m_TweenSawa.animationCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
							m_TweenSawa.duration = 0.6f;

							// 吹き出しウィンドウの文字色指定の為にここに
							Window.NameLabel.text = TutorialDef.Start.m_SchoolDatas[(int)TutorialMgr.Instance.m_SelectSchoolType].charaName;
						});
					}
					scenarios.Add(sc06);

					#endregion

					#region シナリオ7: 舞台演出

					// Advances only when both tweens from scenario 6's End have reached a factor
					// of 1, that is, both slides are complete.
					var sc07 = new Scenario();
					{
						sc07.Update.Add(() =>
						{
							// 演出終了
							if (m_TweenSawa.tweenFactor >= 1.0f && m_TweenKiyoko.tweenFactor >= 1.0f)
							{
								// シナリオ[1]へ遷移
								ToNext(1);
							}
						});
					}
					scenarios.Add(sc07);

					#endregion

					#region シナリオ8: 吹き出し表示

					var sc08 = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_PRETRAINING, 0));
					{
						sc08.Start.Add(() =>
						{
							AudioClip clip = null;
							// serifNum picks the line and animeNum picks the motion. Both are read
							// from the selected school's entry.
							TutorialMgr.SerifData data = TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_PRETRAINING, TutorialDef.Start.m_SchoolDatas[(int)TutorialMgr.Instance.m_SelectSchoolType].serifNum);
							TutorialMgr.Instance.m_VoiceList.TryGetValue(data.voice, out clip);
							Window.ChangeText(data.serif, clip);
							Window.Show();
							// モーション再生
							m_Live2DSawa.StartMotion(TutorialDef.Start.m_SchoolDatas[(int)TutorialMgr.Instance.m_SelectSchoolType].animeNum, false);
						});

						sc08.End.Add(() =>
						{
							// 吹き出しウィンドウを隠す
							Window.Hide(false);

							// 吹き出しウィンドウの文字色指定の為にここに
							Window.NameLabel.text = "清水 潔子";

							// Both tweens run back toward their from values. Scenario 9 advances
							// when both factors reach 0: the first character is centred again and
							// the second is off to the right.
							m_TweenKiyoko.PlayReverse();
							m_TweenSawa.PlayReverse();
						});
					}
					scenarios.Add(sc08);

					#endregion

					#region シナリオ9: 舞台演出

					var sc09 = new Scenario();
					{
						sc09.Update.Add(() =>
						{
							// 演出終了
							if (m_TweenSawa.tweenFactor <= 0.0f && m_TweenKiyoko.tweenFactor <= 0.0f)
							{
								// シナリオ[1]へ遷移
								ToNext(1);
							}
						});
					}
					scenarios.Add(sc09);

					#endregion

					#region シナリオ10: 吹き出し表示する

					var sc10 = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_PRETRAINING, 16));
					{
						sc10.Start.Add(() =>
						{
							// Header and footer buttons are recoloured by the selected school's
							// integer value.
							m_SceneMgr.header.btnColorChange((int)TutorialMgr.Instance.m_SelectSchoolType);
							m_SceneMgr.footer.btnColorChange((int)TutorialMgr.Instance.m_SelectSchoolType);

							var SceneMgr = AppMgr.getSceneBaseManager();
							SceneMgr.ixheaderEdit(false);
							SceneMgr.ixfooterEdit(false);

							// ヘッダ、フッタフェードイン
							TweenPosition footerTween = m_SceneMgr.footer.gameObject.AddComponent<TweenPosition>();
							// The tweens start from the current local position (x -1500, set in
							// scenario 0) and reach zero in 0.4 seconds.
							footerTween.from = footerTween.transform.localPosition;
							footerTween.to = Vector3.zero;
							footerTween.animationCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
							footerTween.duration = 0.4f;
							TweenPosition headerTween = m_SceneMgr.header.gameObject.AddComponent<TweenPosition>();
							headerTween.from = headerTween.transform.localPosition;
							headerTween.to = Vector3.zero;
							headerTween.animationCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
							headerTween.duration = 0.4f;
							// 吹き出しウィンドウを表示
							Window.Show();
						});

						sc10.End.Add(() =>
						{
							// Once onStart is cleared, taps no longer trigger random motions.
							onStart.Clear();

							// The click list is cleared and given one handler that calls
							// GoTraining and then clears the list again, so only the first tap
							// starts the training tutorial.
							m_SceneMgr.footer.TrainingBtn.onClick.Clear();
							EventDelegate.Add(m_SceneMgr.footer.TrainingBtn.onClick, new EventDelegate.Callback(() =>
							  {
								  GoTraining();
								  m_SceneMgr.footer.TrainingBtn.onClick.Clear();
							  }));

							// UI制限上の関係であかんのよさわ
							m_SceneMgr.header.menuBtn.GetComponent<BoxCollider>().enabled = false;
							m_SceneMgr.header.recoverAPBtn.GetComponent<BoxCollider>().enabled = false;
							m_SceneMgr.header.TicketBtn.GetComponent<BoxCollider>().enabled = false;
							m_SceneMgr.header.presentBtn.GetComponent<BoxCollider>().enabled = false;
							m_SceneMgr.header.CoinRecoverBtn.GetComponent<BoxCollider>().enabled = false;
							m_SceneMgr.footer.HomeBtn.isEnabled = false;
							m_SceneMgr.footer.GuildBtn.isEnabled = false;
							m_SceneMgr.footer.TeamBtn.isEnabled = false;
							m_SceneMgr.footer.LeagueBtn.isEnabled = false;
							m_SceneMgr.footer.GashaBtn.isEnabled = false;
							m_SceneMgr.footer.ShopBtn.isEnabled = false;

							// 吹き出しウィンドウを隠す
							Window.Hide(true);
						});
					}
					scenarios.Add(sc10);

					#endregion

					#region シナリオ11: 育成フレームを表示する

					var sc11 = new Scenario();
					{
						sc11.Start.Add(() =>
						{
							// 育成フレーム
							TutorialFocusIcon.Create(this.transform, TutorialDef.Home1.ICON_POS_TRAINING, 1, TutorialDef.Home1.ICON_ROT_TRAINING);
							TutorialFocusIcon.CreateFrame(this.transform, TutorialDef.Home1.FRAME_POS_TRAINING, 0, 120, 120);

							TutorialMgr.Instance.UnloadAllVoice();
						});

						sc11.End.Add(() =>
						{
						});
					}
					scenarios.Add(sc11);

					#endregion

					#region シナリオ12: （何もしない）アプリ開始からコンティニューの処理でクリアフラグがついているので、初チュートリアルだけ育成をすすめる

					// This final empty scenario has no Update and never advances. The stage is
					// left through the training button handler added in scenario 10.
					var sc12 = new Scenario();
					scenarios.Add(sc12);

					#endregion

					break;
				}

			case TYPE.SCHOOL_SELECT:				// 出身校選択
				{
					#region シナリオ0: NG背景を表示

					var sc00 = new Scenario();
					{
						sc00.Update.Clear();
						sc00.Start.Add(() =>
						{
							// Sets the status to CHECK_NAME as soon as this stage begins, with no
							// completion callback.
							TutorialMgr.Instance.SetStatus(TutorialDef.STATUS.CHECK_NAME, null);

							// 清水先生	Live2dオブジェクトを作成する
							m_Live2DKiyoko = Live2dObject.Create(m_SceneMgr.objNGUIRoot.transform, new Vector3(0.0f, 0.0f, TutorialDef.Home1.LIVE2D_OBJ_POS_Z), 15);

							EventDelegate.Add(onStart, () =>
							{
								// これもタップしたときに鳴るように
								m_Live2DKiyoko.RandamMotion();
							});

							// DHCから呼び出すときに一緒に来ないための処置
							m_CharaTexture.transform.parent = this.transform;

							// タップ無効のためのプレイヤーネームをヌル指定
							AppMgr.userData.userName = string.Empty;

							foreach (var col in m_InvalidColliders)
							{
								var tapSound = col.GetComponent<TapSound>();
								if (tapSound)
								{
									tapSound.enabled = false;
								}
								col.enabled = false;
							}

							// Unlike the other stages, this one also deactivates every object in
							// m_HomeObjects.
							foreach (var obj in m_HomeObjects)
							{
								obj.SetActive(false);
							}

							// ヘッダ、フッタ移動
							m_SceneMgr.header.transform.localPosition = new Vector3(-1500f, 0, 0.0f);
							m_SceneMgr.footer.transform.localPosition = new Vector3(-1500f, 0, 0.0f);
						});

						// シーン#2に遷移するとき
						sc00.Update.Add(() =>
						{
							if (!m_SceneMgr.objFade.isFading)
							{
								// シナリオ[1]へ遷移
								ToNext(1);
							}
						});
					}
					scenarios.Add(sc00);

					#endregion

					// These calls run while the list is being built, not inside a scenario
					// callback, so they take effect before scenario 0 starts.
					var SceneMgr = AppMgr.getSceneBaseManager();
					SceneMgr.ixheaderEdit(true);
					SceneMgr.ixfooterEdit(true);

					#region シナリオ1: 吹き出し表示する

					// In this stage the window is created in scenario 1 with the first name line,
					// not hidden in scenario 0.
					var sc01 = CreateScenario_ShowSerifWindow(out Window, TutorialDef.WINDOW_POS_DOWN, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_NAME, 0), TutorialSerifWindow.TYPE.NO_CHARA, false);
					{
						sc01.Start.Add(() =>
						{
							// 吹き出しウィンドウを表示
							Window.Show();
						});
					}
					scenarios.Add(sc01);

					#endregion

					#region シナリオ2: 吹き出し表示する

					var sc02 = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_NAME, 1));
					{
						// Hides the window so the name input window can take over.
						sc02.End.Add(() =>
						{
							// 吹き出しウィンドウを隠す
							Window.Hide(true);
						});
					}
					scenarios.Add(sc02);

					#endregion

					#region シナリオ3: 名前入力ウィンドウを表示する

					var sc03 = new Scenario();
					{
						sc03.Start.Add(() =>
						{
							// UI制限上の関係であかんのよさわ
							m_SceneMgr.header.menuBtn.GetComponent<BoxCollider>().enabled = false;
							m_SceneMgr.header.recoverAPBtn.GetComponent<BoxCollider>().enabled = false;
							m_SceneMgr.header.TicketBtn.GetComponent<BoxCollider>().enabled = false;
							m_SceneMgr.header.presentBtn.GetComponent<BoxCollider>().enabled = false;
							m_SceneMgr.header.CoinRecoverBtn.GetComponent<BoxCollider>().enabled = false;
							m_SceneMgr.footer.HomeBtn.isEnabled = false;
							m_SceneMgr.footer.GuildBtn.isEnabled = false;
							// Unlike PRE_TRAINING, the training button is disabled here as well.
							m_SceneMgr.footer.TrainingBtn.isEnabled = false;
							m_SceneMgr.footer.TeamBtn.isEnabled = false;
							m_SceneMgr.footer.LeagueBtn.isEnabled = false;
							m_SceneMgr.footer.GashaBtn.isEnabled = false;
							m_SceneMgr.footer.ShopBtn.isEnabled = false;

							// 名前入力ウィンドウ表示
							m_NameInputWindow = TutorialNameInput.Create(this.transform, m_SceneMgr, TutorialDef.DEFAULT_NAME);
							m_NameInputWindow.Show(null);
							var data = TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_NAME, 2);
							m_NameInputWindow.m_ConfirmText = data.serif;
							TutorialMgr.Instance.m_VoiceList.TryGetValue(data.voice, out m_NameInputWindow.m_ConfirmVoice);

							// Advances when input finishes. This scenario's End then hides the
							// input window.
							EventDelegate.Add(m_NameInputWindow.m_OnInputFinished, () =>
							  {
								  // 次のシナリオへ
								  ToNext(1);
							  });
						});
						sc03.End.Add(() =>
						{
							m_NameInputWindow.Hide(null);
						});
					}
					scenarios.Add(sc03);

					#endregion

					#region シナリオ4: 吹き出し表示する

					var sc04 = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_NAME, 9));
					{
						sc04.Start.Add(() =>
						{
							// 吹き出し表示
							Window.Show();

							// Repeats the edit calls made when the list was built, at the moment
							// the last line is shown.
							var baseMgr = AppMgr.getSceneBaseManager();
							baseMgr.ixheaderEdit(true);
							baseMgr.ixfooterEdit(true);
						});
					}
					scenarios.Add(sc04);

					#endregion

					#region シナリオ5: ガシャへ遷移する

					var sc05 = new Scenario();
					{
						sc05.Start.Add(() =>
						{
							// The loading overlay opens first. The status becomes
							// CHECK_PREMEMORYLIST, and only in that call's callback is the gasha
							// started. Once GoGasha reports back, the scene changes to the gasha
							// animation and the voices are unloaded.
							m_SceneMgr.openCircleLoading(0.502f);
							TutorialMgr.Instance.SetStatus(TutorialDef.STATUS.CHECK_PREMEMORYLIST, () =>
							{
								TutorialMgr.Instance.GoGasha(() =>
								{
									m_SceneMgr.changeScene(SurfDef.Scene.SCENE_GASHA_ANIMATION);
									TutorialMgr.Instance.UnloadAllVoice();
								});
							});
						});
					}
					scenarios.Add(sc05);

					#endregion

					break;
				}

			case TYPE.PRE_MEMORYLIST:				// チュートリアル前処理（チーム編成へ促す）
				{
					#region シナリオ0: NG背景を表示

					var sc00 = new Scenario();
					{
						sc00.Start.Add(() =>
						{
							// Sets the status to the same CHECK_PREMEMORYLIST value used at the
							// end of the name stage.
							TutorialMgr.Instance.SetStatus(TutorialDef.STATUS.CHECK_PREMEMORYLIST, null);

							// 清水先生	Live2dオブジェクトを作成する
							m_Live2DKiyoko = Live2dObject.Create(m_SceneMgr.objNGUIRoot.transform, new Vector3(0.0f, 0.0f, TutorialDef.Home1.LIVE2D_OBJ_POS_Z), 15);

							EventDelegate.Add(onStart, () =>
							{
								// これもタップしたときに鳴るように
								m_Live2DKiyoko.RandamMotion();
							});

							// DHCから呼び出すときに一緒に来ないための処置
							m_CharaTexture.transform.parent = this.transform;

							// ヘッダ、フッタ移動
							m_SceneMgr.header.btnColorChange((int)TutorialMgr.Instance.m_SelectSchoolType);
							m_SceneMgr.footer.btnColorChange((int)TutorialMgr.Instance.m_SelectSchoolType);

							// Same collider and tap-sound shutdown as the other stages.
							foreach (var col in m_InvalidColliders)
							{
								var tapSound = col.GetComponent<TapSound>();
								if (tapSound)
								{
									tapSound.enabled = false;
								}
								col.enabled = false;
							}
						});

						// シーン#2に遷移するとき
						sc00.Update.Add(() =>
						{
							if (!m_SceneMgr.objFade.isFading)
							{
								// シナリオ[1]へ遷移
								ToNext(1);
							}
						});
					}
					scenarios.Add(sc00);

					#endregion

					#region シナリオ1: 吹き出し表示する

					var sc01 = CreateScenario_ShowSerifWindow(out Window, TutorialDef.WINDOW_POS_DOWN, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_PREMEMORYLIST, 0), TutorialSerifWindow.TYPE.NO_CHARA, false);
					{
						sc01.Start.Add(() =>
						{
							// 吹き出しウィンドウを表示
							Window.Show();
						});
					}
					scenarios.Add(sc01);

					#endregion

					#region シナリオ2: 吹き出し表示する

					var sc02 = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_PREMEMORYLIST, 1));
					{
						sc02.Start.Add(() =>
						{
							// 吹き出し表示
							Window.Show();
						});

						sc02.End.Add(() =>
						{
							// Once onStart is cleared, taps no longer trigger the character's
							// random motion.
							onStart.Clear();

							// UI制限上の関係であかんのよさわ
							m_SceneMgr.header.menuBtn.GetComponent<BoxCollider>().enabled = false;
							m_SceneMgr.header.recoverAPBtn.GetComponent<BoxCollider>().enabled = false;
							m_SceneMgr.header.TicketBtn.GetComponent<BoxCollider>().enabled = false;
							m_SceneMgr.header.presentBtn.GetComponent<BoxCollider>().enabled = false;
							m_SceneMgr.header.CoinRecoverBtn.GetComponent<BoxCollider>().enabled = false;
							m_SceneMgr.footer.HomeBtn.isEnabled = false;
							m_SceneMgr.footer.GuildBtn.isEnabled = false;
							// TeamBtn is left enabled here, unlike in the other stages, so the
							// team menu can still open.
							m_SceneMgr.footer.TrainingBtn.isEnabled = false;
							m_SceneMgr.footer.LeagueBtn.isEnabled = false;
							m_SceneMgr.footer.GashaBtn.isEnabled = false;
							m_SceneMgr.footer.ShopBtn.isEnabled = false;

							// 同じくあかんよさわ
							ButtonGray(m_SceneMgr.footer.TeamMenu.TeamOrganizeBtn);
							ButtonGray(m_SceneMgr.footer.TeamMenu.MemberListBtn);
							ButtonGray(m_SceneMgr.footer.TeamMenu.MemoryMixBtn);
							ButtonGray(m_SceneMgr.footer.TeamMenu.CloseBtn);

							// 吹き出しウィンドウを隠す
							Window.Hide(true);
						});
					}
					scenarios.Add(sc02);

					#endregion

					#region シナリオ3: 編成フレームを表示し認識させる

					var sc03 = new Scenario();
					{
						sc03.Start.Add(() =>
						{
							// 編成フレーム
							TutorialFocusIcon.Create(this.transform, TutorialDef.Home1.ICON_POS_TEAM, 1, TutorialDef.Home1.ICON_ROT_TRAINING);
							TutorialFocusIcon.CreateFrame(this.transform, TutorialDef.Home1.FRAME_POS_TEAM, 0, 120, 120);
						});

						// Advances once the team menu's object is active in the hierarchy.
						sc03.Update.Add(() =>
						{
							// 編成画面フッタにフォーカスが当たったときに認識
							if (m_SceneMgr.footer.TeamMenu.gameObject.activeInHierarchy)
							{
								ToNext(1);
							}
						});

						sc03.End.Add(() =>
						{
							// Removes the team icon and frame before scenario 4 places the
							// memory-list icon.
							TutorialFocusIcon.AllClear();
						});
					}
					scenarios.Add(sc03);

					#endregion

					#region シナリオ4: メモリーリストへ誘導する

					var sc04 = new Scenario();
					{
						sc04.Start.Add(() =>
						{
							// メモリーリスト
							TutorialFocusIcon.Create(this.transform, TutorialDef.Home1.ICON_POS_MEMORYLIST, 0, 0f);

							TutorialMgr.Instance.UnloadAllVoice();

							// The same self-clearing one-shot click pattern as the training
							// button: the first tap starts the memory list tutorial and empties
							// the list.
							m_SceneMgr.footer.TeamMenu.MemoryListBtn.onClick.Clear();
							EventDelegate.Add(m_SceneMgr.footer.TeamMenu.MemoryListBtn.onClick, new EventDelegate.Callback(() =>
							  {
								  GoMemoryList();
								  m_SceneMgr.footer.TeamMenu.MemoryListBtn.onClick.Clear();
							  }));
						});
					}
					scenarios.Add(sc04);

					#endregion

					break;
				}
		}

		return scenarios;
	}

	/// <summary>
	/// Creates a new production on this GameObject and replaces the field on each call. Without
	/// bLeader, five entries are queued (first, second, third, fifth and sixth); with bLeader, only
	/// the fourth is queued. Both branches switch on TutorialMgr.Instance.m_SelectSchoolType.
	/// </summary>
	private void SetMemoryProduction(TutorialDef.SCHOOL_TYPE type,bool bLeader = false)
	{
		m_charaGetProduction = CharaGetProduction.createInstance(this.gameObject, m_SceneMgr);
        if(!bLeader)
		{
			switch (TutorialMgr.Instance.m_SelectSchoolType)
			{
				// The default label is stacked on the first school case, so any unlisted school
				// value gets that school's entries.
				default:
				case TutorialDef.SCHOOL_TYPE.KARASUNO:
					m_charaGetProduction.addProductionIDTutorial(TutorialDef.Start.KARASNO_CHARA_FAST, TutorialDef.Start.KARASNO_MEMORY_FAST, MemoryDef.MemoryDirection.VERTICAL);
					m_charaGetProduction.addProductionIDTutorial(TutorialDef.Start.KARASNO_CHARA_SECOND, TutorialDef.Start.KARASNO_MEMORY_SECOND, MemoryDef.MemoryDirection.VERTICAL);
					m_charaGetProduction.addProductionIDTutorial(TutorialDef.Start.KARASNO_CHARA_THIRD, TutorialDef.Start.KARASNO_MEMORY_THIRD, MemoryDef.MemoryDirection.VERTICAL);
					m_charaGetProduction.addProductionIDTutorial(TutorialDef.Start.KARASNO_CHARA_FIFTH, TutorialDef.Start.KARASNO_MEMORY_FIFTH, MemoryDef.MemoryDirection.VERTICAL);
					m_charaGetProduction.addProductionIDTutorial(TutorialDef.Start.KARASNO_CHARA_SIXTH, TutorialDef.Start.KARASNO_MEMORY_SIXTH, MemoryDef.MemoryDirection.VERTICAL);
					break;

				case TutorialDef.SCHOOL_TYPE.NEKOMA:
					m_charaGetProduction.addProductionIDTutorial(TutorialDef.Start.NEKOMA_CHARA_FAST, TutorialDef.Start.NEKOMA_MEMORY_FAST, MemoryDef.MemoryDirection.VERTICAL);
					m_charaGetProduction.addProductionIDTutorial(TutorialDef.Start.NEKOMA_CHARA_SECOND, TutorialDef.Start.NEKOMA_MEMORY_SECOND, MemoryDef.MemoryDirection.VERTICAL);
					m_charaGetProduction.addProductionIDTutorial(TutorialDef.Start.NEKOMA_CHARA_THIRD, TutorialDef.Start.NEKOMA_MEMORY_THIRD, MemoryDef.MemoryDirection.VERTICAL);
					m_charaGetProduction.addProductionIDTutorial(TutorialDef.Start.NEKOMA_CHARA_FIFTH, TutorialDef.Start.NEKOMA_MEMORY_FIFTH, MemoryDef.MemoryDirection.VERTICAL);
					m_charaGetProduction.addProductionIDTutorial(TutorialDef.Start.NEKOMA_CHARA_SIXTH, TutorialDef.Start.NEKOMA_MEMORY_SIXTH, MemoryDef.MemoryDirection.VERTICAL);
					break;

				case TutorialDef.SCHOOL_TYPE.AOBA:
					m_charaGetProduction.addProductionIDTutorial(TutorialDef.Start.AOBA_CHARA_FAST, TutorialDef.Start.AOBA_MEMORY_FAST, MemoryDef.MemoryDirection.VERTICAL);
					m_charaGetProduction.addProductionIDTutorial(TutorialDef.Start.AOBA_CHARA_SECOND, TutorialDef.Start.AOBA_MEMORY_SECOND, MemoryDef.MemoryDirection.VERTICAL);
					m_charaGetProduction.addProductionIDTutorial(TutorialDef.Start.AOBA_CHARA_THIRD, TutorialDef.Start.AOBA_MEMORY_THIRD, MemoryDef.MemoryDirection.VERTICAL);
					m_charaGetProduction.addProductionIDTutorial(TutorialDef.Start.AOBA_CHARA_FIFTH, TutorialDef.Start.AOBA_MEMORY_FIFTH, MemoryDef.MemoryDirection.VERTICAL);
					m_charaGetProduction.addProductionIDTutorial(TutorialDef.Start.AOBA_CHARA_SIXTH, TutorialDef.Start.AOBA_MEMORY_SIXTH, MemoryDef.MemoryDirection.VERTICAL);
					break;
			}
		}
		else
		{
			switch (TutorialMgr.Instance.m_SelectSchoolType)
			{
			default:
			case TutorialDef.SCHOOL_TYPE.KARASUNO:
				m_charaGetProduction.addProductionIDTutorial(TutorialDef.Start.KARASNO_CHARA_FOURTH, TutorialDef.Start.KARASNO_MEMORY_FOURTH, MemoryDef.MemoryDirection.VERTICAL);
				break;

			case TutorialDef.SCHOOL_TYPE.NEKOMA:
				m_charaGetProduction.addProductionIDTutorial(TutorialDef.Start.NEKOMA_CHARA_FOURTH, TutorialDef.Start.NEKOMA_MEMORY_FOURTH, MemoryDef.MemoryDirection.VERTICAL);
				break;

			case TutorialDef.SCHOOL_TYPE.AOBA:
				m_charaGetProduction.addProductionIDTutorial(TutorialDef.Start.AOBA_CHARA_FOURTH, TutorialDef.Start.AOBA_MEMORY_FOURTH, MemoryDef.MemoryDirection.VERTICAL);
				break;
			}
		}
	}

	#region swaeetch ingu

	/// <summary>
	/// Update.
	/// </summary>
	public void Update()
	{
		// Runs the base player's update first, then the per-frame lip sync.
		base.Update();

		// ライブ2Dまだー？
		var model = m_Live2DKiyoko.GetModel();
		// The model can be null until the Live2D object has one. While it exists, lip sync is
		// enabled and fed from the voice audio source with 0.5f every frame.
		if (model != null)
		{
			model.lipSyncFlag = true;
			model.SetLipValue(m_SceneMgr.objSound.VOsource, 0.5f);
		}

		// ライブ2Dまだー？
		if (m_Live2DSawa != null)
		{
			// The second object exists only after PRE_TRAINING scenario 6 creates it, which is why
			// it is null-checked.
			var model2 = m_Live2DSawa.GetModel();
			if (model2 != null)
			{
				model2.lipSyncFlag = true;
				model2.SetLipValue(m_SceneMgr.objSound.VOsource, 0.5f);
			}
		}
	}

	/// <summary>
	/// Starts this instance.
	/// </summary>
	public void Start()
	{
		// If the tutorial is already cleared, the object is destroyed and base.Start is skipped.
		// Unity defers the destroy to the end of the frame.
		if (TutorialMgr.Instance.isCleared())
		{
			Destroy(gameObject);
			return;
		}

		base.Start();
	}

	/// <summary>
	/// 育成へのリンク先
	/// </summary>
	public void GoTraining()
	{
		// クリック無効
		m_SceneMgr.openCircleLoading(0.502f);
		// The training tutorial coroutine is hosted on the tutorial manager, so its lifetime does
		// not depend on this component.
		TutorialMgr.Instance.StartCoroutine(TrainingTutorial.Play(m_SceneMgr));
	}

	/// <summary>
	/// メモリーリストへのリンク先
	/// </summary>
	public void GoMemoryList()
	{
		// クリック無効
		m_SceneMgr.openCircleLoading(0.502f);
		// Like GoTraining, this opens the loading overlay and runs the next tutorial's coroutine
		// on the tutorial manager.
		TutorialMgr.Instance.StartCoroutine(MemoryListTutorial.Play(m_SceneMgr));
	}

	#endregion
}

#endregion

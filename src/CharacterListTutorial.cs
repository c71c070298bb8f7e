/*
 * Runs the character-list tutorial. The static Play coroutine sends two web requests, one for
 * memory data and one for deck data. It waits for the tutorial voice data and for both callbacks
 * to set their static flags, then switches to the character list scene. When the scene object
 * starts, it destroys itself if the tutorial is already cleared. Otherwise it builds a scenario
 * list that recolors the header and footer, shows a dialog window, disables navigation buttons and
 * leaves tappable only the characters that match the highest-rarity memory.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チュートリアル用 キャラ一覧シーン
/// </summary>
public class CharacterListTutorial : TutorialPlayer
{
	public CharacterListMgr m_SceneMgr;

	public UIGrid m_CharacterGrid;

	// ロード完了フラグ
	private static bool m_isCharacterLoaded = false;
	/// <summary>
	/// These are set by the static web callbacks, and Play polls them. They are static so that the
	/// static callbacks can reach them.
	/// </summary>
	private static bool m_isMemoryLoaded = false;

    /// <summary>
    /// チュートリアル再生
    /// </summary>
    /// <param name="mgr"></param>
    /// <returns></returns>
    public static IEnumerator Play(SceneMgr mgr)
	{
		// 通信用データをセット
		SetTutorialData();

		// 会話データのロード待ち
		List<TutorialDef.SERIF_CAT> cats = new List<TutorialDef.SERIF_CAT>();
		cats.Add(TutorialDef.SERIF_CAT.STEP_MEMBERLIST);
		cats.Add(TutorialDef.SERIF_CAT.STEP_CHARADETAIL);
		// The web requests are already in flight, so their responses may arrive while this voice
		// load is awaited.
		yield return TutorialMgr.Instance.LoadTutorialVoice(cats);

		// 通信データのロード待ち
		yield return new WaitUntil(() =>
		{
			// Both callbacks must have run before the scene changes, but they may finish in either
			// order.
			return m_isCharacterLoaded && m_isMemoryLoaded;
		});

		// シーンを切り替える
		mgr.changeScene(SurfDef.Scene.SCENE_CHARACTER_LIST);

		yield return null;
	}

	/// <summary>
	/// チュートリアルで使用するデータを取得する
	/// </summary>
	static void SetTutorialData()
	{

		WWWForm memoryForm = new WWWForm();
		string memoryApiStr = AppMgr.GetWebServerApiAddr() + "memory/list";
		// Both requests are sent with empty forms. Each response is handled by its own callback in
		// whatever order it arrives.
		TutorialMgr.Instance.webClient.callWebApi(memoryApiStr, CallBackMemory, memoryForm);

		WWWForm charaForm = new WWWForm();
		string charaApiStr = AppMgr.GetWebServerApiAddr() + "deck/list";
		TutorialMgr.Instance.webClient.callWebApi(charaApiStr, CallBackChara, charaForm);
	}

	static void CallBackChara(string text)
	{
		// The lists are emptied before parsing so that entries from an earlier load do not stay
		// next to the new ones.
		AppMgr.teamDataList.Clear();
		AppMgr.charaDataList.Clear();

		TitleMgr.ParseCallBackDeck(text);

		AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "m_isCharacterLoaded = true");
		m_isCharacterLoaded = true;
	}

	static void CallBackMemory(string text)
	{
		AppMgr.memoryDataList.Clear();

		TitleMgr.webCallBackMemory(text);

		AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "m_isMemoryLoaded = true");
		m_isMemoryLoaded = true;
	}

	public void Start()
	{
		if (TutorialMgr.Instance.isCleared())
		{
			// The tutorial is already cleared, so this player object is removed and base.Start
			// never runs any scenario.
			DestroyObject(gameObject);
			return;
		}

		// シナリオ開始
		base.Start();
	}

	/// <summary>
	/// シナリオの作成
	/// </summary>
	protected override List<TutorialPlayer.Scenario> CreateScenarioList()
	{
		List<Scenario> ret = new List<Scenario>();

		TutorialSerifWindow Window;

		// 共通ステップ==================================================
		Scenario scenario = new Scenario();
		// 操作ボタンをセット
		scenario.Update.Clear();
		scenario.Start.Add(new Event(() =>
		{
			// ヘッダーのボタン色変更
			m_SceneMgr.header.btnColorChange((int)TutorialMgr.Instance.m_SelectSchoolType);

			// フッターのボタン色変更
			m_SceneMgr.footer.btnColorChange((int)TutorialMgr.Instance.m_SelectSchoolType);

			// ステータス変更
			TutorialMgr.Instance.SetStatus(TutorialDef.STATUS.CHECK_MEMBERLIST);
		}));
		// This runs every update and moves to the next scenario only once the scene fade has
		// finished.
		scenario.Update.Add(new Event(() =>
		{
			// フェード中は終了
			if (m_SceneMgr.objFade.isFading == true) { return; }

			ToNext();
		}));
		ret.Add(scenario);

		// 会話ウィンドウ表示
		scenario = CreateScenario_ShowSerifWindow(
			out Window,
			TutorialDef.WINDOW_POS_DOWN,
			TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_MEMBERLIST, 0),
			TutorialSerifWindow.TYPE.CHARA,
			false
			);
		scenario.Start.Add(new Event(() =>
		{
			// 会話ウィンドウ表示
			Window.Show();
		}));
		ret.Add(scenario);

		// メモリー選択なし、メモリー選択
		scenario = CreateScenario_ChangeText(
			ref Window,
			TutorialMgr.Instance.GetSerifData(TutorialDef.SERIF_CAT.STEP_MEMBERLIST, 1));
		scenario.Start.Add(new Event(() =>
		{
			// 操作ボタンを選択不可にする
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

			// 最大レアメモリを取得
			MemoryData maxRarityMemory = null;
			// The strict less-than means a tie keeps the first memory found. For example, with
			// rarities 3, 5, 5, the first memory of rarity 5 is chosen. An empty list leaves the
			// result null.
			foreach (MemoryData memory in AppMgr.memoryDataList.Values)
			{
				if ((maxRarityMemory == null) || (maxRarityMemory.rarity < memory.rarity))
				{
					maxRarityMemory = memory;
				}
			}

			// メモリー選択
			// 誘導
			TutorialFocusIcon.CreateBlock(this.transform, new Vector3(286.5f, 477.12f, 0), new Vector3(1.750f, 1.290f, 1.0f), 0);

			// キャラ設定
			foreach (Transform c_trans in m_CharacterGrid.transform)
			{
				// キャラデータを取得
				CharaData data = c_trans.GetComponent<CharacterIcon>().charaData;

				// コライダーを非表示
				c_trans.GetComponent<BoxCollider>().enabled = false;
				// Every icon is disabled first. Only the character whose master ID matches the
				// chosen memory's first set character is re-enabled below.
				Destroy(c_trans.GetComponent<UIButtonLongTap>());  // ロングタップを無効化

				// 最大レアメモリを所持しているキャラのみ選択可能
				if (maxRarityMemory.setCharaId1 == data.masterCharaId)
				{
					// コライダーを表示
					c_trans.GetComponent<BoxCollider>().enabled = true;

					// メモリー装備解除
					foreach (int memoryId in AppMgr.charaDataList[data.userCharaId].MemoryIDList)
					{
						// A zero ID is skipped. Each other memory is marked unequipped, and the
						// list is then cleared, so the character ends with no memories equipped.
						if (memoryId == 0) { continue; }
						AppMgr.memoryDataList[memoryId].isEquipment = false;
					}
					AppMgr.charaDataList[data.userCharaId].MemoryIDList.Clear();

					TutorialFocusIcon icon = TutorialFocusIcon.Create(this.transform, Vector3.zero, 0);
					icon.transform.position = c_trans.transform.position;
					// The focus icon is placed at the character icon's world position, then
					// shifted by a fixed offset in local space.
					icon.transform.localPosition += TutorialDef.StepMemoryMix.MEMORY_ICON_OFFSET;
				}
			}
		}));
		// The window is hidden when this step ends.
		scenario.End.Add(new Event(() =>
		{
			// 非表示は状態を維持する
			Window.Hide();
		}));
		ret.Add(scenario);

		scenario = new Scenario();
		// Nothing in this final scenario calls ToNext, so the tutorial stays on this step.
		scenario.Update.Add(new Event(() =>
		{
		}));
		ret.Add(scenario);

		return ret;
	}
}

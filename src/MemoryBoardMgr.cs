/*
 * Runs the cork-board scene: it loads the board from the server, builds show/hide tweens, and
 * switches between sub-modes (top, view, edit, ranking, like history, rewards, present box) by
 * showing exactly the windows that match the current SCENE_TYPE. ChangeSceneType is the central
 * switch: it hides every window that doesn't belong to the new type, opens the one that does, and
 * retitles the header. The static atherUserId, sceneHistory and nextSceneType survive a reload of
 * this same scene, and that is how back navigation between boards returns to an earlier board and
 * mode. EndScene resets them when leaving for any other scene.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MemoryBoardMgr : SceneMgr {
	private const string LIKE_MSG = "いいね！しました。";
	/// <summary>
	/// The order of these members is also the order of hederTitle, because titles are looked up by
	/// (int)type.
	/// </summary>
	public enum SCENE_TYPE
	{
		TOP,
		VIEW,
		EDIT,
		RANKING,
		HISTORY,
		REWARD,
		MEMORY_DETAIL,
		PRESENT_BOX
	}

	/// <summary>
	/// A value of -1 (or any negative) means the player's own board, and zero or more means another
	/// user's board. Start uses this to choose which buttons to show.
	/// </summary>
	public static long atherUserId = -1;
	public static string BACK_NAME = "コルクボード";

	public struct HistoryData
	{
		public long userId;
		public SCENE_TYPE sceneType;
		public HistoryData(long id, SCENE_TYPE type)
		{
			userId = id;
			sceneType = type;
		}
	}
	/// <summary>
	/// tapBackKey pops entries from this stack to reopen an earlier board in its saved mode.
	/// </summary>
	public static Stack<HistoryData> sceneHistory = new Stack<HistoryData>();

	public SCENE_TYPE preSceneType = SCENE_TYPE.TOP;
	public SCENE_TYPE sceneType = SCENE_TYPE.TOP;
	/// <summary>
	/// Set before reloading this scene; Start applies it once the board data arrives, then resets
	/// it to TOP.
	/// </summary>
	public static SCENE_TYPE nextSceneType = SCENE_TYPE.TOP;

	public UIButton editButton;
	public UIButton likeButton;

	public TweenWindow	 viweModeTween;

	public BoardLikeStatus status;
	public BoardLikeRankingWindow rankingWindow;
	public BoardLikeHistoryWindow historyWindow;
	public TweenWindow rewardWindow;
	public UITable rewardTable;
	public UIScrollView rewardScrollView;



	/// <summary>
	/// Eight titles for the eight SCENE_TYPE members, indexed by (int)type. Adding an enum member
	/// without adding a title here would throw on lookup.
	/// </summary>
	string[] hederTitle = new string[]{
		"コルクボード",
		"コルクボード",
		"コルクボード",
		"ランキング",
		"いいね！履歴",
		"ランキング報酬一覧",
		string.Empty,
		"プレゼント",
	};

	MemoryBoard board = null;
	MemoryBoardEditor editor = null;

	protected override void Start()
	{
		base.Start();
		// Viewモード中にアニメーションするもの

		{
			// The header slides in from y=300 and the footer from y=-300, each over 0.25s,
			// whenever viweModeTween is shown.
			TweenPosition tween = header.gameObject.AddComponent<TweenPosition>();
			tween.animationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
			tween.from = new Vector3(0, 300, 0);
			tween.duration = 0.25f;
			tween.to = Vector3.zero;
			tween.enabled = false;
			viweModeTween.ShowTweens.Add(tween);
		}
		{
			TweenPosition tween = footer.gameObject.AddComponent<TweenPosition>();
			tween.animationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
			tween.from = new Vector3(0, -300, 0);
			tween.duration = 0.25f;
			tween.to = Vector3.zero;
			tween.enabled = false;
			viweModeTween.ShowTweens.Add(tween);
		}

		// メモリーボードを作る
		AppMgr.callMemoryBoardList(this.webClient, ()=>
			{
				// Only the first board in the list is used, because the loop ends with break.
				foreach( var data in AppMgr.memoryBoardDataList.Values )
				{
					// The edit flag comes from editButton's active state at the moment this
					// callback runs, and the branch below Start sets that state.
					board = MemoryBoard.Create(this.objNGUIRoot.transform, data, editButton.gameObject.activeSelf);
					status.rank = data.rank;
					status.likeCount = data.likeCount;
					status.dailyUseLike = data.dailyUseLike;
					status.OnValidate();

					viweModeTween.ShowTweens.Add(board.boardNameEditButtonTween);


					// アルファを遷移するものにいれておく
					foreach (var tween in viweModeTween.ShowTweens.ToArray())
					{
						TweenAlpha alpha = tween.gameObject.AddComponent<TweenAlpha>();
						alpha.animationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
						alpha.from = 0;
						alpha.duration = 0.25f;
						alpha.to = 1;
						alpha.enabled = false;
						viweModeTween.ShowTweens.Add(alpha);
					}

					// 表示に時、ボードをスライドして出す
					{
						// The board slides in from x=-1025 and is registered with rankingWindow's
						// hide tweens rather than viweModeTween's.
						TweenPosition tween = board.gameObject.AddComponent<TweenPosition>();
						tween.animationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
						tween.from = new Vector3(-1025, 0, 0);
						tween.duration = 0.25f;
						tween.to = Vector3.zero;
						tween.enabled = false;
						rankingWindow.HideTweens.Add(tween);
					}
					break;
				}

				// Restores the mode saved by tapBackKey only after the board exists, because modes
				// such as EDIT need `board`.
				if(nextSceneType != SCENE_TYPE.TOP)
				{
					ChangeSceneType(nextSceneType);
					nextSceneType = SCENE_TYPE.TOP;
				}

				// Loading is cleared only once the board list callback has run.
				isNextLoading = false;
			}, atherUserId);


		// ひとのボードか切り替え
		if( atherUserId >= 0 )
		{
			likeButton.gameObject.SetActive(true);
			editButton.gameObject.SetActive(false);
		}
		else
		{
			historyWindow.callGetLikeHistory(this.webClient, AppMgr.userData.userID, null);
			likeButton.gameObject.SetActive(false);
			editButton.gameObject.SetActive(true);
		}

		callGetRewardList(webClient);

		{
			if (header)
			{
				// ヘッダーの戻るボタンに関数を登録
				header.setBackKey(tapBackKey, BACK_NAME);
				EventDelegate.Set(header.presentBtn.onClick, pushPresentBoxBtn);
				header.presentBox.NoPresentPopUpCloseEvent = presentNoPopupCloseEvent;
			}
		}

	}

	/// <summary>
	/// preSceneType always records the type that was active before this call.
	/// </summary>
	private void ChangeSceneType(SCENE_TYPE type)
	{
		preSceneType = sceneType;
		sceneType = type;

		// エディターが表示中でタイプがエディットモードじゃない時
		if( editor != null && editor.isShow && type != SCENE_TYPE.EDIT )
		{
			editor.Hide();
		}

		// ビューモードじゃない
		if( !viweModeTween.isShow && type != SCENE_TYPE.VIEW )
		{
			viweModeTween.Show();
		}

		// ランキング
		if( rankingWindow.isShow && type != SCENE_TYPE.RANKING )
		{
			rankingWindow.Hide();
		}

		// 履歴
		if( historyWindow.isShow && type != SCENE_TYPE.HISTORY )
		{
			historyWindow.Hide();
		}

		// 報酬一覧
		if( rewardWindow.isShow && type != SCENE_TYPE.REWARD )
		{
			rewardWindow.Hide();
		}

		switch(type)
		{
		case SCENE_TYPE.TOP:
			break;
		case SCENE_TYPE.EDIT:
			// 初めてエディターを開ける時
			if( editor == null )
			{
				List<MasterDataItem> pin_bg_list = new List<MasterDataItem>();
				List<MasterDataItem> board_bg_list = new List<MasterDataItem>();

				foreach (var item in AppMgr.itemMasterDataDictionary)
				{
					if (AppMgr.userData.itemValueList.ContainsKey (item.Key) == true)
					{
						if (AppMgr.userData.itemValueList [item.Key] > 0)
						{
							switch(item.Value.itemType)
							{
							case MasterDataItem.ItemType.BOARD_PIN:
								pin_bg_list.Add(item.Value);
								break;
							case MasterDataItem.ItemType.BOARD_BG:
								board_bg_list.Add(item.Value);
								break;
							}
						}
					}
			
				}
				editor = MemoryBoardEditor.Create(board, AppMgr.memoryDataList, pin_bg_list, board_bg_list);
			}
			editor.Show();
			break;
		case SCENE_TYPE.VIEW:
			viweModeTween.Hide();

			break;
		case SCENE_TYPE.RANKING:
			rankingWindow.Show();
			break;
		case SCENE_TYPE.HISTORY:
			// 他の人の場合
			if( atherUserId >= 0 )
			{
				// 履歴情報の取得
				historyWindow.callGetLikeHistory(this.webClient, atherUserId, ()=>
					{
						historyWindow.Show();
					});
			}
			else
			{
				historyWindow.Show();
			}
			break;
		case SCENE_TYPE.REWARD:
			rewardWindow.Show();
			break;
		}

		// Runs for every type, TOP included, so the header title always follows the current mode.
		header.startBackKey(hederTitle[(int)type]);
	}

	// エディットモードに遷移する(ずさんな実装)
	public void ToEditorMode()
	{
		if( sceneType == SCENE_TYPE.TOP )
		{
			ChangeSceneType(MemoryBoardMgr.SCENE_TYPE.EDIT);
		}
	}

	void Update () {
	
	}

	public void tapViweButton()
	{
		// もしトップならビューモードに切り替え
		if( sceneType == SCENE_TYPE.TOP )
		{
			ChangeSceneType(MemoryBoardMgr.SCENE_TYPE.VIEW);
		}
		// もしビューモードならトップに切り替え
		else if( sceneType == SCENE_TYPE.VIEW )
		{
			ChangeSceneType(MemoryBoardMgr.SCENE_TYPE.TOP);
		}
	}

	public void tapRankingButton()
	{
		if( sceneType == SCENE_TYPE.TOP )
		{
			ChangeSceneType(MemoryBoardMgr.SCENE_TYPE.RANKING);
		}
	}

	public void tapLikeHistoryButton()
	{
		if( sceneType == SCENE_TYPE.TOP )
		{
			ChangeSceneType(MemoryBoardMgr.SCENE_TYPE.HISTORY);
		}
	}

	/// <summary>
	/// Rewards can be opened only from the ranking screen, and back returns to RANKING.
	/// </summary>
	public void tapRewadButton()
	{
		if( sceneType == SCENE_TYPE.RANKING )
		{
			ChangeSceneType(MemoryBoardMgr.SCENE_TYPE.REWARD);
		}
	}

	public void tapLikeButton()
	{
		if( sceneType != SCENE_TYPE.TOP )
		{
			return;
		}

		// 他の人じゃない時も無理
		if( atherUserId <= 0 )
		{
			return;
		}

		WWWForm form = new WWWForm();
		form.AddField("target_user_id", atherUserId.ToString());

		webClient.callWebApi(AppMgr.GetWebServerApiAddr () + "board/list/like", webCallBackLike, form);
		this.openCircleLoading(0.502f);
	}

	public void webCallBackLike(string text)
	{
		hideCircleLoading();
		// The daily limits are read before success_flag is checked, so both success and failure
		// replies must contain daily_like_count and use_like_count. A reply without success_flag
		// takes the success branch.
		var dictionary = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;

		// 返ってきたjsonデータをチェック
		BoardLikeStatus.dailyMaxLikeCount = Convert.ToInt32(dictionary["daily_like_count"]);
		status.dailyUseLike = Convert.ToInt32(dictionary["use_like_count"]);

		if( dictionary.ContainsKey("success_flag") && (bool)dictionary["success_flag"] != true )
		{
			// メッセージボックス表示
			MessageBox mb = MessageBox.Create (this.objNGUIRoot.transform,MessageBoxDef.MessageBoxType.OK, (string)dictionary["message"], "確認", true);
			mb.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, new EventDelegate.Callback( 
				()=>{
					mb.hideAnimation();
				}
			));
		}
		else
		{
			MessageBox mb = MessageBox.Create (this.objNGUIRoot.transform,MessageBoxDef.MessageBoxType.OK, (string)dictionary["message"], "確認", true);
			mb.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, new EventDelegate.Callback( 
				()=>{
					mb.hideAnimation();
				}
			));
			// Only a success increments the like count shown locally. For example, 4 becomes 5 and
			// OnValidate refreshes the display.
			status.likeCount++;

			status.OnValidate();
		}

	}

	public void callGetRewardList(WebClient webClient)
	{
		WWWForm form = new WWWForm ();
		webClient.callWebApi (AppMgr.GetWebServerApiAddr () + "board/list/getreward", webCallGetRewardList, form);
	}

	public void webCallGetRewardList(string text)
	{
		var dictionary = MiniJSON.Json.Deserialize (text) as Dictionary<string, object>;
		setRewardData (dictionary);
	}

	public void setRewardData(Dictionary<string, object> jsonData)
	{
		LeagueRewardData rewardData = new LeagueRewardData ();

		if (jsonData.ContainsKey ("reward_list")) {

			IList items = (IList)jsonData ["reward_list"];

			foreach (IDictionary item in items) {
				LeagueRewardItemData rewardItemData = new LeagueRewardItemData ();
				int RankHead = Convert.ToInt32(item ["rank_head"]);
				// rank_buttom is converted as Int64 and then cast to int.
				int RankButtom = (int)Convert.ToInt64(item ["rank_buttom"]);
				rewardItemData.itemId = Convert.ToInt32 (item ["reward_item_id"]);
				rewardItemData.rewardType = (LeagueRewardItemData.RewardType)Convert.ToInt32(item ["reward_type"]);
				rewardItemData.value = Convert.ToInt32 (item ["reward_value"]);

				if ( item ["reward_memory_data"] != null ) {

					IDictionary memoryData = (IDictionary)item ["reward_memory_data"];
					rewardItemData.memoryData.setRewardJsonData (memoryData);
				}

				rewardData.addRewardData(RankHead, RankButtom, rewardItemData);
			}
		}

		// Ranks are sorted before the rows are created, so the table order follows sortData. With
		// no reward_list the table is only repositioned.
		rewardData.sortData ();

		foreach (LeagueRewardRankData rank in rewardData.rewardRankList) {
			LeagueRewardBorad board = LeagueRewardBorad.createInstance (rewardTable.transform);
			board.setInfo (rank, 0);
		}

		rewardTable.Reposition ();
		rewardScrollView.ResetPosition ();
	}

	public void tapBackKey()
	{
		switch (sceneType)
		{
		case SCENE_TYPE.TOP:
			{
				// 履歴がスタックされていたら
				if( sceneHistory.Count > 0 )
				{
					HistoryData data = sceneHistory.Pop();
					MemoryBoardMgr.nextSceneType = data.sceneType;
					atherUserId = data.userId;
					changeScene(SurfDef.Scene.SCENE_MEMORY_BOARD);
				}
				else
					// 前のシーンに戻る
					backScene();
			}
			break;
		case SCENE_TYPE.REWARD:
			ChangeSceneType(MemoryBoardMgr.SCENE_TYPE.RANKING);
			break;
		case SCENE_TYPE.MEMORY_DETAIL:
			LeagueMgr.rewardMemoryDetail.closeWindow ();
			ChangeSceneType(MemoryBoardMgr.SCENE_TYPE.REWARD);
			break;
		// Returns to the mode saved by pushPresentBoxBtn, then rebuilds the editor lists so they
		// match current item counts.
		case SCENE_TYPE.PRESENT_BOX:
			UpdateIcons();
			sceneType = preSceneType;
			this.ChangeSceneType (sceneType);
			this.header.hideExplanatory();
			ReloadEditorList();
			break;
		default:
			ChangeSceneType(MemoryBoardMgr.SCENE_TYPE.TOP);
			break;
		}
	}

	public override void tapBackKeyMgr()
	{
		this.tapBackKey();
	}

	override public IEnumerator EndScene()
	{
		this.openCircleLoading(0.502f);
		// リストボードへ戻る場合はクリアする
		if( SceneMgr.nextScene != SurfDef.Scene.SCENE_MEMORY_BOARD )
		{
			sceneHistory.Clear();
			atherUserId = -1;
			nextSceneType = SCENE_TYPE.TOP;
		}

		// The board layout is saved before the base scene teardown runs.
		if( editor != null )
		{
			editor.SaveBoardElements();
		}

		yield return StartCoroutine(base.EndScene());

		yield return 0;
	}

	public void longTapCharaIcon(CharacterIcon icon)
	{
	}

	/// <summary>
	/// Closing a visible editor also forces sceneType to TOP. Callers that store preSceneType
	/// afterwards therefore record TOP. For example, pressing the present button in EDIT returns to
	/// TOP, not EDIT.
	/// </summary>
	void UpdateIcons()
	{
		if(editor== null)
		{
			return;
		}
		if(editor.isShow == true)
		{
			sceneType = SCENE_TYPE.TOP;
			editor.Hide();
		}
	}

	/// <summary>
	/// Rebuilds the pin and background lists with the same ownership filter used on the first EDIT,
	/// and does nothing if the editor was never opened.
	/// </summary>
	void ReloadEditorList()
	{
		if (editor == null)
		{
			return;
		}

		List<MasterDataItem> pin_bg_list = new List<MasterDataItem>();
		List<MasterDataItem> board_bg_list = new List<MasterDataItem> ();
		foreach (var item in AppMgr.itemMasterDataDictionary) {
			if (AppMgr.userData.itemValueList.ContainsKey (item.Key) == true) {
				if (AppMgr.userData.itemValueList [item.Key] > 0) {
					switch (item.Value.itemType) {
					case MasterDataItem.ItemType.BOARD_PIN:
						pin_bg_list.Add (item.Value);
						break;
					case MasterDataItem.ItemType.BOARD_BG:
						board_bg_list.Add (item.Value);
						break;
					}
				}
			}
		}

		editor.ReloadMemoryList (AppMgr.memoryDataList, pin_bg_list, board_bg_list);
	}

	/// <summary>
	/// PRESENT_BOX is set directly, without ChangeSceneType, so the other windows and the header
	/// title stay as they were until back restores preSceneType.
	/// </summary>
	private void pushPresentBoxBtn()
	{
		UpdateIcons ();
		header.presentBox.openWindow ();
		preSceneType = sceneType;
		sceneType = SCENE_TYPE.PRESENT_BOX;
	}

	/// <summary>
	/// Leaves the present box without ChangeSceneType. It restores the prior type and its header
	/// title by hand.
	/// </summary>
	private void presentNoPopupCloseEvent()
	{
		UpdateIcons ();
		header.presentBox.updateBalloon ();
		header.presentBox.closePresnetWindow();
		sceneType = preSceneType;

		header.startBackKey(hederTitle[(int)sceneType]);
		header.hideExplanatory ();
		ReloadEditorList();
	}
}

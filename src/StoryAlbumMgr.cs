/*
 * Runs the story album scene. Start wires the header and page events and requests the story list,
 * and the reply builds one StoryAlbumWindow page per entry inside a centered scroll grid. Paging
 * by swipe or arrow goes through changePage, which keeps nowPage and the arrow sprites in step.
 * nowSceneType and preSceneType track whether the top, a memory detail or the present box is
 * showing; backKey, the present box handlers and tapButton change them and reset the header text
 * to match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class StoryAlbumMgr : SceneMgr
{
	/// <summary> 3Dカメラ.</summary>
	public GameObject camera3D = null;
	/// <summary> メイン画面のスクロールビュー.</summary>
	public UIScrollView scrollView = null;
	/// <summary> メイン画面のグリッド.</summary>
	public UIGrid grid = null;

	/// <summary>
	/// Its onCenter callback is set to swipePage in Start, so centering a page by drag reports that
	/// page's object.
	/// </summary>
	public UICenterOnChild centerOnChild = null;


	/// <summary>右矢印.</summary>
	public ABSprite arrowR = null;
	/// <summary>左矢印.</summary>
	public ABSprite arrowL = null;
	/// <summary>現在のシーン.</summary>
	private StoryAlbumDef.SceneType nowSceneType = StoryAlbumDef.SceneType.TOP;
	/// <summary>1つ前のシーン.</summary>
	private StoryAlbumDef.SceneType preSceneType = StoryAlbumDef.SceneType.TOP;
	/// <summary>ストーリー図鑑のウインドリスト.</summary>
	private Dictionary<int, StoryAlbumWindow> storyAlbumWindowList = new Dictionary<int, StoryAlbumWindow>();
	/// <summary>メモリーの詳細ウィンドウ.</summary>
	private MemoryListDetail memoryDetail = null;
	///<summary> 現在のページ.</summary>
	private int nowPage = 0;
    /// <summary> 表示データなしポップアップ </summary>
    private PopUpExplanatory noUsePopUp = null;

	//---------------------------------------------------------------------------------------
	/// <summary> Start this instance. </summary>
	protected override void Start ()
	{
		base.Start();// call parent class Start

		// The loading circle stays up until webCallBackStoryAlbum hides it.
		openCircleLoading(0.502f);

		//ヘッダーバックキー設定
		header.setBackKey(backKey, StoryAlbumDef.TITLE_TXT[(int)nowSceneType]);
		changeHeaderView(StoryAlbumDef.SceneType.TOP);
		//ヘッダー画面の報酬ボックスを押されたアクション
		EventDelegate.Set(header.presentBtn.onClick, pushPresentBoxBtn);
		header.presentBox.NoPresentPopUpCloseEvent = presentNoPopupCloseEvent;
		//チャート稼働アクション処理
		EventDelegate.Add(header.menuBtn.onClick, chartViewStop);
		EventDelegate.Add(header.closeBtn.onClick, chartViewStart);

		//ページ送りイベント処理
		centerOnChild.onCenter = swipePage;

		webClient = WebClient.GetComponent();
		WWWForm wwwForm = new WWWForm();

		// Sends an empty form; the reply arrives in webCallBackStoryAlbum.
		webClient.callWebApi( AppMgr.GetWebServerApiAddr() + "story/list",  webCallBackStoryAlbum, wwwForm);
	}
	
	//---------------------------------------------------------------------------------------
	/// <summary> Webコールバックメソッド.</summary>
	/// <param name="text">Text.</param>
	private void webCallBackStoryAlbum(string text)
	{
		Dictionary<string, object>  json = Json.Deserialize(text) as Dictionary<string, object>;
		IList	jsonList = (IList)json["story_album_list"];

		//一つ以上カードがあれば
		if (jsonList.Count > 0)
		{
			int i = 0;
			foreach (IDictionary jsonData in jsonList)
			{
				// Each window is created under the NGUI root, then moved into the grid so
				// Reposition lays it out.
				StoryAlbumWindow ins = StoryAlbumWindow.createInstance(objNGUIRoot.transform);
				ins.transform.parent = grid.transform;
				// swipePage recovers the page number from this name, so index 2 gives
				// "StoryAlbumWindow_2".
				ins.name = "StoryAlbumWindow_" + i;
				// setJsonData builds the window's items, so it must run before the tap events are
				// set, because those events are attached to the items.
				ins.setJsonData(jsonData);
				ins.setMemoryIconTapEvent(tapButton);			//メモリーアイコンタップ時イベント処理
                ins.setStoryIconEvent(storyIconTapEvent);
                
				// Keys are 0-based page numbers that match the window names.
				storyAlbumWindowList.Add(i, ins);		//リストにWindowを追加
				i++;
			}
			//アイテムの位置更新
			grid.Reposition();
			//ページ送りの状態更新
			changePage(nowPage);
		}
		//一つもカードがなければ
		else
		{
            //矢印非表示
            setArrowView(false, false, 0);
            //NO使用ポップアップ
            this.createNoUsePopup();
		}
        hideCircleLoading();
        // Both outcomes end the loading state.
        isNextLoading = false;
	}

    /// <summary>NO使用ポップアップ</summary>
    private void createNoUsePopup()
    {
        // Only one popup is kept, so an earlier one is destroyed first.
        if (noUsePopUp != null)
        {
            GameObject.Destroy(noUsePopUp.gameObject);
            noUsePopUp = null;
        }
        
        noUsePopUp = PopUpExplanatory.createPopUpExplanatory(objNGUIRoot.transform);
        noUsePopUp.setDataTextOnly("確認",  StoryAlbumDef.NO_USE_POPUP_TITLE);
        // Closing the popup leaves the scene through backScene.
        noUsePopUp.setCloseBtn(this.closePopup);
    }
    
    private void closePopup()
    {
        this.backScene(false);
    }
    
    /// <summary>ページ送り.</summary>
    private void swipePage(GameObject pageObj)
	{
		// Takes the page number from the object name: "StoryAlbumWindow_3" gives 3.
		int viewPageNo = int.Parse(pageObj.name.Replace("StoryAlbumWindow_", string.Empty));//Window名からページ番号を取得
		if(viewPageNo != nowPage)
		{
			changePage(viewPageNo);
		}
	}

	private void changePage(int viewPageNo)
	{
        // The old page is kept because setArrowView below writes nowPage; comparing afterwards
        // tells whether the view has to move.
        int now = nowPage;
		//一つまはた矢印非表示
		if (storyAlbumWindowList.Count <= 1)
		{
			// With zero or one page, both arrows hide, nowPage becomes 0, and no centering or
			// sound happens.
			setArrowView(false, false, 0);
			return;
		}
		//最後尾のページだったら左矢印ON
		if(viewPageNo >= storyAlbumWindowList.Count - 1)
		{
			// Page numbers are clamped. With 5 pages, nowPage 4 and a right-arrow tap, 5 maps to
			// 4, so nowPage is unchanged and nothing moves.
			setArrowView(true, false, storyAlbumWindowList.Count - 1);
		}
		//最先頭の場合は右矢印ON
		else if(viewPageNo <= 0)
		{
			setArrowView(false, true, 0);
		}
		else
		{
			setArrowView(true, true, viewPageNo);
		}
        //ページの位置検出
        if (now != nowPage)
        {
            //DragScrollViewの座標移動。ページの位置座標へ変更。
            centerOnChild.CenterOn(storyAlbumWindowList[nowPage].gameObject.transform);
            // Centers the scroll view on the new page and plays the swipe sound only when the page
            // actually changed.
            objSound.PlaySE(SurfDef.SE.SWIPE, true);
        }
	}

	/// <summary>矢印表示.</summary>
	/// <param name="arrowLeft">左矢印のフラグ.</param>
	/// <param name="arrowRight">右矢のフラグ.</param>
	private void setArrowView(bool arrowLeft, bool arrowRight, int nowPageNo)
	{
		arrowL.gameObject.SetActive(arrowLeft);
		arrowR.gameObject.SetActive(arrowRight);
		// The only place nowPage is written, so every page change passes through here.
		nowPage = nowPageNo;
	}

	private void storyIconTapEvent()
	{
		// Gets the story ID from the tapped button's name, which StoryAlbumListItem set to "Base_"
		// plus the ID.
		int storyID = int.Parse(UIButton.current.name.Replace("Base_", string.Empty));
        // The story is drawn above the header by using the header panel's depth plus one.
        StoryPlayer.Play(this, storyID, 0, header.panel.depth + 1, null, null, false, true, null);
	}

	//---------------------------------------------------------------------------------------
	/// <summary>ヘッダーの表示を変える.</summary>
	private void changeHeaderView(StoryAlbumDef.SceneType newScenetype)
	{
		// Keeps the scene being left so a later return can restore it.
		preSceneType = nowSceneType;
		nowSceneType = newScenetype;

		//ヘッダー初期化
		header.startBackKey(StoryAlbumDef.TITLE_TXT[(int)nowSceneType]);
		header.setExplanatory(StoryAlbumDef.EXPLANATORY_TXT[(int)nowSceneType]);
	}

	/// <summary> 戻る処理.</summary>
	public void  backKey()
	{
		//SCネーム変更時はここを変更する。
		switch (nowSceneType)
        {
			case StoryAlbumDef.SceneType.TOP:
				// From the top, the back key leaves for home and skips the header reset below.
				changeScene(SurfDef.Scene.SCENE_HOME);
				return;

			case StoryAlbumDef.SceneType.PRESENT_BOX:
                            //ストーリー図鑑画面に戻った時にロックアイコンが消えない不具合への対応
                if (header.presentBox.isGetMemory == true)
                {
                    // 現在獲得したユーザーメモリーリスト
                    List<int> userMemoryList = new List<int>();
                    // When the present box has given memories, every story ID that has an owned
                    // memory in AppMgr.memoryDataList is unlocked in each window; openLockIcon
                    // ignores IDs a window does not hold.
                    foreach(var memory in AppMgr.memoryDataList.Values)
                    {
                        if (memory.storyData.id > 0)
                        {
                            userMemoryList.Add(memory.storyData.id);
                        }
                    }
                    foreach (var book in storyAlbumWindowList.Values)
                    {
                        foreach (var story in userMemoryList)
                        {
                            book.openLockIcon(story);
                        }
                    }
                        
                        
                }
                // Cleared so the next return from the present box skips the unlock pass unless
                // isGetMemory is set again.
                header.presentBox.isGetMemory = false;
                
				// Returns to the scene that was open before the present box.
				nowSceneType = preSceneType;
				header.presentBox.closePresnetWindow();
                
                this.chartViewStart();
				break;
			//メモリーの詳細画面ならメモリートップへ戻る
			case StoryAlbumDef.SceneType.MEMORY_DETAIL:
				// Going back from a memory detail always lands on TOP.
				preSceneType = nowSceneType;
				nowSceneType = StoryAlbumDef.SceneType.TOP;
				if (memoryDetail != null)
				{
					memoryDetail.closeWindow();
				}
				break;
			default:
				break;
		}
		//ヘッダー初期化
		header.startBackKey(StoryAlbumDef.TITLE_TXT[(int)nowSceneType]);
		header.setExplanatory(StoryAlbumDef.EXPLANATORY_TXT[(int)nowSceneType]);
	}

	
	/// <summary> タップ時イベント.</summary>
	public void  tapButton()
	{
		// Dispatches on the tapped button's object name, which is shared by the arrows and the
		// memory icons.
		switch (UIButton.current.name)
		{
			//右矢印.
			case "ArrowR":
				//右へ動かす
				changePage(nowPage + 1);
				break;
			//左矢印.
			case "ArrowL":
				//左へ更に動かす。
				changePage(nowPage - 1);
				break;

			//メモリーアイコン
			case "MemoryListIcon":
				MemoryListIcon memoryIcon = UIButton.current.gameObject.GetComponent<MemoryListIcon>();
				MemoryData memoryData = memoryIcon.getMemoryData();
				// The detail window is created on first use and reused for later taps.
				if (memoryDetail == null)
				{
					memoryDetail = MemoryListDetail.createInstance(objNGUIRoot.transform, MemoryDef.DETAIL_WINDOW_CREATE_POSITION, true);
				}
				memoryDetail.setDetailData(memoryData, true, false, true);
				memoryDetail.openWindow();
				// changeHeaderView saves the current scene in preSceneType and shows the detail's
				// header text.
				changeHeaderView(StoryAlbumDef.SceneType.MEMORY_DETAIL);
				break;


			default:
				break;
		}
	}

	//---------------------------------------------------------------------------------------
	/// <summary>チャート一時停止.</summary>
	private void chartViewStop()
	{
		// The null guard covers taps that happen before any memory detail exists.
		if(memoryDetail != null)memoryDetail.memoryStatus.getChart().progressStop();
	}

	/// <summary>チャート再生</summary>
	private void chartViewStart()
	{
		if (memoryDetail != null) memoryDetail.memoryStatus.getChart().progressStart();
	}

	/// <summary>報酬ボックス表示.</summary>
	private void pushPresentBoxBtn()
	{
		//シーン移動
		preSceneType = nowSceneType;
		// The header text is not changed here; the previous scene is saved so backKey or
		// presentNoPopupCloseEvent can restore it.
		nowSceneType = StoryAlbumDef.SceneType.PRESENT_BOX;

		chartViewStop();
		header.presentBox.openWindow();
	}

    /// <summary> 報酬なしの場合のポップアップ </summary>
    private void presentNoPopupCloseEvent()
    {
      // ウィンドウを元に戻す
		nowSceneType = preSceneType;
		// Same return path as backKey's present box case, but without the unlock pass.
		header.presentBox.closePresnetWindow();

		chartViewStart();

		//ヘッダー初期化
		header.startBackKey(StoryAlbumDef.TITLE_TXT[(int)nowSceneType]);
		header.setExplanatory(StoryAlbumDef.EXPLANATORY_TXT[(int)nowSceneType]);
    }
}

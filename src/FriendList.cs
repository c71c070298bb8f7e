/*
 * Runs a friend list panel that slides in and out on a position tween. Icons are kept in a
 * dictionary keyed by player ID and are parented under an NGUI grid. openReleaseWindow fills a
 * confirmation window, and friendReleaseWeb then calls the release API. The callback removes the
 * icon and shows the server's message. A sort button cycles the grid's custom comparer through
 * four orders. Start must run first, because it looks up every child widget and then hides the
 * panel until openWindow activates it.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class FriendList : MonoBehaviour
{
	/// <summary>
	/// MAX is a sentinel. m_nowSortType starts at MAX, so the first sort press increments it to
	/// MAX+1, and friendSort wraps that to REGISTER.
	/// </summary>
	public enum FriendListSortType
	{

		/// <summary>登録日順</summary>
		REGISTER,

		/// <summary>総合力順</summary>
		TOTAL_POWER,

		/// <summary>ランク順</summary>
		RANK,

		/// <summary>ログイン順</summary>
		LOGIN,
		MAX
	};

	/// <summary>
	/// This array is indexed by (int)FriendListSortType, so its order must match the enum from
	/// REGISTER to LOGIN; there is no entry for MAX.
	/// </summary>
	public static string[] FRIEND_LIST_SORT_NAME = new string[] {
		"登録日順",
		"総合力順",
		"ランク順",
		"ログイン順"
	};

	// フレンドアイコンのリスト
	private Dictionary <int, FriendIcon> friendIconList = new Dictionary <int, FriendIcon>();

	// グリッド
	private UIGrid listGrid;

	// Transform
	private TweenPosition posTween;

	//フレンドリストのフレンド数ラベル
	private UILabel friendCountLabel;

	//フレンドいないでーすのオブジェクト
	private GameObject noFriendWindow;

	//フレンド解除の確認ウィンドウ
	private TweenScale releaseConfWindow;

	//フレンド解除の結果表示ウィンドウ
	private TweenScale releaseResultWindow;

	//フレンド解除の結果表示ウィンドウのラベル
	private UILabel releaseResultLabel;
	private FriendIcon releaseConfFriend;
	private UIScrollBar scrollBar;

	//フレンド解除を押したそのIDの保持
	private int releasePlayerID;
	public bool isCreating = false;
	/// <summary>
	/// Counts icons added since the last resetList. Each icon is named with this count, and
	/// compareByRegister sorts on that name, so the names record add order.
	/// </summary>
	public int viewCount = 0;
	public GameObject windowParentObj;
	public UIButtonLongTap longTapBtn;
	
	//解除のとき長押しからのプロフィールタップでタップのイベントも反応しちゃうのを防ぐ
	private int releaseConfFriendID = -1;

	private FriendMgr mgr;

	public UIScrollView scrollView;

    [SerializeField]
    private UILabel m_sortTypeLabel;

    private FriendListSortType m_nowSortType = FriendListSortType.MAX;

	/****    基本処理用        ****/
	private void Start()
	{
		// All of these child paths must exist, or Start throws before the panel is hidden.
		listGrid = gameObject.transform.FindChild("Scroll View/Grid").GetComponent<UIGrid>();
		scrollBar = gameObject.transform.FindChild("ScrollBar").GetComponent<UIScrollBar>();
		posTween = gameObject.GetComponent<TweenPosition>();
		friendCountLabel = gameObject.transform.FindChild("FriendValueLabel").GetComponent<UILabel>();
		releaseConfWindow = gameObject.transform.FindChild("Window/ConfWindow").GetComponent<TweenScale>();
		releaseResultWindow = gameObject.transform.FindChild("Window/ReleaseResultWindow").GetComponent<TweenScale>();
		releaseResultLabel = gameObject.transform.FindChild("Window/ReleaseResultWindow/ExplanatoryLabel").GetComponent<UILabel>();
		releaseConfFriend = releaseConfWindow.transform.FindChild("FriendIcon").GetComponent<FriendIcon>();
		windowParentObj = gameObject.transform.FindChild("Window").gameObject;
		longTapBtn = releaseConfFriend.transform.FindChild("BG").GetComponent<UIButtonLongTap>();
		noFriendWindow = gameObject.transform.FindChild("NoFriend").gameObject;

		// Because of the as-cast, mgr is null when the scene manager is not a FriendMgr.
		mgr = AppMgr.getSceneBaseManager() as FriendMgr;

		gameObject.SetActive(false);

	}

	public bool isCreatedIcon(int id)
	{
		bool result = false;
		FriendIcon iconptr = null;
		result = friendIconList.TryGetValue(id, out iconptr);
		return result;
	}

	/****    アイコン処理          *****/

	// アイコンの追加
	public void addFriend(FriendIcon icon)
	{
		icon.transform.parent = listGrid.transform;
		icon.transform.localScale = Vector3.one;
		Vector3 pos = new Vector3();
		// Sets a provisional stacked position; for example, the third icon, added when Count is 2,
		// starts at y = -2 * FRIEND_ICON_HEIGHT.
		pos.y = -friendIconList.Count * FriendDef.FRIEND_ICON_HEIGHT;
		icon.transform.localPosition = pos;

		// A duplicate player ID replaces the old icon, which is destroyed, instead of adding a
		// second entry.
		if(friendIconList.ContainsKey(icon.friendData.playerID))
		{
			Destroy(friendIconList[icon.friendData.playerID].gameObject);
			friendIconList.Remove(icon.friendData.playerID);
		}

		//イベント登録
		icon.setLongTapEvent(icon);
		friendIconList.Add(icon.friendData.playerID, icon);

		// Only the first icon after a reset scrolls the view back to its start.
		if(viewCount == 0) { scrollView.ResetPosition(); }
		viewCount++;
		icon.name = viewCount.ToString();

		updateFriendCountLabel();

		noFriendWindow.SetActive(false);
	}

	// アイコンの削除
	public void removeFriend(int playerID)
	{
		// Detaching comes before Destroy because Destroy only takes effect at the end of the
		// frame, and listGrid.Reposition below would otherwise still see the icon. An unknown ID
		// throws KeyNotFoundException.
		friendIconList[playerID].gameObject.transform.parent = null;
		Destroy(friendIconList[playerID].gameObject);
		friendIconList.Remove(playerID);

		if(friendIconList.Count <= 0)
		{
			noFriendWindow.SetActive(true);
		}

		AppMgr.userData.nowFriend--;
		updateFriendCountLabel();

		//icon table order update
		listGrid.Reposition();
	}

	//フレンド解除の処理
	public void friendReleaseWeb()
	{
		//確認ウィンドウ閉じる
		releaseConfWindow.PlayReverse();
		// releasePlayerID is set in openReleaseWindow, so that method must run before this one.
		WWWForm data = new WWWForm();
		data.AddField("friend_id", releasePlayerID);
		mgr.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "friend/release" , webCallBackFriendRelease , data);

		//後でスリープというかクールタイムから平常状態にするにはこの処理
		mgr.openCircleLoading(0.502f);
	}

	/// <summary>
	/// Restores the scroll position so that the friend last visited, FriendMgr.previousFriendID, is
	/// back in view. This only happens when that friend is listed and there are more icons than fit
	/// on screen.
	/// </summary>
	public void friendListScreenDisplay()
	{
		//ゲストから戻ってきたときだけ
		if(friendIconList.ContainsKey(FriendMgr.previousFriendID))
		{
			if(FriendDef.DISPLAY_ROW_LIMIT < friendIconList.Count)
			{
				//フレンド解除時スクロールバーが尻尾までいっていない時
				var Dstack = new List<FriendIcon>(friendIconList.Values);
				// The row is the icon's position in the dictionary's value enumeration. For
				// example, with a limit of 5 and 20 icons, rows 15 to 19 pin the bar to full, and
				// earlier rows move the view directly.
				var row = Dstack.IndexOf(friendIconList[FriendMgr.previousFriendID]);
				if(row >= friendIconList.Count - (FriendDef.DISPLAY_ROW_LIMIT))
				{
					scrollBar.value = FriendDef.SCROLL_BAR_FULL;
				}else
				{
					scrollView.transform.localPosition = new Vector3(0f, row * FriendDef.FRIEND_ICON_HEIGHT - FriendDef.FRIEND_DISPLAY_ADJUSTMENT, 0f);
					// The clip offset is set opposite to the moved scroll view so that the panel's
					// clipping region follows it.
					scrollView.panel.clipOffset = new Vector2(0f, -scrollView.transform.localPosition.y - FriendDef.FRIEND_PANEL_HEIGHT);
				}
			}
		}
	}

	// 通信実行
	public void webCallBackFriendRelease(string text)
	{
		//JSON解析
		Dictionary<string, object> json = Json.Deserialize(text) as Dictionary<string, object>;
		//フレンド解除
		removeFriend(releasePlayerID);
		//通信中止
		mgr.hideCircleLoading();
		// The icon has already been removed before the message is read; the response must contain
		// a string under result_message.
		releaseResultLabel.text = (string)json["result_message"];
		//結果ウィンドウを表示
		releaseResultWindow.PlayForward();
	}

	//引数に渡したプレイヤーIDのアイコンを返す
	public FriendIcon getFriendIcon(int id)
	{
		return friendIconList[id];
	}

	//引数に渡したプレイヤーIDのアイコンの挨拶ボタンを更新
	public void updateFriendGreetingBtn(int id)
	{
		friendIconList[id].updateGreetingBtn();
	}

	public void updateFriendGreetingBtnAll(IList idlist)
	{
		foreach(FriendIcon fIcon in friendIconList.Values)
		{
			// The list comes from JSON with integers as long. The ID is cast to long because a
			// boxed int never equals a boxed long in Contains.
			if(idlist.Contains ((long)fIcon.friendData.playerID))
			{
				fIcon.updateGreetingBtn();
			}
		}
	}

	/****    フレンドリスト用処理    ***/

	// フレンド数欄のラベルの更新
	public void updateFriendCountLabel()
	{
		// Both counts are read from AppMgr.userData, which removeFriend decrements locally.
		friendCountLabel.text = string.Format(FriendDef.FRIEND_COUNT_FORMAT, AppMgr.userData.nowFriend, AppMgr.userData.maxFriend);
	}

	// リストの初期化
	public void resetList()
	{
		if(friendIconList.Count > 0)
		{
			foreach(FriendIcon icon in friendIconList.Values) {
				icon.transform.parent = null;	//親子関係も解除
				Destroy(icon.gameObject);
			}
		}
		// Clearing after the destroy loop and zeroing viewCount makes the next addFriend reset the
		// scroll view.
		friendIconList.Clear();
		viewCount = 0;
	}

	//フレンド解除ウィンドウを開く
	public void openReleaseWindow(FriendIcon icon)
	{
		// These calls pass true here and false again when ConfCancelBtn or ResultCloseBtn closes a
		// window.
		mgr.header.collideEnableAll(true, true);
		mgr.footer.collideEnable(true);
		
		releaseConfFriend.setInfoFriend(icon);
		// This ID lets a long tap on the confirmation window's icon open that friend's profile.
		releaseConfFriendID = icon.getFriendId();
		
		// The delegate is replaced, not added, so reopening the window never stacks handlers.
		longTapBtn.onLongTap = new EventDelegate( this , "friendWindowLongTapEvent");
		releasePlayerID = icon.friendData.playerID;
		releaseConfWindow.PlayForward();
	}

	/****   ウィンドウ画面処理   ****/

	//外部からウィンドウを開く時の処理
	public void openWindow()
	{
		// If the panel is already active, the call returns early so that the tween is not
		// restarted.
		if(gameObject.activeSelf)
		{
			return;
		}
		gameObject.SetActive(true);				//一旦アクティブにして
		// Removes the activeOff handler added by backWindow, so a panel reopened mid-close is not
		// deactivated when the tween finishes.
		EventDelegate.Remove(posTween.onFinished, new EventDelegate.Callback(activeOff));	//多重にしないために一旦クリア
		noFriendWindow.SetActive(false);

		if(friendIconList.Count <= 0)
		{
			noFriendWindow.SetActive(true);
		}

		updateFriendCountLabel();

		posTween.PlayForward();					//アニメーション実行
	}

	//ウィンドウを閉じるときの処理
	public void backWindow()
	{
		// activeOff runs when the reverse slide ends, which hides the panel only after it has
		// moved away.
		EventDelegate.Add(posTween.onFinished, new EventDelegate.Callback(activeOff));
		posTween.PlayReverse();

		releaseConfWindow.PlayReverse();	//フレンド解除の確認ウィンドウが開いていたら閉じてから戻るよ
		releaseResultWindow.PlayReverse();
	}



	//ウィンドウを閉じた直後の処理
	public void activeOff()
	{
		//リストのディアクティブ化
		gameObject.SetActive(false);
	}


	//タップ
	public void tapBtn()
	{
		// The handler is chosen by the name of the button that fired the event.
		switch(UIButton.current.name)
		{
		case "ConfCancelBtn":
			mgr.header.collideEnableAll(false, true);
			mgr.footer.collideEnable(false);
			releaseConfWindow.PlayReverse();break;
		case "ResultCloseBtn":
			mgr.header.collideEnableAll(false, true);
			mgr.footer.collideEnable(false);
			releaseResultWindow.PlayReverse();break;
		case "FriendSortBtn":
            // The value can pass LOGIN to MAX, and friendSort wraps it back to REGISTER.
            m_nowSortType++;
            friendSort();
			break;
		}
	}

	private void friendWindowLongTapEvent()
	{//名前のところの長押し
		// The ID starts at -1 and is only set by openReleaseWindow, so a long tap before any
		// release window has opened does nothing.
		if(releaseConfFriendID > 0)
		{
            ProfileMgr.setUserData(releaseConfFriendID);
			SceneMgr manager = AppMgr.getSceneBaseManager();
			manager.objSound.PlaySE(SurfDef.SE.BUTTON_OK, true);
			manager.changeScene(SurfDef.Scene.SCENE_PROFILE);
		}
	}

    public void friendSort()
    {
        if(m_nowSortType >= FriendListSortType.MAX)
        {
            m_nowSortType = FriendListSortType.REGISTER;
        }
        m_sortTypeLabel.text = string.Format(SortDef.CHANGE_VIEW_TEXT, FRIEND_LIST_SORT_NAME[(int)m_nowSortType]);
        switch(m_nowSortType)
        {
            case FriendListSortType.TOTAL_POWER:
            listGrid.onCustomSort = compareByTotalPower;
            break;
            case FriendListSortType.RANK:
            listGrid.onCustomSort = compareByRank;
            break;
            case FriendListSortType.LOGIN:
            listGrid.onCustomSort = compareByLogin;
            break;
            case FriendListSortType.REGISTER:
            listGrid.onCustomSort = compareByRegister;
            break;
        }
        // The grid's local position is saved and restored around Reposition, so re-sorting keeps
        // the current scroll position.
        Vector3 nowPos = listGrid.transform.localPosition;
        listGrid.Reposition();
        listGrid.transform.localPosition = nowPos;
    }

    /// <summary>
    /// b is compared to a, which gives descending order: a later lastLogin, a higher rank or a
    /// larger totalPower comes first. The same holds for the next two comparers.
    /// </summary>
    private int compareByLogin(Transform a, Transform b)
    {
        int num = 0;
        num = b.GetComponent<FriendIcon>().friendData.lastLogin.CompareTo(a.GetComponent<FriendIcon>().friendData.lastLogin);
        return num;
    }

    private int compareByRank(Transform a, Transform b)
    {
        int num = 0;
        num = b.GetComponent<FriendIcon>().friendData.rank.CompareTo(a.GetComponent<FriendIcon>().friendData.rank);
        return num;
    }

    private int compareByTotalPower(Transform a, Transform b)
    {
        int num = 0;
        num = b.GetComponent<FriendIcon>().friendData.totalPower.CompareTo(a.GetComponent<FriendIcon>().friendData.totalPower);
        return num;
    }

    private int compareByRegister(Transform a, Transform b)
    {
        int num = 0;
        // Sorts ascending by the numeric name given in addFriend, so icon "2" comes before icon
        // "10". A non-numeric name makes int.Parse throw.
        num = int.Parse(a.name).CompareTo(int.Parse(b.name));
        return num;
    }
} // class

/*
 * Builds and runs an announcement window. The factory instantiates the prefab and sets its depths
 * and data, and init hides the window, adds a web view controller and starts a coroutine that
 * creates one item per data entry, counting entries whose id is not yet in AppMgr.announceIDList.
 * Tapping an item logs the view to the server, hides the list, loads the item's URL into the web
 * view and saves the id as read in encrypted player prefs. Saving lowers the new count and updates
 * the home icon. Closing first shuts any open page; otherwise it reverses the scale tween and,
 * while home is still loading, continues the home opening sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnnounceWindow : MonoBehaviour
{
	public static int announceOpenSceneID = 0;

	public UIPanel panel;

	public BoxCollider BGCollision;

	public UIButton closeBtn;

	public UIPanel scrollViewPanel;

	public UIScrollView scrollView;

	public UIGrid grid;

	public TweenScale tweenScale;

	public IList announceDataList;

	private WebViewCntroller webCtrl;

	private Dictionary<int, AnnounceItem> announceObjList = new Dictionary<int, AnnounceItem>();

	private int newAnnounceCount;

	private HomeDef.AnnouceIcon iconView;

	private int LatestID;

	private HomeMgr homeMgr;

	public EventDelegate.Callback openingStoryPlayEvent;

	public bool isOpen;

	private static Dictionary<string, int> pd;

	public static AnnounceWindow createInstance(Transform _parent, int _depth, IList _dataList, HomeDef.AnnouceIcon iconView, HomeMgr _homeMgr)
	{
		// The loading circle shown here is hidden at the end of createIcons.
		AppMgr.getSceneBaseManager().openCircleLoading(0.502f);
		// AnnounceDef.m_ViewTopRate is static, so setting it here shifts the web view for every
		// later window too.
		if (UIRoot.list != null && UIRoot.list[0].fitWidth)
		{
			AnnounceDef.m_ViewTopRate = 0.15f;
		}
		AnnounceWindow announceWindow = Object.Instantiate(Resources.Load<AnnounceWindow>("Prefab/Announce/Dynamic/AnnounceWindow"));
		announceWindow.transform.parent = _parent;
		announceWindow.transform.localPosition = Vector3.zero;
		announceWindow.transform.localScale = Vector3.one;
		announceWindow.panel.depth = _depth;
		// One depth above the window panel, so the list draws over the window background.
		announceWindow.scrollViewPanel.depth = _depth + 1;
		announceWindow.announceDataList = _dataList;
		announceWindow.iconView = iconView;
		announceWindow.homeMgr = _homeMgr;
		announceWindow.init();
		return announceWindow;
	}

	private void init()
	{
		tweenScale.gameObject.transform.localScale = Vector3.zero;
		webCtrl = base.gameObject.AddComponent<WebViewCntroller>();
		// The top margin is screen height times the rate, e.g. 1080 * 0.15 = 162, and the last
		// value is the negative of that offset.
		webCtrl.rectMargin = new Rect(0f, (float)Screen.currentResolution.height * AnnounceDef.m_ViewTopRate, 0f, 0f - (float)Screen.currentResolution.height * AnnounceDef.m_ViewTopRate);
		// Web pages trigger these methods through the "back" and "PresentBox" keys.
		webCtrl.callBacks.Add("back", new EventDelegate(webViewPageClose));
		webCtrl.callBacks.Add("PresentBox", new EventDelegate(openPresentBox));
		BGCollision.gameObject.SetActive(false);
		tweenScale.gameObject.SetActive(false);
		StartCoroutine(createIcons());
	}

	private IEnumerator createIcons()
	{
		// Each entry must be a dictionary with an "id" key, and Dictionary.Add throws if two
		// entries share an id.
		foreach (IDictionary item2 in announceDataList)
		{
			AnnounceItem item = AnnounceItem.createInstance(grid.transform, item2);
			item.setTapEvent(tapAnnounce);
			// The id becomes the object name so tapAnnounce can parse UIButton.current.name back
			// into a dictionary key.
			item.gameObject.name = item.getID().ToString();
			announceObjList.Add(item.getID(), item);
			if (!AppMgr.announceIDList.Contains(System.Convert.ToInt32(item2["id"])))
			{
				// LatestID is the first unread entry in list order, not the highest id.
				if (newAnnounceCount == 0)
				{
					LatestID = item.getID();
				}
				newAnnounceCount++;
			}
		}
		grid.Reposition();
		AppMgr.getSceneBaseManager().hideCircleLoading();
		// The loop finishes before this first yield, so counts are ready as soon as createInstance
		// returns.
		yield return 0;
	}

	public int getNewAnnounceCount()
	{
		return newAnnounceCount;
	}

	public int getLatestID()
	{
		return LatestID;
	}

	public void tapBtn()
	{
		string name = UIButton.current.name;
		switch (name)
		{
		case "CloseBtn":
			closeWindow();
			break;
		case "Announce":
			StartCoroutine(webCtrl.openWebView());
			break;
		}
	}

	public void openWindow()
	{
		isOpen = true;
		BGCollision.gameObject.SetActive(true);
		tweenScale.gameObject.SetActive(true);
		// Drops a leftover changeWindowActiveOff so reopening does not hide the background
		// collider.
		tweenScale.onFinished.Clear();
		tweenScale.enabled = true;
		tweenScale.PlayForward();
	}

	public void openWevView(int _annnounceID)
	{
		if (announceObjList.ContainsKey(_annnounceID))
		{
			AnnounceItem announceItem = announceObjList[_annnounceID];
			WWWForm form = new WWWForm();
			form.AddField("announce_id", announceItem.getID());
			form.AddField("announce_type", (int)announceItem.getType());
			form.AddField("banner_id", announceItem.getBannerID());
			// The callback only writes a debug log, so nothing waits on this request.
			homeMgr.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "home/announceviewcount", webCallBackAddLog, form);
			scrollView.gameObject.SetActive(false);
			webCtrl.url = announceItem.getURL();
			StartCoroutine(webCtrl.openWebView());
			announceItem.changeNewIconView(false);
			updateAnnounceNewIcon(_annnounceID);
		}
	}

	private void webCallBackAddLog(string text)
	{
		AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "Add Announce view log");
	}

	private void closeWindow()
	{
		isOpen = false;
		// With a page showing, closing returns to the list instead of hiding the window.
		if (webCtrl.getShowWebView())
		{
			StartCoroutine(webCtrl.closeWebView(null));
			scrollView.gameObject.SetActive(true);
		}
		else
		{
			EventDelegate.Add(tweenScale.onFinished, changeWindowActiveOff);
			tweenScale.PlayReverse();
			// The follow-up sequence runs only while the home load phase has not reached END.
			if (homeMgr.loadPhase == HomeDef.LoadPhase.END)
			{
				return;
			}
			if (TutorialMgr.Instance.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.BATTLE_START))
			{
				SubTutorial.Play(TutorialDef.SERIF_CAT.HOME, AppMgr.getSceneBaseManager(), 20, closeProduction);
			}
			else
			{
				closeProduction();
			}
		}
	}

	private void closeProduction()
	{
		// An opening story callback takes precedence and skips the event window and the pick-up
		// banner.
		if (openingStoryPlayEvent != null)
		{
			openingStoryPlayEvent();
			return;
		}
		if (homeMgr.eventOPWindow != null)
		{
			homeMgr.eventOPWindow.openWindow();
		}
		homeMgr.CreatePickUpBanner();
	}

	private void changeWindowActiveOff()
	{
		tweenScale.onFinished.Clear();
		BGCollision.gameObject.SetActive(false);
	}

	private void tapAnnounce()
	{
		scrollView.gameObject.SetActive(false);
		int num = int.Parse(UIButton.current.name);
		openWevView(num);
		announceObjList[num].changeNewIconView(false);
	}

	private void updateAnnounceNewIcon(int announeceID)
	{
		// Only the first view of an id is saved and counted.
		if (!AppMgr.announceIDList.Contains(announeceID))
		{
			AppMgr.announceIDList.Add(announeceID);
			int num = 0;
			string text = string.Empty;
			foreach (int announceID in AppMgr.announceIDList)
			{
				// Ids are joined with commas, e.g. [3, 7, 9] becomes "3,7,9".
				text = ((num != 0) ? (text + "," + announceID) : (text + announceID));
				num++;
			}
			EncryptPlayerPrefs.Set(SurfDef.PLAYER_PREFS_NAME[7], text);
			EncryptPlayerPrefs.Save();
			// Pre-decrement, so both the field and the balloon show the lowered count.
			setIconView(--newAnnounceCount);
		}
	}

	private void setIconView(int count)
	{
		iconView.CountBalloon.setCount(count);
		// Count above zero picks NEW, otherwise NONE; the enum value is padded to two digits in
		// the sprite name.
		HomeDef.AnnounceType announceType = ((newAnnounceCount <= 0) ? HomeDef.AnnounceType.NONE : HomeDef.AnnounceType.NEW);
		string text = "information_" + ((int)announceType).ToString("00");
		iconView.Sprite.spriteName = text;
		iconView.Btn.normalSprite = text;
	}

	private void webViewPageClose()
	{
		if (webCtrl.getShowWebView())
		{
			StartCoroutine(webCtrl.closeWebView(null));
		}
		scrollView.gameObject.SetActive(true);
	}

	private void openPresentBox()
	{
		// The page and the window are both closed before the header's present box opens.
		webViewPageClose();
		closeWindow();
		AppMgr.getSceneBaseManager().header.presentBox.openWindow();
	}
}

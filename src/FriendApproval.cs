/*
 * Runs the panel that lists incoming friend requests waiting for approval. Start caches the child
 * UI parts and the scene manager, then hides the panel, so it must run before any other call.
 * addFriend stacks icons in a grid and keeps them in a dictionary keyed by player ID. removeFriend
 * destroys one icon, moveFriend detaches one and hands it back, and resetList destroys them all.
 * openConfWindow records the chosen decision, and the OK button in tapBtn then posts a permit or
 * denial request built from the confirm window's icon. The panel slides in and out on a position
 * tween.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class FriendApproval : MonoBehaviour {
	private UIGrid listGrid;
	private UIScrollBar scrollBar;
	/// <summary>
	/// Keyed by playerID, so isCreatedIcon lets a caller check for an existing icon before
	/// addFriend, whose Add would throw on a duplicate ID.
	/// </summary>
	private Dictionary<int, FriendIcon> approvalDataList = new Dictionary<int, FriendIcon>();
	private TweenPosition posTween;
	public int approvalCount; //承認リストの数管理
	private GameObject noApprovalWindow;
	public FriendApprovalConfWindow confWindow;
	public CountBallon countBallon;
	public FriendDef.DecisionType decisionType;
	public bool isCreating = false;
	public int viewCount = 0;
	private FriendMgr friendMgr;
	private UILabel approvalCountLabel;
	public UIScrollView scrollView;
	private static Dictionary<string, int>	rn;
	
	private void Start() {
		posTween = gameObject.GetComponent<TweenPosition>();
		listGrid = gameObject.transform.FindChild("List/Scroll View/Grid").GetComponent<UIGrid>();
		scrollBar = gameObject.transform.FindChild("List/ScrollBar").GetComponent<UIScrollBar>();
		noApprovalWindow = gameObject.transform.FindChild("NoApproval").gameObject;
		confWindow = gameObject.transform.FindChild("ConfWindow").GetComponent<FriendApprovalConfWindow>();
		approvalCountLabel = gameObject.transform.FindChild("List/CountLabel").GetComponent<UILabel>();
		friendMgr = (FriendMgr)AppMgr.getSceneBaseManager();
		gameObject.SetActive(false);
	}

	public void addFriend(FriendIcon icon) {
		icon.transform.parent = listGrid.transform;
		icon.transform.localScale = Vector3.one;
		Vector3 pos = new Vector3();
		// The dictionary size is read before the Add below, so the first icon sits at y = 0, and
		// with two icons already stored the third goes to y = -2 * FRIEND_ICON_HEIGHT.
		pos.y = -approvalDataList.Count * FriendDef.FRIEND_ICON_HEIGHT;
		icon.transform.localPosition = pos;

		icon.setLongTapEvent(icon);
		approvalDataList.Add(icon.friendData.playerID, icon);
		updateCountBallon();
		// 最初の描画時は表示を整える
		if(viewCount == 0) {
			// addFriend never increments viewCount itself, so the scroll view is reset on every
			// add until viewCount is raised elsewhere or resetList sets it back to 0.
			scrollView.ResetPosition();
		}
	}

	public bool isCreatedIcon(int id) {
		bool flg = false;
		FriendIcon icon = null;
		flg = approvalDataList.TryGetValue(id, out icon);
		return flg;
	}

	public void updateCountBallon() {
		// Shows approvalCount, not the number of stored icons; removeFriend and moveFriend pass
		// the dictionary size instead.
		countBallon.setCount(approvalCount);
	}

	public void openConfWindow(FriendIcon friend, FriendDef.DecisionType type) {
		// Stored so that tapBtn sends the same decision when OK is pressed.
		decisionType = type;
		// Activating first lets the window run its Awake if it has not yet done so, which caches
		// the labels that setInfo writes.
		confWindow.gameObject.SetActive(true);
		confWindow.setInfo(friend, type);
		confWindow.openWindow();
	}

	/// <summary>
	/// 承認リストをリセットする
	/// </summary>
	public void resetList() {
		if(approvalDataList.Count > 0) {
			foreach(FriendIcon icon in approvalDataList.Values) {
				// The icon is detached because Destroy only takes effect at the end of the frame,
				// and without this the grid would still hold it in the meantime.
				icon.transform.parent = null;
				Destroy(icon.gameObject);
			}
		}
		approvalDataList.Clear();
		// Resetting to 0 makes the next addFriend reset the scroll position.
		viewCount = 0;
	}
	
	public void removeFriend(int playerID) {
		// The indexer throws KeyNotFoundException for an ID that has no icon.
		FriendIcon icon = approvalDataList[playerID];
		// Detached before the deferred Destroy so that Reposition below lays out only the icons
		// that remain.
		icon.transform.parent = null;
		approvalDataList.Remove(playerID);
		Destroy(icon.gameObject);
		countBallon.setCount(approvalDataList.Count);
		listGrid.Reposition();
		viewCount--;
		approvalCount--;
		approvalCountLabel.text = string.Format(FriendDef.FRIEND_APP_COUNT_FORMAT, approvalCount, FriendDef.FRIEND_APP_MAX_COUNT);
		// A count of zero or below shows the empty-state window; nothing in this method hides it
		// again.
		if(approvalCount <= 0) {
			noApprovalWindow.SetActive(true);
		}
	}

	/// <summary>
	/// Does the same bookkeeping as removeFriend, but the icon is only unparented, not destroyed,
	/// and is returned so the caller can place it elsewhere.
	/// </summary>
	public FriendIcon moveFriend(int playerID) {
		FriendIcon icon = null;
		icon = approvalDataList[playerID];
		icon.transform.parent = null;
		approvalDataList.Remove(playerID);
		countBallon.setCount(approvalDataList.Count);
		listGrid.Reposition();
		viewCount--;
		approvalCount--;
		approvalCountLabel.text = string.Format(FriendDef.FRIEND_APP_COUNT_FORMAT, approvalCount, FriendDef.FRIEND_APP_MAX_COUNT);
		if(approvalCount <= 0) {
			noApprovalWindow.SetActive(true);
		}
		return icon;
	}

	public void webCallFriendAproval(FriendDef.DecisionType dec) {
		friendMgr.openCircleLoading(0.502f);
		WWWForm form = new WWWForm();
		// The IDs come from the confirm window's own icon, which setInfo filled, not from the list
		// icon.
		form.AddField("friend_id", confWindow.friendIcon.friendData.playerID);
		form.AddField("unique_id", confWindow.friendIcon.friendData.uniqueID);
		switch(dec) {
			case FriendDef.DecisionType.APP:
				friendMgr.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "friend/approval/permit", friendMgr.webCallBackAddFriend, form);
				break;
			case FriendDef.DecisionType.DENIAL:
				// Both decisions use webCallBackAddFriend on the manager to handle the reply.
				friendMgr.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "friend/approval/denial", friendMgr.webCallBackAddFriend, form);
				break;
			default:
				// Any other decision type reports an error and sends no request.
				StartCoroutine(AppMgr.SetError("NotBtn FriendApproval"));
				break;
		}
	}

	public void openWindow() {
		gameObject.SetActive(true);
		// Hidden first, then shown again only when approvalCount is zero or below, so the window
		// matches the count each time the panel opens.
		noApprovalWindow.SetActive(false);
		approvalCountLabel.text = string.Format(FriendDef.FRIEND_APP_COUNT_FORMAT, approvalCount, FriendDef.FRIEND_APP_MAX_COUNT);
		if(approvalCount <= 0) {
			noApprovalWindow.SetActive(true);
		}
		// Removes the handler that backWindow adds; otherwise the end of the forward tween would
		// deactivate the panel just after it opened.
		EventDelegate.Remove(posTween.onFinished, activeOff);
		posTween.PlayForward();
	}
	
	public void backWindow() {
		// Deactivation waits for the slide-out to finish; openWindow removes this handler again.
		EventDelegate.Add(posTween.onFinished, activeOff);
		confWindow.closeWindow();
		posTween.PlayReverse();
	}
	
	public void activeOff() {
		gameObject.SetActive(false);
	}

	public void tapBtn() {
		// Dispatches on the name of the button that fired; any other name does nothing.
		switch(UIButton.current.name) {
			case "ApprovalCancelBtn":
				friendMgr.header.collideEnableAll(false, true);
				friendMgr.footer.collideEnable(false);
				confWindow.closeWindow();
				break;
			case "ApprovalResultCloseBtn":
				friendMgr.header.collideEnableAll(false, true);
				friendMgr.footer.collideEnable(false);
				confWindow.closeWindow();
				break;
			case "ApprovalOkBtn":
				//承認 or 否認を行う
				webCallFriendAproval(decisionType);
				break;
		}
	}
}

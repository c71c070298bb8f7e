/*
 * Handles the friend search view. It reads a player ID from the input, asks the server whether
 * that player exists, and shows one of three panels: hit, no hit, or too short. From the hit panel
 * it can send a friend request to the same ID. Start caches child objects by path and hides the
 * view; FriendMgr.tapBtn calls openWindow, and backWindow plays reverse tweens and hides the
 * object when the search tween finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendSearch : MonoBehaviour
{
	private TweenScale searchWindowTween;

	private TweenScale resultWindowTween;

	private GameObject noHitWindow;

	private GameObject hitWindow;

	private GameObject fraudWindow;

	private TweenScale friendApplyWindow;

	private UILabel friendApplyLabel;

	private FriendIcon appPlayer;

	private UILabel myIDLabel;

	private UIInput idInput;

	private FriendMgr mgr;

	private void Start()
	{
		resultWindowTween = base.gameObject.transform.FindChild("Window/SearchResult").GetComponent<TweenScale>();
		noHitWindow = resultWindowTween.transform.FindChild("NoHit").gameObject;
		hitWindow = resultWindowTween.transform.FindChild("Hit").gameObject;
		fraudWindow = resultWindowTween.transform.FindChild("Fraud").gameObject;
		appPlayer = hitWindow.transform.FindChild("FriendIcon").GetComponent<FriendIcon>();
		idInput = base.gameObject.transform.FindChild("Window/InputID/Input").GetComponent<UIInput>();
		myIDLabel = base.gameObject.transform.FindChild("Window/IDLabel").GetComponent<UILabel>();
		// Pads to nine digits; for example, 1234 shows as "000001234".
		myIDLabel.text = AppMgr.userData.userID.ToString("000000000");
		friendApplyWindow = base.gameObject.transform.FindChild("Window/ApplyResult").GetComponent<TweenScale>();
		friendApplyLabel = friendApplyWindow.transform.FindChild("ResultLabel").GetComponent<UILabel>();
		searchWindowTween = base.gameObject.transform.FindChild("Window").GetComponent<TweenScale>();
		mgr = AppMgr.getSceneBaseManager() as FriendMgr;
		// Stays hidden until openWindow activates it.
		base.gameObject.SetActive(false);
	}

	public void searchStart()
	{
		noHitWindow.SetActive(false);
		hitWindow.SetActive(false);
		fraudWindow.SetActive(false);
		mgr.header.collideEnableAll(true, true);
		mgr.footer.collideEnable(true);
		// Input shorter than SurfDef.PLAYER_ID_LENGTH shows the fraud panel without contacting the
		// server.
		if (idInput == null || idInput.value.Length < SurfDef.PLAYER_ID_LENGTH)
		{
			resultWindowTween.PlayForward();
			fraudWindow.gameObject.SetActive(true);
			return;
		}
		mgr.openCircleLoading(0.502f);
		WWWForm form = new WWWForm();
		form.AddField("friend_id", int.Parse(idInput.value));
		mgr.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "friend/search", webCallBackSearchResult, form);
	}

	public void webCallBackSearchResult(string text)
	{
		Dictionary<string, object> dictionary = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
		if (Convert.ToBoolean(dictionary["is_hit"]))
		{
			hitWindow.SetActive(true);
			IDictionary friend = (IDictionary)dictionary["friend_data"];
			appPlayer.SetInfoJson(friend);
			// Binds long-tap on the hit icon to that icon, using the data just loaded.
			appPlayer.setLongTapEvent(appPlayer);
		}
		else
		{
			noHitWindow.SetActive(true);
		}
		resultWindowTween.PlayForward();
		mgr.hideCircleLoading();
	}

	/// <summary>
	/// Sends the current input text again as the target ID, not an ID read back from the search
	/// reply.
	/// </summary>
	public void friendApply()
	{
		mgr.openCircleLoading(0.502f);
		WWWForm form = new WWWForm();
		form.AddField("friend_id", int.Parse(idInput.value));
		mgr.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "friend/search/approach", webCallBackApply, form);
	}

	public void webCallBackApply(string text)
	{
		Dictionary<string, object> dictionary = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
		friendApplyLabel.text = (string)dictionary["result_message"];
		friendApplyWindow.PlayForward();
		// Hides the search result panel while the apply result panel opens.
		resultWindowTween.PlayReverse();
		mgr.hideCircleLoading();
	}

	public void tapBtn()
	{
		string name = UIButton.current.name;
		switch (name)
		{
		case "NoHitCloseBtn":
		case "HitCloseBtn":
		case "ApplyResultCloseBtn":
			backWindow();
			// Also sends the manager back to TOP, so the header and sceneType agree with the
			// closed view.
			mgr.tapBackKey();
			break;
		}
	}

	public void openWindow()
	{
		base.gameObject.SetActive(true);
		// Removes the hide handler a previous backWindow added, so the forward tween's finish does
		// not deactivate the view.
		EventDelegate.Remove(searchWindowTween.onFinished, activeOff);
		searchWindowTween.PlayForward();
	}

	public void backWindow()
	{
		// The view deactivates once the reverse search tween finishes. The collideEnable…(false)
		// calls undo the true calls made in searchStart.
		EventDelegate.Add(searchWindowTween.onFinished, activeOff);
		idInput.value = string.Empty;
		mgr.header.collideEnableAll(false, true);
		mgr.footer.collideEnable(false);
		resultWindowTween.PlayReverse();
		searchWindowTween.PlayReverse();
		friendApplyWindow.PlayReverse();
	}

	public void activeOff()
	{
		base.gameObject.SetActive(false);
	}
}

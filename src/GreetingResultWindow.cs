/*
 * Shows a popup with a friend's icon and the server's greeting message. FriendMgr instantiates it
 * and calls setInfo; closeWindow reverses the scale tween and destroys the object when the tween
 * finishes.
 */
using UnityEngine;

public class GreetingResultWindow : MonoBehaviour
{
	private TweenScale scaleTween;

	private FriendIcon friendIcon;

	private UILabel explanatoryLabel;

	private SceneMgr mgr;

	private void Awake()
	{
		scaleTween = base.gameObject.transform.FindChild("Window").GetComponent<TweenScale>();
		friendIcon = base.gameObject.transform.FindChild("Window/FriendIcon").GetComponent<FriendIcon>();
		explanatoryLabel = base.gameObject.transform.FindChild("Window/ExplanatoryLabel").GetComponent<UILabel>();
		mgr = AppMgr.getSceneBaseManager();
	}

	public void setInfo(FriendDef.FriendData friendData, string explanatory)
	{
		friendIcon.friendData = friendData;
		// Copies the friend's main character ID onto the icon before updateData redraws it.
		friendIcon.charaIcon.charaData.masterCharaId = friendData.mainChara.charaData.masterCharaId;
		friendIcon.updateData();
		explanatoryLabel.text = explanatory;
		friendIcon.setLongTapEvent(friendIcon);
	}

	public void closeWindow()
	{
		// Undoes the collision changes made when the greeting button was tapped.
		mgr.header.collideEnableAll(false, true);
		mgr.footer.collideEnable(false);
		EventDelegate.Add(scaleTween.onFinished, destoryWindow);
		scaleTween.PlayReverse();
	}

	public void destoryWindow()
	{
		Object.Destroy(base.gameObject);
	}
}

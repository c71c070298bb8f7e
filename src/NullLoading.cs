/*
 * Shows the loading counter sprite for the app's ball ID on wake, keeping that ID in a static
 * field that other loading code also sets.
 */
using UnityEngine;

public class NullLoading : MonoBehaviour
{
	public const string BALL_ICON_NAME = "ball_icon_";

	public static int ballID = 1;
	private UISprite counterSprite;

	void Awake()
	{
		ballID = AppMgr.ballID;
		counterSprite = gameObject.transform.FindChild("LoadingCounter").GetComponent<UISprite>();
		counterSprite.spriteName = BALL_ICON_NAME + ballID.ToString("00");
	}
}

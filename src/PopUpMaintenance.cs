/*
 * Shows a maintenance notice loaded from a prefab. Awake runs during Instantiate and looks up the
 * child button, message label and window tween, so createInstance can fill the message and title
 * right away. createInstance then starts the window's scale-up tween and raises a static flag.
 * Tapping the title button asks the stored scene manager to go to the title scene.
 */
using UnityEngine;

public class PopUpMaintenance : MonoBehaviour
{
	public static bool isMaintenanceModeNow = false;

	private UIButton titleButton;
	private TweenScale popUpTween;

	private SceneMgr sceneMgr;
	private UILabel messageLabel;
	public UILabel titleLabel;

	public static PopUpMaintenance createInstance( Transform _transfome, SceneMgr _sceneMgr, string _message, string _title = "メンテナンス" )
	{
		PopUpMaintenance	_obj = (PopUpMaintenance)Instantiate(Resources.Load<PopUpMaintenance>("Prefab/Common/PopUpMaintenance"));
		_obj.gameObject.transform.parent = _transfome;
		_obj.gameObject.transform.position = Vector3.zero;
		_obj.gameObject.transform.localScale = Vector3.one;

		_obj.setSceneMgr( _sceneMgr );
		_obj.messageLabel.text = _message;
		_obj.titleLabel.text   = _title;

		_obj.startTweenScale();
		isMaintenanceModeNow = true;

		return _obj;
	}


	void Awake()
	{
		titleButton = this.gameObject.transform.FindChild( "Window/TitleBtn" ).GetComponent< UIButton >();
		popUpTween  = this.gameObject.transform.FindChild( "Window" ).GetComponent< TweenScale >();
		messageLabel = this.gameObject.transform.FindChild( "Window/ExplanatoryLabel" ).GetComponent< UILabel >();
	}


	public void setSceneMgr( SceneMgr _sceneMgr )
	{
		this.sceneMgr = _sceneMgr;
	}


	public void eventBtnTap()
	{
		if( this.sceneMgr != null ) {
			// The switch matches the GameObject name of the button that fired, so only a button
			// named TitleBtn changes the scene and any other name does nothing.
			switch( UIButton.current.name ) {
				case "TitleBtn" :
				this.sceneMgr.changeScene( SurfDef.Scene.SCENE_TITLE );
				break;
			}
		} else {
			AppMgr.DebugLog( SurfDef.DebugLogType.ERROR, "SceneMgr is null" );
		}
	}

	public void startTweenScale()
	{
		this.popUpTween.enabled = true;
		this.popUpTween.ResetToBeginning();
		this.popUpTween.PlayForward();
	}
}

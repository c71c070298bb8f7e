/*
 * Switches the pause menu among its button list, the progress-log window and the retire
 * confirmation.
 */
using UnityEngine;

public class BattleMenu : MonoBehaviour
{
	// リタイアウィンドウ
	private TweenScale	retireWindowTween;			
	
	// ボタンリスト
	private GameObject 	btnListWindow;		
	
	// 経過ログウィンドウ
	private GameObject 	logWindow;			
	
	void  Awake()
	{
		retireWindowTween = gameObject.transform.FindChild( "Window/RetireWindow" ).GetComponent<TweenScale>();
		logWindow = gameObject.transform.FindChild( "Window/LogWindow" ).gameObject;
		btnListWindow = gameObject.transform.FindChild( "Window/PoseWindow" ).gameObject;
	}
	
	public void onLogWindow( bool open )
	{
		if( open )
		{
			btnListWindow.SetActive( false );
			logWindow.SetActive( true );
		}
		else
		{
			btnListWindow.SetActive( true );
			logWindow.SetActive( false );
		}
	}
	
	public void tapBtn()
	{
		switch( UIButton.current.name)
		{
		// リタイアボタン押下
		case "RetireBtn":
			
			//ウィンドウを閉じる
			btnListWindow.SetActive( false );
			retireWindowTween.PlayForward();
			break;
		
			// キャンセルボタン押下
		case "RetireCancelBtn":
			
			//ウィンドウを閉じる
			btnListWindow.SetActive( true );
			retireWindowTween.transform.localScale = Vector3.zero;
			break;
		}
	}
}

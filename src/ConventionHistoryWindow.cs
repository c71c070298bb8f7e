using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// コンベンションの履歴ウィンドウ
/// </summary>
public class ConventionHistoryWindow : MonoBehaviour {

	/// <summary>
	/// ウィンドウのTween
	/// </summary>
	public TweenScale tweenScale;

	public UILabel contextLabel;

	/// <summary>
	/// 履歴無しラベル
	/// </summary>
	public UILabel notHistoryLabel;

	/// <summary>
	/// スクロールビュー
	/// </summary>
	public UIScrollView scrollView;

	/// <summary>
	/// グリッドレイアウト
	/// </summary>
	public UIGrid grid;

	/// <summary>
	/// スクロールバー
	/// </summary>
	public UIScrollBar scrollBar;

	/// <summary>
	/// ボタン
	/// </summary>
	public UIButton closeBtn;
	
	/// <summary>
	/// 履歴テキスト
	/// </summary>
	public string historyText;

	/// <summary>
	/// アクティブ時処理
	/// </summary>
	void Start () {
		notHistoryLabel.text = ConventionDef.HISTORY_EMPTY_CONTEXT;
	}
	
	/// <summary>
	/// 履歴ウィンドウオープン
	/// </summary>
	public void openWindow()
	{
		// History items are built only on the first open; later changes to historyText are not
		// shown.
		if(grid.transform.childCount <= 0)
		{
			createHistory();
		}
		
		grid.Reposition();
		grid.repositionNow = true;
		EventDelegate.Remove(tweenScale.onFinished, new EventDelegate.Callback(activeOff));
		
		//スケール値０に初期化
		tweenScale.transform.localScale = Vector3.zero;
		tweenScale.ResetToBeginning();
		
		//アクティブON
		gameObject.SetActive( true );
		//再生
		tweenScale.PlayForward();
	}
	
	/// <summary>
	/// 履歴ウィンドウ閉じる
	/// </summary>
	public void closeWindow()
	{
		//オブジェクトを非アクティブ化する処理を呼び出しに設定
		EventDelegate.Set(tweenScale.onFinished, new EventDelegate.Callback(activeOff));
		//逆再生で実行
		tweenScale.PlayReverse();
	}
	
	/// <summary>
	/// 履歴生成
	/// </summary>
	private void createHistory()
	{
		// A null historyText is not treated as empty, and it reaches createInstance.
		if(historyText == string.Empty)
		{
			notHistoryLabel.text = ConventionDef.HISTORY_EMPTY_CONTEXT;
			notHistoryLabel.gameObject.SetActive( true );
			return;
		}
		
		notHistoryLabel.gameObject.SetActive( false );
		ConventionHistoryItem instance = ConventionHistoryItem.createInstance( grid.transform, historyText );
	}
	
	/// <summary>
	/// アクティブオフ
	/// </summary>
	private void activeOff()
	{
		// This cast assumes the window is only used in the convention scene.
		ConventionMgr conventionMgr = (ConventionMgr)AppMgr.getSceneBaseManager();
		conventionMgr.header.collideEnableAll( false, true );
		conventionMgr.footer.collideEnable( false );
		gameObject.SetActive( false );
	}
}

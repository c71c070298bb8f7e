/*
 * Shows a convention result popup with title, rank, points and reward icons. createInstance loads,
 * parents and hides the window, and gives the reward panel a depth one above the given value.
 * setInfo fills the labels and creates one reward icon per entry in reward_list_array. openWindow
 * activates the window, starts the icons' texture loads and plays the scale tween forward.
 * closeWindow plays it in reverse and deactivates the window when it finishes. setInfo should come
 * before openWindow, since only icons that already exist at open get their textures loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// コンベンションの結果ウィンドウ
/// </summary>
public class ConventionHomeResultWindow : MonoBehaviour {
	
	/// <summary>
	/// ウィンドウのTween
	/// </summary>
	public TweenScale tweenScale;
	
	/// <summary>
	/// コンベンション名ラベル
	/// </summary>
	public UILabel conventionTitleLabel;
	
	/// <summary>
	/// ランキングラベル
	/// </summary>
	public UILabel rankLabel;
	
	/// <summary>
	/// ポイントラベル
	/// </summary>
	public UILabel pointLabel;
	
	/// <summary>
	/// 閉ボタン
	/// </summary>
	public UIButton closeButton;
	
	/// <summary>
	/// コンベンション報酬用スクロールビュー
	/// </summary>
	public UIScrollView rewardScrollView;
	
	/// <summary>
	/// コンベンション報酬アイコンのグリッドレイアウト
	/// </summary>
	public UIGrid grid;
	
	/// <summary>
	/// JSONデータ格納用領域
	/// </summary>
	private System.Collections.IDictionary resultJsonData;
	
	/// <summary>
	/// 報酬アイテムのアイコンリスト
	/// </summary>
	private List<ConventionHomeRewardIcon> rewardItemIconList = new List<ConventionHomeRewardIcon>();
	
	/// <summary>
	/// 生成処理
	/// </summary>
	/// <param name="parent">親オブジェクトのTransform</param>
	/// <param name="depth">ウィンドウに設定する第二描画優先度</param>
	/// <returns>生成したウィンドウ</returns>
	public static ConventionHomeResultWindow createInstance(Transform parent,  int depth = 30)
	{
		string path = "Prefab/Convention/ConventionHomeResultWindow";
		ConventionHomeResultWindow instance = (ConventionHomeResultWindow)Instantiate( Resources.Load<ConventionHomeResultWindow>( path ) );
		instance.transform.parent = parent;
		instance.transform.localScale = Vector3.one;
		instance.transform.localPosition = Vector3.zero;
		// The reward panel draws one depth level above the given value, e.g. the default 30 gives
		// 31.
		instance.rewardScrollView.panel.depth = depth + 1;
		
		//不要ならActive falseに
		instance.transform.gameObject.SetActive( false );
		
		return instance;
	}
	
	/// <summary>
	/// ウィンドウ表示用情報の設定
	/// </summary>
	/// <param name="jsonData">コンベンションデータ</param>
	public void setInfo(System.Collections.IDictionary jsonData)
	{
		resultJsonData = jsonData;
		
		conventionTitleLabel.text = Convert.ToString( jsonData["name"] );
		rankLabel.text = Convert.ToString( jsonData["rank"] );
		pointLabel.text = Convert.ToString( jsonData["total_point"] );
		
		// Without this key no icons are made and only the labels show. A repeated setInfo adds
		// icons to the existing list, because the list is never cleared.
		if(jsonData.Contains("reward_list_array") ) 
		{
			//報酬情報（あれば）を作成
			System.Collections.IList rewardItemlist = (System.Collections.IList)jsonData["reward_list_array"];
			foreach( System.Collections.IDictionary rewardItemIcon in rewardItemlist)
			{
				ConventionHomeRewardIcon rewardicon = ConventionHomeRewardIcon.createInstance( grid.transform );
				rewardicon.setInfo(rewardItemIcon);
				rewardItemIconList.Add(rewardicon);
			}
		}
	}
	
	/// <summary>
	/// ウィンドウオープン
	/// </summary>
	public void openWindow()
	{
		//スケール値０に初期化
		tweenScale.transform.localScale = Vector3.zero;
		tweenScale.ResetToBeginning();
		// This removes the activeOff that closeWindow may have left on onFinished, so reopening
		// during a close does not hide the window when the forward tween ends.
		EventDelegate.Remove(tweenScale.onFinished, new EventDelegate.Callback(activeOff));
		
		//アクティブON
		gameObject.SetActive( true );
		
		//アイテムのメモリアルアイコンのテクスチャをロード
		foreach( ConventionHomeRewardIcon rewardIcon in rewardItemIconList)
		{
			// Loading runs after SetActive(true), because the icons start coroutines, which need
			// an active object.
			rewardIcon.loadMemoryTexture();
		}
		
		//再生
		tweenScale.PlayForward();
	}
	
	/// <summary>
	/// ウィンドウ閉じる
	/// </summary>
	public void closeWindow()
	{
		// Set replaces any other finish handler, so the reverse tween's end only deactivates the
		// window.
		EventDelegate.Set(tweenScale.onFinished, new EventDelegate.Callback(activeOff));
		//逆再生
		tweenScale.PlayReverse();
	}
	
	/// <summary>
	/// アクティブオフ
	/// </summary>
	private void activeOff()
	{
		gameObject.SetActive( false );
	}
}

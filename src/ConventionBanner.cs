/*
 * Builds one banner for the convention scene and wires it to the scene manager. createInstance
 * loads the prefab and parents it. setJsonData then fills the labels from one server record,
 * stores the banner id, and passes the nested memory record to a MemoryData and to the icon. It
 * also hooks up the press, release and click handlers. A tap opens the memory detail window that
 * the manager shares, switches the manager's scene type and stops banner auto-move. setJsonData
 * must run before any tap, because tapBannerEvent reads the conventionMgr it stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// コンベンション管理シーンに表示するバナー
/// </summary>
public class ConventionBanner : MonoBehaviour {
	/// <summary>
	/// メモリアル名表示ラベル
	/// </summary>
	public UILabel memoryNameLabel;
	/// <summary>
	/// SP特効表示ラベル
	/// </summary>
	public UILabel specialTextLabel;
	/// <summary>
	/// パラメータ値合計表示ラベル
	/// </summary>
	public UILabel paramTotalLabel;
	/// <summary>
	/// レセプション値表示ラベル
	/// </summary>
	public UILabel paramReceiveLabel;
	/// <summary>
	/// スパイク値表示ラベル
	/// </summary>
	public UILabel paramSpikeLabel;
	/// <summary>
	/// サーブ値表示ラベル
	/// </summary>
	public UILabel paramServeLabel;
	/// <summary>
	/// トス値表示ラベル
	/// </summary>
	public UILabel paramTossLabel;
	/// <summary>
	/// ブロック値表示ラベル
	/// </summary>
	public UILabel paramBlockLabel;
	/// <summary>
	/// ドラッグスクロール用
	/// </summary>
	public UIDragScrollView dragScrollView;
	/// <summary>
	/// イベントトリガー用
	/// </summary>
	public UIEventTrigger eventTrigger;
	/// <summary>
	/// メモリアルアイコン
	/// </summary>
	public MemoryListIcon memoryListIcon;
	/// <summary>
	/// メモリアルアイコンのコライダー
	/// </summary>
	public BoxCollider memoryIconCollision;

	/// <summary>
	/// シーン管理クラス
	/// </summary>
	private ConventionMgr conventionMgr;
	/// <summary>
	/// バナーIDを格納
	/// </summary>
	private int id;
	
	/// <summary>
	/// Each banner owns one MemoryData. setJsonData fills it, and the same object is handed to the
	/// icon and to the detail window on tap.
	/// </summary>
	private MemoryData memoryData = new MemoryData();

	/// <summary>
	/// バナーの作成
	/// </summary>
	/// <returns>作成したバナー</returns>
	/// <param name="parent">親になるオブジェクトのtransform</param>
	public static ConventionBanner createInstance(Transform parent)
	{
		// The prefab is loaded from Resources by the name at index 2 of BannerDef.PREFAB_NAME,
		// under the Prefab/Convention folder.
		string path = "Prefab/Convention/" + BannerDef.PREFAB_NAME[ 2 ];
		ConventionBanner instance = (ConventionBanner)Instantiate( Resources.Load<ConventionBanner>(path)); 
		//親子付け
		instance.gameObject.transform.parent = parent;
		// Assigning transform.parent keeps the world position and scale, so both are reset here to
		// sit the banner at the parent's origin at unit size.
		instance.gameObject.transform.localPosition = Vector3.zero;
		instance.gameObject.transform.localScale = Vector3.one;
		
		return instance;
	}
	
	/// <summary>
	/// サーバーから取得したデータを設定
	/// </summary>
	/// <param name="objID">バナーIDとしてゲームオブジェクトに設定するID</param>
	/// <param name="jsonData">JSONデータ</param>
	/// <param name="pressEvent">ボタンプレス時イベント</param>
	/// <param name="releaseEvent">ボタンリリース時イベント</param>
	/// <param name="sceneMgr">バナーを生成したシーンのシーン管理クラス</param>
	public void setJsonData( int objID, System.Collections.IDictionary jsonData, EventDelegate pressEvent, EventDelegate releaseEvent, ConventionMgr sceneMgr) 
	{
		// The nested "memory_data" dictionary supplies the displayed name and the data for
		// MemoryData; the cast throws if that key holds anything other than a dictionary.
		System.Collections.IDictionary memoryJsonData = (System.Collections.IDictionary)jsonData["memory_data"];
		memoryNameLabel.text = Convert.ToString( memoryJsonData["memory_name"] );
		
		id = objID;

		specialTextLabel.text = Convert.ToString( jsonData["event_special_up_txt"] );
		// Each value goes through Convert.ToInt32 before display, so numeric JSON of any type
		// shows as an integer; a fractional value is rounded to the nearest even, e.g. 12.5 shows
		// "12".
		paramTotalLabel.text = Convert.ToInt32( jsonData["total"] ).ToString();
		paramReceiveLabel.text = Convert.ToInt32( jsonData["receive"] ).ToString();
		paramSpikeLabel.text = Convert.ToInt32( jsonData["spike"] ).ToString();
		paramServeLabel.text = Convert.ToInt32( jsonData["serve"] ).ToString();
		paramTossLabel.text = Convert.ToInt32( jsonData["toss"] ).ToString();
		paramBlockLabel.text = Convert.ToInt32( jsonData["block"] ).ToString();
		
		memoryData.setJsonData( memoryJsonData );
		memoryListIcon.setMemoryData(memoryData);
		memoryListIcon.changeDisplay( MemoryListDef.MemoryDisplayState.RARITY );
		// With the icon's collider off, touches on the icon are not caught by the icon itself.
		memoryIconCollision.enabled = false;
		// The texture loads in a coroutine owned by this banner, so it stops if the banner is
		// deactivated or destroyed first.
		StartCoroutine( memoryListIcon.loadMemoryTexture( memoryData ));
		
		conventionMgr = sceneMgr;
		// Add appends, so a second setJsonData call registers press and release twice; onClick
		// uses Set, which replaces, so the tap handler stays single.
		eventTrigger.onPress.Add( pressEvent );
		eventTrigger.onRelease.Add( releaseEvent );
		EventDelegate.Set( eventTrigger.onClick, new EventDelegate.Callback(tapBannerEvent) );
	}
	
	/// <summary>
	/// バナータップ時処理
	/// </summary>
	private void tapBannerEvent()
	{
		// The detail window is created on the first tap from any banner and kept on the manager,
		// so later taps reuse it.
		if( conventionMgr.memoryDetail == null )
		{
			conventionMgr.memoryDetail = MemoryListDetail.createInstance( conventionMgr.objNGUIRoot.transform, MemoryDef.DETAIL_WINDOW_CREATE_POSITION );
		
		}
		conventionMgr.memoryDetail.gameObject.SetActive( true );
		conventionMgr.memoryDetail.setDetailData( memoryData, true, false, true );
		conventionMgr.memoryDetail.openWindow();
		
		// The current scene type is saved as the previous one before switching to MEMORY_DATEIL.
		conventionMgr.preSceneType = conventionMgr.nowSceneType;
		conventionMgr.nowSceneType = ConventionDef.SceneType.MEMORY_DATEIL;
		
		// Auto-scrolling of the banner list is stopped while the detail window is shown.
		conventionMgr.bannerList.stopBannerAutoMove();
	}
	
	/// <summary>
	/// バナーID取得
	/// </summary>
	/// <returns>バナーID</returns>
	public int ID
	{
		get
		{
			return id;
		}
	}
}

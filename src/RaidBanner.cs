/*
 * A tappable banner for a scrollable list. createInstance spawns it under a parent. setData copies
 * the banner data and registers the tap, press and release handlers. It also hides the banner when
 * its linked gasha id is not in AppMgr.gashaDataList. On tap, eventBannerTap takes the first case
 * that applies: open the web URL, open the announcement window in the home scene, or change scene.
 */
using UnityEngine;

/// <summary>
/// ホーム地点のバナー
/// </summary>
public class RaidBanner : MonoBehaviour {
	public ABSprite m_BannerSprite;
	public UIButton m_BannerButton;
	public UILabel m_Explanation;
	public UIEventTrigger m_TapEvent;
	public UIDragScrollView m_DragScroll;

	private int m_Id;
	private SurfDef.Scene m_NextScene = SurfDef.Scene.SCENE_NULL;
	private int m_EeventId;
	private string m_WebUrl = string.Empty;
	private int m_AnnounceId;
	
	/// <summary>
	/// このクラスのインスタンスを生成し、オブジェクトを返す
	/// </summary>
	/// <param name="_parentTransform">親となるオブジェクトの Transform</param>
	/// <returns>このスクリプトがアタッチされたUnityオブジェクト</returns>
	public static RaidBanner createInstance( Transform _parentTransform ) {
		string fileName = "Prefab/Raid/Dynamic/RaidBanner";
		
		// リソースからプレハブを読み込み
		RaidBanner obj = Instantiate( Resources.Load<RaidBanner>(fileName) ) as RaidBanner;
		
		// ペアレントを登録
		obj.gameObject.transform.parent = _parentTransform;
		
		// 座標をゼロ
		obj.gameObject.transform.localPosition = Vector3.zero;
		obj.gameObject.transform.localScale = Vector3.one;
		
		return obj;
	}

	/// <summary>
	/// データセット用
	/// </summary>
	/// <param name="_objID">タグ分けIDや親条件IDなど繋ぎ合わせIDとして使用する</param>
	/// <param name="_raidbannerData">web情報から取得してきたRaidDef.RaidBannerDataのInstance</param>
	/// <param name="_pressEvent">長押し用のEvent関数</param>
	/// <param name="_releaseEvent">長押し用のEvent関数</param>
	public void setData( int _objID ,RaidDef.RaidBannerData _raidbannerData ,EventDelegate _pressEvent = null ,EventDelegate _releaseEvent = null ) {
		string fileType = string.Empty;

		// 紐づくガシャが無い場合は無効化しておく
		int gashaId = _raidbannerData.gashaId;
		// A gashaId of 0 means no linked gasha, so the banner stays visible.
		if(gashaId != 0) {
			bool isExist = false;

			foreach(GashaData data in AppMgr.gashaDataList) {
				if(data.gashaId == gashaId) {
					isExist = true;
					break;
				}
			}
			
			//Hierarchyから外すことで非表示化   
			if(!isExist) {
				this.gameObject.SetActive(false);
				// Moving it up to the grandparent removes it from its parent's children; the data
				// below is still set.
				this.gameObject.transform.parent = this.gameObject.transform.parent.parent;
			}
		}

		m_Id		= _objID;
		// fileType is empty, so the sprite name is just the id as text, e.g. id 12 gives "12".
		m_BannerSprite.spriteName = fileType + _raidbannerData.id.ToString();
		m_Explanation.text		= _raidbannerData.explanation;
		m_NextScene	= _raidbannerData.nextScene;
		m_EeventId	= _raidbannerData.eventId;
		m_WebUrl	= _raidbannerData.webUrl;
		m_AnnounceId= _raidbannerData.announceId;

		// タップ用のEvent関数を入れる
		EventDelegate func	= new EventDelegate( this ,"eventBannerTap" );
		// Each setData call adds another tap handler, so calling it twice runs the tap twice.
		m_BannerButton.onClick.Add( func );

		// 必要に応じて長押し用のEvent関数を入れる
		m_TapEvent.onPress.Add( _pressEvent );
		m_TapEvent.onRelease.Add( _releaseEvent );
	}
	/// <summary>
	/// ドラッグ移動の有効・無効設定用
	/// </summary>
	/// <param name="_enable">有効・無効</param>
	public void setDragEnable( bool _enable ) {
		m_DragScroll.enabled = _enable;
	}
	/// <summary>
	/// IDを取得する
	/// </summary>
	public int getID() {
		return m_Id;
	}
	
	/// <summary>
	/// 持っているデータを見て遷移する
	/// </summary>
	void eventBannerTap() {
		// ページ遷移確認
		if(m_WebUrl != string.Empty) {
			Application.OpenURL(m_WebUrl);
		}
		else if (m_AnnounceId > 0) {
			if (AppMgr.nowScene == SurfDef.Scene.SCENE_HOME) {
				HomeMgr mgr = (HomeMgr)AppMgr.getSceneBaseManager();
				mgr.announceWindow.openWindow();
				mgr.announceWindow.openWevView(m_AnnounceId);
			}
		}
		// シーン切り替え
		else if (((int)SurfDef.Scene.SCENE_HOME < (int)m_NextScene) && ((int)m_NextScene < (int)SurfDef.Scene.SCENE_NULL)) {		// シーン切り替えID
			// An eventId of 0 leaves BannerList.eventSceneChangeID as it was.
			if(m_EeventId != 0) {
				BannerList.eventSceneChangeID = m_EeventId;
			}
			AppMgr.getSceneBaseManager().changeScene(m_NextScene);
		}
		else {
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "nextSceneID Data None...");
		}
	}
}

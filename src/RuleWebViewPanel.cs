/*
 * Hosts a web view inside a UI panel. createInstance may change the shared top-offset rate before
 * instantiating. Awake runs during Instantiate and reads that rate to set the web view margins
 * from the screen height. The open and close methods start the controller's coroutines and toggle
 * the panel.
 */
using UnityEngine;

/// <summary>
/// WebビューのURLを表示
/// </summary>
public class RuleWebViewPanel : MonoBehaviour
{
	public UIPanel	m_Panel;
	public UIButton	m_CloseBtn;

	private WebViewCntroller	m_WebCtrl;

	// 表示するURLを設定
	private string	m_Url = "https://terms.example/terms";

	/// <summary>
	/// インスタンスの生成
	/// </summary>
	/// <returns>生成したInstance</returns>
	static public RuleWebViewPanel createInstance( Transform _parent, int _depth ) {
		// WEBビュー表示用のオフセット用に変更
		if ( UIRoot.list != null && UIRoot.list[0].fitWidth ) {
			AnnounceDef.m_ViewTopRate = 0.15f;
		}

		string	prefabName = "Prefab/Common/RuleWebViewPanel";
		RuleWebViewPanel obj = (RuleWebViewPanel)Instantiate (Resources.Load<RuleWebViewPanel>(prefabName));
		obj.transform.parent = _parent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.m_Panel.depth = _depth;

		return obj;
	}

	private void Awake() {
		m_WebCtrl = this.gameObject.AddComponent<WebViewCntroller>();

		// WEBビュー表示用のオフセットをセット
		m_WebCtrl.rectMargin	= new Rect(0f, Screen.currentResolution.height * AnnounceDef.m_ViewTopRate, 0f, -(Screen.currentResolution.height * AnnounceDef.m_ViewTopRate));
	}

	/// <param name="_url">Url</param>
	public void setURL( string _url ) {
		m_Url = _url;
	}

	/// <summary>
	/// webビューを開く
	/// </summary>
	public void openWebView() {
		this.gameObject.SetActive(true);

		m_WebCtrl.url = m_Url;
		this.StartCoroutine( m_WebCtrl.openWebView() );
	}

	/// <summary>
	/// webビューを閉じる
	/// </summary>
	public void closeWebView() {
		if ( m_WebCtrl.getShowWebView() ) {
			// The close coroutine runs on another object because this one is deactivated on the
			// next line, and deactivating an object stops its own coroutines.
			AppMgr.getSceneBaseManager().StartCoroutine( m_WebCtrl.closeWebView(null) );
		}
		this.gameObject.SetActive(false);
	}
}

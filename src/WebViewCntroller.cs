/*
 * Shows a web page in a WebViewObject added in Awake, and turns messages from the page into
 * actions. openWebView initializes it with a message handler, applies rectMargin, loads url and
 * makes it visible. Every message first goes to tapChangeScene, which either opens an external URL
 * for an "HP_URL:" message or parses a "scene_id_…" message and changes scene. The same message is
 * then compared with the callBacks keys, and a match hides the view and runs that key's delegate.
 * isShowingWebView follows these show and hide calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WebViewCntroller : MonoBehaviour {

    /// <summary>
    ///  HPのURL用キー
    /// </summary>
    private const string HP_KEY = "HP_URL:";

    /// <summary>
    /// This is added in Awake, so openWebView's wait loop only spins if it runs before Awake.
    /// </summary>
    private WebViewObject webViewObject;

	/// <summary>
	/// ウェブビュー表示中のフラグ
	/// </summary>
	private bool isShowingWebView = false;
		
	/// <summary>
	/// ウェブビューのURL
	/// </summary>
	public string url = "http://www.studio.example/";
	
	/// <summary>
	/// マージン情報
	/// </summary>
	public Rect rectMargin = new Rect(0f, 0f, 0f, 0f);
	
	/// <summary>
	/// ウェブview用のコールバック辞書
	/// </summary>
	public Dictionary<string, EventDelegate> callBacks = new Dictionary<string, EventDelegate>();
	
	/// <summary>
	/// アウェイク処理
	/// </summary>
	private void Awake()
	{
		webViewObject = (WebViewObject)gameObject.AddComponent<WebViewObject>();
	}
	
	/// <summary>
	/// ウェブビュー表示
	/// </summary>
	public IEnumerator openWebView()
	{
		// The coroutine yields a frame at a time until Awake has added the component.
		while (webViewObject == null)
		{
			yield return 0;
		}
		webViewObject.Init (
			(msg) => {
                // Scene handling runs first for every message, whether or not it matches a
                // callback key.
                tapChangeScene(msg);
				AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "CallFromWebView message: " + msg);
				foreach(KeyValuePair<string, EventDelegate> kvp in callBacks)
				{
					// Only an exact key match closes the view; closeWebView runs the delegate
					// after the end of the frame.
					if(msg == kvp.Key)
					{
						isShowingWebView = false;
						//ウェブビューを閉じる
						StartCoroutine(closeWebView(kvp.Value));
					}
				}
			}
        );
        AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "height = " + Screen.currentResolution.height + " width = " + Screen.currentResolution.width);

        // The margins come from xMin, yMin, xMax and yMax, e.g. Rect(10, 20, 30, 40) gives 10, 20,
        // 40, 60.
        webViewObject.SetMargins((int)rectMargin.xMin,
                                    (int)rectMargin.yMin,
                                    (int)rectMargin.xMax,
                                    (int)rectMargin.yMax);

        webViewObject.LoadURL(url);
		
		webViewObject.SetVisibility(true);
		isShowingWebView = true;
		yield return 0;
	}
	
	/// <summary>
	/// ウェブビュー閉じる
	/// </summary>
	public IEnumerator closeWebView(EventDelegate callBack = null)
	{
		//この処理を入れないとwebviewをしたタッチが下のレイヤ-にも影響を与えてしまう
        yield return new WaitForEndOfFrame();

		// After hiding, the flag is cleared and the optional delegate runs.
		webViewObject.SetVisibility(false);
		
		isShowingWebView = false;
		if(callBack != null)
		{
			callBack.Execute();
		}
	}
	
	/// <summary>
	/// ウェブビュー表示中のフラグを取得
	/// </summary>
	/// <returns>ウェブビュー表示中のフラグ</returns>
	public bool getShowWebView()
	{
		return isShowingWebView;
	}

    /// <summary>
    /// タップされた際のシーン遷移
    /// </summary>
    /// <param name="htmlKey">遷移先シーンキー</param>
    private void tapChangeScene(string htmlKey)
    {
        //遷移先シーンキーが未指定の場合、"_"で結合されたシーンを渡しているため、ここのコードを通る
        if (htmlKey.IndexOf(HP_KEY) != -1)
        {
            // This strips the 7-character "HP_URL:" key from the front, e.g. "HP_URL:page" (length
            // 11) gives Substring(7, 4) = "page".
            int        urlLength = htmlKey.Length - HP_KEY.Length;

            // HPの場合
            // ファイル名を削除する
            string     str = htmlKey.Substring(HP_KEY.Length, urlLength);

            AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "open WebPage :" + str);

            Application.OpenURL(str);

            return;
        }

        string[]   htmlKeys = new string[3];
        // 「バナー情報」or 「ピックアップイベントシーン」情報を取得
        if (htmlKey.IndexOf("_") != -1)
        {
            // Split replaces the preset array, e.g. "3_12_5" gives ["3", "12", "5"]; the third
            // part is read only for training.
            htmlKeys = htmlKey.Split('_');
        }
        else
        {
            AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "HTML File unknown tap key : [" + htmlKey + "]");
            return;
        }

        // int.Parse throws on a non-numeric part. At least two parts are needed, and three for
        // SCENE_TRAINING.
        int        sceneId = int.Parse(htmlKeys[0]);
        int        id      = int.Parse(htmlKeys[1]);

        // The first part is used both as the scene enum value and as the index into
        // SurfDef.SCENE_NAME.
        SurfDef.Scene scene = (SurfDef.Scene)sceneId;

        switch (scene)
        {
            case SurfDef.Scene.SCENE_GASHA:
                // The target id is stored in a static field before changeScene is called.
                BannerList.eventSceneChangeID = id;
                break;
            case SurfDef.Scene.SCENE_TRAINING:
                BannerList.eventSceneChangeID = id;
                TrainingMgr.openAreaMenuID = int.Parse(htmlKeys[2]);
                break;
            default://それ以外endcardの場合
                // For any other scene, the id goes to AnnounceWindow instead of BannerList.
                AnnounceWindow.announceOpenSceneID = id;//endcardで表示させるウィンドウのID
                break;
        }
        AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "changeScene :" + SurfDef.SCENE_NAME[sceneId]);
        // The scene change is requested through the current scene manager after the static targets
        // are set.
        AppMgr.getSceneBaseManager().changeScene((SurfDef.Scene)sceneId);
    }
}

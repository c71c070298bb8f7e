/*
 * Sets up the asset bundle manager in a coroutine. The loader object is kept across scene loads,
 * and the download base URL is the app's asset bundle address plus a per-platform folder and a
 * slash. Initialize then waits until the manifest load operation finishes. Any platform other than
 * Android or iPhone uses the Windows folder.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// AssetBundleのロードを管理するクラスのベース.
/// </summary>
public class BaseLoader : MonoBehaviour
{
	/// <summary>
	/// Must be run with StartCoroutine. If AssetBundleManager.Initialize returns null, it completes
	/// without waiting.
	/// </summary>
	public IEnumerator Initialize()
    {
		DontDestroyOnLoad(gameObject);

		// プラットフォームの取得
		string platform = GetPlatformFolderForAssetBundles();

		// AssetBundleManager初期化
		AssetBundleManager.BaseDownloadingURL = AppMgr.GetAssetBundlesAddr() + platform + "/";
		AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize (platform);
		
		if (null != request)
		{
			yield return StartCoroutine(request);
		}
    }

	/// <summary>
	/// プラットホーム名から、保存先フォルダ名を取得.
	/// </summary>
	public static string GetPlatformFolderForAssetBundles()
	{
		string folder = string.Empty;

		switch(Application.platform)
        {
        case RuntimePlatform.Android:
            folder = "Android";
            break;
        
        case RuntimePlatform.IPhonePlayer:
            folder = "iOS";
            break;
        
        // The editor and every other platform fall through to this folder.
        default:
            folder = "Windows";
            break;
		}

		return folder;
	}
}

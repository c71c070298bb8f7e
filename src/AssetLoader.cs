/*
 * Lets plain callers load assets through AssetBundleManager without running coroutines themselves.
 * A lazily created, persistent component starts each load coroutine. The coroutine queues an
 * operation with AssetBundleManager, waits on it as a nested coroutine until IsDone, then reads
 * the asset and passes it to a callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

//staticクラスでは出来ない unity3dのスクリプトコンポーネントにするためにMonoBehaviourを継承
public class AssetLoader : MonoBehaviour {

	private static AssetLoader m_Instance;
	public static AssetLoader Instance {
		get {
			// The first access creates the host object and keeps it across scene loads; later
			// accesses reuse it.
			if( m_Instance == null ) {
				// インスタンスがnullの場合=まだ一度も使われていなかったらクラスをGameObjectに持たせる
				// _AssetLoaderという名前のGameObjectを作り、ここのスクリプトをそのGameObjectにAddComponentする
				GameObject obj = new GameObject( "_AssetLoader" );	
				//シーンを遷移しても削除してほしくないオブジェクトなのでDon’t destroy on load属性を追加します。
				UnityEngine.Object.DontDestroyOnLoad( obj );
				m_Instance = obj.AddComponent<AssetLoader>();
			}
			return m_Instance;
		}
	}
	

	/// <summary>
	/// AssetBundleからasset読み込みメソッド
	/// </summary>
	public void Download<T>(string abName, string assetName, Callback<T> cb ) where T : UnityEngine.Object
	{
		StartCoroutine(DownloadCoroutine<T>( abName, assetName, cb ));
	}
	/// <summary>
	/// 複合メソッド：Coroutine
	/// </summary>
	public IEnumerator DownloadCoroutine<T>(string abName, string assetName, Callback<T> cb)  where T : UnityEngine.Object
	{
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(abName, assetName, typeof(T), true);
		if (request == null){
			yield break;
		}
		// The operation is an IEnumerator whose MoveNext stays true until IsDone, so this line
		// waits until the load has finished.
		yield return StartCoroutine(request);
		T Obj = request.GetAsset<T> ();
		if (Obj != null) {
			AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "[DL "+typeof(T).Name+"] AB load OK bundlename="+abName+" name="+assetName);
		}else{
			Debug.LogWarning("[DL "+typeof(T).Name+"] AB load NG bundlename="+abName+" name="+assetName);
		}

        if (cb != null)
        {
            // The callback also runs when the asset was not found, receiving null.
            cb(Obj);
        }
	}

	public IEnumerator DownloadCoroutineOnlyCache(string abName, string assetName)
	{
		// Passes decryptFlag false and reads no asset, so it only brings the bundle into the cache
		// and the loaded table; the log line is written whether or not loading succeeded.
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(abName, assetName, typeof(UnityEngine.Object), false);
		if (request == null){
			yield break;
		}
		yield return StartCoroutine(request);

		AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "[DL CacheOnly] AB load OK bundlename="+abName+" name="+assetName);
	}
	
	public delegate void Callback<T>( T obj );

}
/// <summary>
/// Groups a bundle name, an asset name and an optional callback that receives the loaded
/// GameObject.
/// </summary>
public struct ASSET
{
    public string bundleName;
    public string name;
    public cb afterLoadCallBack;

    public ASSET(string bundleName, string Name, cb Callback = null)
    {
        this.bundleName = bundleName;
        this.name = Name;
        this.afterLoadCallBack = Callback;
    }
    public delegate void cb(GameObject obj);
};

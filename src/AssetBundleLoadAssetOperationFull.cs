using UnityEngine;
using System.Collections;

/// <summary>
/// Waits until the bundle (and its dependencies) is loaded in AssetBundleManager, then starts an
/// asynchronous load of the asset from it. Update returns false once the request has been started
/// or the download failed, so the manager drops it from the in-progress list.
/// </summary>
public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
{
	protected string m_AssetBundleName;
	protected string m_AssetName;
	protected string m_DownloadingError;
	protected System.Type m_Type;
	protected AssetBundleRequest m_Request = null;

	public AssetBundleLoadAssetOperationFull (string bundleName, string assetName, System.Type type)
	{
		m_AssetBundleName = bundleName;
		m_AssetName = assetName;
		m_Type = type;
	}

	// 読み込み完了前、または失敗時はnull
	public override T GetAsset<T> ()
	{
		if (m_Request != null && m_Request.isDone)
		{
			return m_Request.asset as T;
		}
		return null;
	}

	public override bool Update ()
	{
		if (m_Request != null)
		{
			return false;
		}

		LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle (m_AssetBundleName, out m_DownloadingError);
		if (bundle != null)
		{
			m_Request = bundle.m_AssetBundle.LoadAssetAsync (m_AssetName, m_Type);
			return false;
		}
		if (m_DownloadingError != null)
		{
			Debug.LogError (m_DownloadingError);
			return false;
		}
		// まだダウンロード中
		return true;
	}

	public override bool IsDone ()
	{
		if (m_Request == null && m_DownloadingError != null)
		{
			return true;
		}
		return m_Request != null && m_Request.isDone;
	}
}

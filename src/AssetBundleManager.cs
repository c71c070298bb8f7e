/*
 * Downloads asset bundles over WWW, keeps them in static tables keyed by bundle name, and
 * reference-counts them so that shared dependencies are released only when no user remains.
 * Initialize must run first: it creates the persistent component whose Update drives everything,
 * and it queues the manifest bundle that later calls need for variant remapping, hashes and
 * dependencies. A request goes from LoadAssetBundle into m_DownloadingWWWs. Each frame, Update
 * moves finished downloads into m_LoadedAssetBundles, directly or through a decrypt coroutine,
 * records failures in m_DownloadingErrors, and then advances queued operations until they finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*//////////////////////////////////////
    
    AssetLoader.cs => AssetBundleManager.cs

    Asset管理クラス

*///////////////////////////////////////

public class LoadedAssetBundle
{
    public AssetBundle m_AssetBundle;
    /// <summary>
    /// Starts at 1 for the request that created the entry. LoadAssetBundleInternal adds one for
    /// each later request of a loaded bundle, and UnloadAssetBundleInternal unloads the bundle when
    /// the count falls back to 0.
    /// </summary>
    public int m_ReferencedCount;

    public LoadedAssetBundle(AssetBundle assetBundle)
    {
        m_AssetBundle = assetBundle;
        m_ReferencedCount = 1;
    }
}

/// <summary>
/// All state is static and shared, and Initialize adds a host object only when none exists, so
/// Update drives the tables from a single component.
/// </summary>
public class AssetBundleManager : MonoBehaviour {

    static string m_BaseDownloadingURL = string.Empty;

    /// <summary>
    /// Pairs a download with whether Update should look inside the finished bundle for an encrypted
    /// payload.
    /// </summary>
    public struct REQUEST
    {
        public WWW www;
        public bool decryptFlag;

        public REQUEST(WWW www, bool decryptFlag)
        {
            this.www = www;
            this.decryptFlag = decryptFlag;
        }
    }

    static string[] m_Variants = new string[] { };
    static AssetBundleManifest m_AssetBundleManifest = null;
    static Dictionary<string, LoadedAssetBundle> m_LoadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();
    /// <summary>
    /// Bundles whose download finished and that wait for a decode slot or for decryption;
    /// UnloadAssetBundleAll unloads any left here.
    /// </summary>
    static Dictionary<string, AssetBundle> m_DecodingWaits = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Names whose DecryptAssetBundle coroutine is running; Update compares its count with
    /// SurfDef.MEMORY_PARALLEL_LOAD_NUM.
    /// </summary>
    static List<string> m_Decodings = new List<string>();
    /// <summary>
    /// Update walks this in key order. A name stays here until its download fails, turns out
    /// invalid, or gets a decode slot.
    /// </summary>
    static SortedDictionary<string, REQUEST> m_DownloadingWWWs = new SortedDictionary<string, REQUEST>();
    /// <summary>
    /// Cleared only by Initialize, so a failed name keeps making GetLoadedAssetBundle return null
    /// until then.
    /// </summary>
    static Dictionary<string, string> m_DownloadingErrors = new Dictionary<string, string>();
    static List<AssetBundleLoadOperation> m_InProgressOperations = new List<AssetBundleLoadOperation>();
    /// <summary>
    /// Dependency names per bundle, recorded when a new download requests them and used to release
    /// them on unload.
    /// </summary>
    static Dictionary<string, string[]> m_Dependencies = new Dictionary<string, string[]>();

    static public string BaseDownloadingURL
    {
        get { return m_BaseDownloadingURL; }
        set { m_BaseDownloadingURL = value; }
    }

    static public string[] Variants
    {
        get { return m_Variants; }
        set { m_Variants = value; }
    }

    static public AssetBundleManifest AssetBundleManifestObject
    {
        get { return m_AssetBundleManifest; }
        set { m_AssetBundleManifest = value; }
    }

    static public void SetSourceAssetBundleURL(string absolutePath)
    {
        // Bundle names are appended directly to this URL, so it must end with the platform folder
        // and a slash; for example, a path root/ and folder P give root/P/.
        BaseDownloadingURL = absolutePath + BaseLoader.GetPlatformFolderForAssetBundles() + "/";
    }

    /// <summary>
    /// Returns null while the bundle or any recorded dependency is missing, or when an error is
    /// recorded for the name. In the error case, error is set; a dependency's error returns the
    /// bundle with error set.
    /// </summary>
    static public LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
    {
        // Errors are checked first, so a failed download reports its error even though it never
        // got a loaded entry.
        if (m_DownloadingErrors.TryGetValue(assetBundleName, out error))
        {
            return null;
        }

        LoadedAssetBundle bundle = null;
        m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle);
        if (bundle == null)
        {
            return null;
        }

        // No dependencies are recorded, only the bundle itself is required.
        string[] dependencies = null;
        if (!m_Dependencies.TryGetValue(assetBundleName, out dependencies))
        {
            return bundle;
        }

        // Make sure all dependencies are loaded
        foreach (var dependency in dependencies)
        {
            if (m_DownloadingErrors.TryGetValue(dependency, out error))
            {
                return bundle;
            }

            // Wait all the dependent assetBundles being loaded.
            LoadedAssetBundle dependentBundle;
            m_LoadedAssetBundles.TryGetValue(dependency, out dependentBundle);
            if (dependentBundle == null)
            {
                return null;
            }
        }

        return bundle;
    }

    static public AssetBundleLoadManifestOperation Initialize()
    {
        return Initialize(BaseLoader.GetPlatformFolderForAssetBundles());
    }

    // Load AssetBundleManifest.
    static public AssetBundleLoadManifestOperation Initialize(string manifestAssetBundleName)
    {
        // Update を回すマネージャー本体が無ければ作る.
        if (FindObjectOfType<AssetBundleManager>() == null)
            DontDestroyOnLoad(new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>().gameObject);
        // Errors from an earlier session are cleared and every bundle, including any previous
        // manifest bundle, is unloaded before the manifest is requested again.
        m_DownloadingErrors.Clear();

        UnloadAssetBundleAll(null);

        // The manifest flag skips variant remapping and dependency loading, since both need the
        // manifest that is not loaded yet.
        LoadAssetBundle(manifestAssetBundleName, true, true);
        var operation = new AssetBundleLoadManifestOperation(manifestAssetBundleName, "AssetBundleManifest", typeof(AssetBundleManifest));
        // Update advances this operation, and it fills AssetBundleManifestObject once its request
        // is done.
        m_InProgressOperations.Add(operation);
        // 1024 x 1024 x 1024 bytes, a cache limit of 1 GiB.
        Caching.maximumAvailableDiskSpace = 1024L * 1024 * 1024;
        return operation;
    }

    // Load AssetBundle and its dependencies.
    static protected void LoadAssetBundle(string assetBundleName, bool isLoadingAssetBundleManifest = false, bool decryptFlag = true)
    {
        if (!isLoadingAssetBundleManifest)
        {
            assetBundleName = RemapVariantName(assetBundleName);
        }

        // LoadAssetBundleInternal returns false only when it queues a new download, so
        // dependencies are requested once per new download. A repeat request for a loaded bundle
        // raises only that bundle's own count, and a request for one in flight changes nothing.
        bool fRequested = LoadAssetBundleInternal(assetBundleName, isLoadingAssetBundleManifest, decryptFlag);
        if (!fRequested && !isLoadingAssetBundleManifest)
        {
            LoadDependencies(assetBundleName, decryptFlag);
        }
    }

    // Remaps the asset bundle name to the best fitting asset bundle variant.
    static protected string RemapVariantName(string assetBundleName)
    {
        // Needs m_AssetBundleManifest to be loaded already.
        string[] bundlesWithVariant = m_AssetBundleManifest.GetAllAssetBundlesWithVariant();

        string[] split = assetBundleName.Split('.');

        // A lower index in m_Variants means a higher priority. Example: with Variants {hd, sd} and
        // manifest bundles chara.sd and chara.hd, a request for chara matches both; hd is at index
        // 0 and sd at 1, so chara.hd is returned.
        int bestFit = int.MaxValue;
        int bestFitIndex = -1;
        // Loop all the assetBundles with variant to find the best fit variant assetBundle.
        for (int i = 0; i < bundlesWithVariant.Length; i++)
        {
            string[] curSplit = bundlesWithVariant[i].Split('.');
            // Only the part before the first dot is compared, so a request written as chara.hd can
            // also resolve to chara.sd if sd ranks higher.
            if (curSplit[0] != split[0])
                continue;

            int found = System.Array.IndexOf(m_Variants, curSplit[1]);
            if (found != -1 && found < bestFit)
            {
                bestFit = found;
                bestFitIndex = i;
            }
        }

        // With no matching variant the name is returned unchanged, so bundles without variants
        // pass through.
        if (bestFitIndex != -1)
            return bundlesWithVariant[bestFitIndex];
        else
            return assetBundleName;
    }

    static protected bool LoadAssetBundleInternal(string assetBundleName, bool isLoadingAssetBundleManifest, bool decryptFlag)
    {
        // Already loaded.
        LoadedAssetBundle bundle = null;
        m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle);
        // Each request for a loaded bundle adds a reference, which UnloadAssetBundle has to
        // balance.
        if (bundle != null)
        {
            bundle.m_ReferencedCount++;
            return true;
        }

        // Names that are downloading or decrypting return true without a count change, so no
        // second download starts.
        if (m_DownloadingWWWs.ContainsKey(assetBundleName))
        {
            return true;
        }
        if (m_Decodings.Contains(assetBundleName))
        {
            return true;
        }

        WWW download = null;
        string url = m_BaseDownloadingURL + assetBundleName;
        string dlLogText = "AB Loaded";

        // For manifest assetbundle, always download it as we don't have hash for it.
        if (isLoadingAssetBundleManifest)
        {
            // The manifest bundle bypasses the cache and is fetched with a plain WWW every time.
            download = new WWW(url);
            dlLogText += " (manifest)";
        }
        else
        {
            int ver = 0;
            // A positive version in AppMgr.assetBundleVersions selects integer-versioned caching;
            // a missing entry or 0 falls back to the manifest hash for the bundle.
            if (AppMgr.assetBundleVersions.ContainsKey(assetBundleName))
            {
                ver = System.Convert.ToInt32(AppMgr.assetBundleVersions[assetBundleName]);
            }

            if(ver > 0){
                if (Caching.IsVersionCached(url, ver)==true)
                {
                    dlLogText += " use cache (int)";
                }
                else
                {
                    dlLogText += " no cache (int) / DL start";
                }

                // A CRC of 0 tells Unity to skip the CRC check.
                download = WWW.LoadFromCacheOrDownload(url, ver, 0);
            }
            else{
                if (Caching.IsVersionCached(url, m_AssetBundleManifest.GetAssetBundleHash(assetBundleName)) == true)
                {
                    dlLogText += " use cache (hash)";
                }
                else
                {
                    dlLogText += " no cache (hash) / DL start";
                }

                download = WWW.LoadFromCacheOrDownload(url, m_AssetBundleManifest.GetAssetBundleHash(assetBundleName), 0);
            }
        }

        dlLogText += " url=" + url;
        AppMgr.DebugLog(SurfDef.DebugLogType.INFO, dlLogText);

        REQUEST request = new REQUEST(download, decryptFlag);
        // The key cannot already be present, because the in-flight check above returns first.
        m_DownloadingWWWs.Add(assetBundleName, request);

        // False tells LoadAssetBundle that this call queued the download, which is when it
        // requests dependencies.
        return false;
    }

    static public bool isCachedAssetBundle(string bundleName)
    {
        // Uses the same version-or-hash choice as LoadAssetBundleInternal, so it predicts whether
        // that call would read from the cache; the hash branch needs the manifest.
        int ver = 0;
        if (AppMgr.assetBundleVersions.ContainsKey(bundleName))
        {
            ver = System.Convert.ToInt32(AppMgr.assetBundleVersions[bundleName]);
        }
        bool result = false;
        string url = m_BaseDownloadingURL + bundleName;

        if (ver > 0)
        {
            result = Caching.IsVersionCached(url, ver);
        }
        else
        {
            result=Caching.IsVersionCached(url, m_AssetBundleManifest.GetAssetBundleHash(bundleName));
        }

        return result;
    }

    static protected void LoadDependencies(string assetBundleName, bool decryptFlag)
    {
        if (m_AssetBundleManifest == null)
        {
            Debug.LogError("Please initialize AssetBundleManifest by calling AssetBundleManager.Initialize()");
            return;
        }

        // Get dependecies from the AssetBundleManifest object..
        string[] dependencies = m_AssetBundleManifest.GetAllDependencies(assetBundleName);
        // The manifest returns direct and indirect dependencies together, so no recursion is
        // needed.
        if (dependencies.Length == 0)
            return;

        // Remapped in place so that the recorded names match the keys the dependency downloads are
        // stored under.
        for (int i = 0; i < dependencies.Length; i++)
            dependencies[i] = RemapVariantName(dependencies[i]);

        // Record and load all dependencies.
        if (!m_Dependencies.ContainsKey(assetBundleName))
        {
            // An existing record is kept, so a bundle's dependency list stays as first recorded
            // until it is unloaded or all state is cleared.
            m_Dependencies.Add(assetBundleName, dependencies);
        }
        for (int i = 0; i < dependencies.Length; i++)
        {
            Debug.Log("Dep:" + dependencies[i]);
            // Each dependency is loaded without its own dependency pass; an already loaded
            // dependency gains a reference.
            LoadAssetBundleInternal(dependencies[i], false, decryptFlag);
        }
    }

    // Unload assetbundle and its dependencies.
    static public void UnloadAssetBundle(string assetBundleName)
    {
        // Dependencies are released only after the bundle itself has left the table. Example: a
        // bundle requested twice has count 2, so the first call leaves it at 1 and its
        // dependencies stay loaded.
        UnloadAssetBundleInternal(assetBundleName);
        if (!m_LoadedAssetBundles.ContainsKey(assetBundleName))
            UnloadDependencies(assetBundleName);
    }

    // Unload all assetbundles except the ignored ones.
    static public void UnloadAssetBundleAll(List<string> ignoreKeys = null)
    {
        // Keys are copied because removing entries while enumerating the Keys collection would
        // throw.
        string[] keys = new string[m_LoadedAssetBundles.Keys.Count];
        m_LoadedAssetBundles.Keys.CopyTo(keys, 0);
        foreach (string key in keys)
        {
            if (ignoreKeys != null)
            {
                if (ignoreKeys.Contains(key))
                {
                    continue;
                }
            }

            if (m_LoadedAssetBundles[key].m_AssetBundle != null)
            {
                // Unload(false) frees the bundle but keeps objects already loaded from it.
                m_LoadedAssetBundles[key].m_AssetBundle.Unload(false);
            }

            m_LoadedAssetBundles.Remove(key);
        }

        // Dependency records, in-flight downloads and decode state are cleared as well, so ignored
        // bundles stay loaded but lose their recorded dependencies.
        m_Dependencies.Clear();
        m_DownloadingWWWs.Clear();
        foreach (var bundle in m_DecodingWaits.Values)
        {
            if (bundle != null)
                bundle.Unload(false);
        }
        m_DecodingWaits.Clear();
        m_Decodings.Clear();

        AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "UnloadAssetBundleAll : m_LoadedAssetBundles.Count = " + m_LoadedAssetBundles.Count);
        AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "m_Dependencies.Count = " + m_Dependencies.Count);

    }

    static protected void UnloadDependencies(string assetBundleName)
    {
        string[] dependencies = null;
        if (!m_Dependencies.TryGetValue(assetBundleName, out dependencies))
            return;

        // Loop dependencies.
        foreach (var dependency in dependencies)
        {
            UnloadAssetBundleInternal(dependency);
        }

        m_Dependencies.Remove(assetBundleName);
    }

    static protected void UnloadAssetBundleInternal(string assetBundleName)
    {
        string error;
        // Nothing is decremented while a dependency is missing or an error is recorded for the
        // name, because GetLoadedAssetBundle returns null then.
        LoadedAssetBundle bundle = GetLoadedAssetBundle(assetBundleName, out error);
        if (bundle == null)
            return;

        // At zero the bundle is unloaded with Unload(false) and its entry removed; above zero only
        // the count drops.
        if (--bundle.m_ReferencedCount == 0)
        {
            bundle.m_AssetBundle.Unload(false);
            m_LoadedAssetBundles.Remove(assetBundleName);

            Debug.Log("AssetBundle " + assetBundleName + " has been unloaded successfully");
        }
    }

    void Update()
    {
        // Handled keys are collected and removed after the loop, since changing m_DownloadingWWWs
        // during its enumeration would throw.
        List<string> removeKey = new List<string>();

        foreach (KeyValuePair<string, REQUEST> pData in m_DownloadingWWWs)
        {
            WWW download = pData.Value.www;
            if (download.error != null)
            {
                // Only the first error for a name is kept.
                if (!m_DownloadingErrors.ContainsKey(pData.Key))
                {
                    m_DownloadingErrors.Add(pData.Key, download.error);
                }

                removeKey.Add(pData.Key);
            }
            else if (download.isDone)
            {
                AssetBundle bundle = download.assetBundle;

                // A finished download that holds no bundle is recorded as an error in the same
                // table.
                if (bundle == null)
                {
                    if (!m_DownloadingErrors.ContainsKey(pData.Key))
                    {
                        m_DownloadingErrors.Add(pData.Key, string.Format("{0} is not a valid asset bundle.", pData.Key));
                    }
                    removeKey.Add(pData.Key);
                }
                else
                {
                    // The bundle is recorded as waiting before the slot check, so
                    // UnloadAssetBundleAll can still unload it while it waits.
                    if (!m_DecodingWaits.ContainsKey(pData.Key))
                        m_DecodingWaits.Add(pData.Key, bundle);

                    // With the limit at N, a new decode still starts when N are running, so up to
                    // N + 1 run at once. Over the limit, the entry stays in m_DownloadingWWWs and
                    // is retried next frame.
                    if (m_Decodings.Count <= SurfDef.MEMORY_PARALLEL_LOAD_NUM)
                    {
                        TextAsset textasset = null;
                        if (SurfDef.ASSET_BUNDLES_ENCRYPT_FLAG)
                        {
                            if (pData.Value.decryptFlag == true)
                            {
                                // The encrypted payload is a TextAsset named after the bundle key
                                // inside the downloaded bundle. It is looked for only when both
                                // the global flag and the request's flag are set.
                                textasset = bundle.LoadAsset<TextAsset>(pData.Key);
                            }
                        }

                        if (textasset != null)
                        {
                            AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "*** ENCRYPT ***:" + pData.Key);
                            // The name enters m_Decodings and leaves m_DownloadingWWWs in this
                            // same Update, so GetDownloadingNum counts it once.
                            StartCoroutine(DecryptAssetBundle(bundle, textasset, pData.Key));
                            m_Decodings.Add(pData.Key);
                        }
                        else
                        {
                            m_DecodingWaits.Remove(pData.Key);
                            // A bundle without an encrypted payload is registered at once, with a
                            // count of 1 for its first requester.
                            m_LoadedAssetBundles.Add(pData.Key, new LoadedAssetBundle(download.assetBundle));
                        }
                        removeKey.Add(pData.Key);
                    }
                }
            }
        }

        
        foreach (string key in removeKey)
        {
            WWW download = m_DownloadingWWWs[key].www;
            m_DownloadingWWWs.Remove(key);
            download.Dispose();
        }

        // Update all in progress operations
        for (int i = 0; i < m_InProgressOperations.Count; )
        {
            
            // An operation that returns false is finished and removed. The index advances only
            // when nothing was removed, so no entry is skipped.
            if (!m_InProgressOperations[i].Update())
            {
                m_InProgressOperations.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }
        
    }

    // 複合
    public IEnumerator DecryptAssetBundle(AssetBundle bundle, TextAsset text, string key)
    {
        EncryptAssetBundle aes = new EncryptAssetBundle();
        byte[] dec = aes.Decrypt(text.bytes);
        // The downloaded wrapper bundle is unloaded once its payload has been read. The decrypted
        // bytes are then loaded as the real bundle, and completion is checked once per frame.
        bundle.Unload(false);
        AssetBundleCreateRequest req = AssetBundle.LoadFromMemoryAsync(dec);
        while (!req.isDone)
        {
            yield return null;
        }

        m_Decodings.Remove(key);
        m_DecodingWaits.Remove(key);

        // The entry is added only if absent, so an entry that already exists is kept; a new one
        // starts at count 1.
        if (m_LoadedAssetBundles.ContainsKey(key) == false)
        {
            m_LoadedAssetBundles.Add(key, new LoadedAssetBundle(req.assetBundle));
        }
    }

    static public SortedDictionary<string, REQUEST> getDownloadingWWW()
    {
        // Returns the live table rather than a copy, so callers see and can change the manager's
        // state.
        return m_DownloadingWWWs;
    }
	/// <summary>
	/// DLしてませんはendは含んでいない
	/// </summary>
	/// <param name="assetBundleName">Asset bundle name.</param>
    static public bool isDownloading(string assetBundleName)
    {
        // A name waiting for a decode slot is still in m_DownloadingWWWs, so it counts as
        // downloading; loaded bundles do not.
        return m_DownloadingWWWs.ContainsKey(assetBundleName) || m_Decodings.Contains(assetBundleName);
    }
	/// <summary>
	/// DLしてませんはendは含んでいない
	/// </summary>
    static public bool isDownloading()
    {
        return m_DownloadingWWWs.Count > 0 || m_Decodings.Count > 0;
    }
	/// <summary>
	/// DLしてる数
	/// </summary>
    static public int GetDownloadingNum()
    {
        return m_DownloadingWWWs.Count + m_Decodings.Count;
    }


    static public AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, System.Type type, bool decryptFlag)
    {
        AssetBundleLoadAssetOperation operation = null;
        // The name is remapped here and again inside LoadAssetBundle. The second pass finds the
        // same best variant, so the operation and the download use the same key.
        assetBundleName = RemapVariantName(assetBundleName);
        LoadAssetBundle(assetBundleName, false, decryptFlag);
        operation = new AssetBundleLoadAssetOperationFull(assetBundleName, assetName, type);
        m_InProgressOperations.Add(operation);

        return operation;
    }
	
    static public AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
    {
        AssetBundleLoadOperation operation = null;
        assetBundleName = RemapVariantName(assetBundleName);
        // Scene bundles always request decryption.
        LoadAssetBundle(assetBundleName, false, true);
        operation = new AssetBundleLoadLevelOperation(assetBundleName, levelName, isAdditive);
        m_InProgressOperations.Add(operation);

        return operation;
    }
	
}

/*
 * Queues bundles that still need downloading in static lists, then shows a tips window and
 * download gauge while downloadAssetData fetches them. The setAsset...LoadData methods register
 * assets, and cretareInstance builds the UI. downloadAssetData marks each bundle done in
 * downloadFlagList, and Update turns those flags plus in-flight request progress into gauge
 * progress. The overlay copies the alpha of a FadeSprite object and destroys itself when that
 * alpha reaches zero. The screen stays awake from Awake until the downloads finish or the overlay
 * is destroyed.
 */
#region define
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
#endregion

public class TipsMgr : MonoBehaviour
{
    #region var
    /// <summary>
    /// Static, so registrations are shared by every instance; one bundle can appear here for
    /// several assets.
    /// </summary>
    public static List<ASSET> downloadAssetList = new List<ASSET>();
    public static Dictionary<string, bool> downloadFlagList = new Dictionary<string, bool>();

    private UIWidget fadeSprite;
    private TipsWindow tipsWindow;
    private DownloadBar downloadBar;

    public static List<TipsDef.TipsData> tipsDataList = new List<TipsDef.TipsData>();

    private bool loadStartFlag;
    private bool loadingEndFlag;
    #endregion

    #region static function
    //create
    public static TipsMgr cretareInstance(Transform _trans)
    {
        // Awake runs during Instantiate, so the tips window and download bar already exist when
        // getDownloadBar is used below.
        TipsMgr Tips = Instantiate(Resources.Load<TipsMgr>("Prefab/Tips/TipsMgr"));
        Tips.gameObject.transform.parent = _trans;
        Tips.gameObject.transform.localScale = Vector3.one;

        TipsMgr tipsMgr = Tips.gameObject.GetComponent<TipsMgr>();
        tipsMgr.getDownloadBar().setGaugeTitleLabel("ダウンロード中");
        tipsMgr.startTipsGauge();

        //ダウンロード数が少ない場合表示をOFF
        if(downloadAssetList.Count < 3)
        {
            // The threshold counts queued assets, not distinct bundles, so three assets from one
            // bundle still show the overlay.
            Tips.tipsWindow.gameObject.SetActive(false);
            Tips.downloadBar.gameObject.SetActive(false);
        }
        return tipsMgr;
    }
    #endregion

    #region MonoBehaviour Callbacks
    // Use this for initialization
    void Awake()
    {
        //ゲーム中は画面ロックをかける
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        tipsWindow = TipsWindow.cretareInstance(gameObject.transform).transform.GetComponent<TipsWindow>();
        downloadBar = DownloadBar.cretareInstance(gameObject.transform, TipsDef.GAUGE_POS).transform.GetComponent<DownloadBar>();
        GameObject fadeSpriteObj = GameObject.Find("FadeSprite");
        if(fadeSpriteObj != null)
        {
            // Left null when no FadeSprite object exists; then Update never fades or destroys the
            // overlay.
            fadeSprite = fadeSpriteObj.GetComponent<UISprite>().GetComponent<UIWidget>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(fadeSprite != null)
        {
            tipsWindow.setAlpha(fadeSprite.alpha);
            downloadBar.setAlpha(fadeSprite.alpha);

            // Destroy takes effect at the end of the frame, so the gauge logic below still runs
            // this time.
            if(fadeSprite.alpha <= 0)
            {
                //ゲーム中の画面ロックを解除する
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
                Destroy(gameObject);
            }
        }

        // Gauge updates stop when nothing is registered (as after downloadAssetData clears the
        // lists), before startTipsGauge, or once loadingEndFlag is set. This guard also keeps the
        // division below from using a zero count.
        if (downloadFlagList.Count <= 0)
        {
            return;
        }
        if (!loadStartFlag)
        {
            return;
        }
        if (loadingEndFlag)
        {
            return;
        }

        // Each finished bundle counts 1 and each running request adds its 0..1 progress; 5 bundles
        // with 3 done and one at 0.2 give 3.2 / 5 = 0.64, shown as 64%.
        float _value = 0;

        //DLOK
        foreach (bool _dl in downloadFlagList.Values)
        {
            if(_dl == true)
            {
                _value++;
            }
        }
        //DL中
        foreach (AssetBundleManager.REQUEST _www in AssetBundleManager.getDownloadingWWW().Values)
        {
            _value += _www.www.progress;
        }

        //ゲージを進める
        float _v = Mathf.Max(downloadBar.getGaugeValue(), 1.0f * (_value/downloadFlagList.Count));
        downloadBar.setGaugeValue(_v);
    }

    public void startTipsGauge()
    {
        loadStartFlag = true;
    }

    //ダウンロード情報を登録
    public static void setAssetLoadData(ASSET assetData)
    {
        // Only uncached bundles are queued, and each bundle name gets one flag entry, so repeated
        // assets share a single done flag.
        bool cached = AssetBundleManager.isCachedAssetBundle(assetData.bundleName);
        if (!cached)
        {
            downloadAssetList.Add(assetData);
            if (!downloadFlagList.ContainsKey(assetData.bundleName))
            {
                downloadFlagList.Add(assetData.bundleName, false);
            }
        }
    }

    /// <summary>
    /// Same registration as above, but the ASSET is first built from a bundle type and object name.
    /// </summary>
    public static void setAssetLoadData(AssetBundleDef.BundleNameType assetType, string _objName)
    {
        AssetBundleDef.BundleNameType _bundleNameType = assetType;

        ASSET _assetData = new ASSET();
        _assetData = Utility.packageAssetData(_bundleNameType, _objName);
        bool cached = AssetBundleManager.isCachedAssetBundle(_assetData.bundleName);
        if (!cached)
        {
            downloadAssetList.Add(_assetData);
            if (!downloadFlagList.ContainsKey(_assetData.bundleName))
            {
                downloadFlagList.Add(_assetData.bundleName, false);
            }
        }
    }

    //ダウンロード情報を登録(メモリアイコン用①)
    public static void setAssetMemoryIconLoadData(AssetBundleDef.BundleNameType assetType, MemoryData memoryData)
    {
        AssetBundleDef.BundleNameType _bundleNameType = assetType;

        ASSET _assetData = new ASSET();
        // Same registration, with the ASSET built by the memory icon packer.
        _assetData = Utility.packageMemoryIconAssetData(_bundleNameType, memoryData, -1);
        bool cached = AssetBundleManager.isCachedAssetBundle(_assetData.bundleName);
        if (!cached)
        {
            downloadAssetList.Add(_assetData);
            if (!downloadFlagList.ContainsKey(_assetData.bundleName))
            {
                downloadFlagList.Add(_assetData.bundleName, false);
            }
        }
    }

    public static void setAssetSecondLoadData(AssetBundleDef.BundleNameType assetType, string _objName ,string secondName)
    {
        AssetBundleDef.BundleNameType _bundleNameType = assetType;

        ASSET _assetData = new ASSET();
        // Same registration, for an asset addressed by an object name plus a second name.
        _assetData = Utility.packageSecondAssetData(_bundleNameType, _objName, secondName);
        bool cached = AssetBundleManager.isCachedAssetBundle(_assetData.bundleName);
        if (!cached)
        {
            downloadAssetList.Add(_assetData);
            if (!downloadFlagList.ContainsKey(_assetData.bundleName))
            {
                downloadFlagList.Add(_assetData.bundleName, false);
            }
        }
    }

    //アセットダウンロード開始
    public IEnumerator downloadAssetData()
    {
        // With nothing queued, the coroutine ends at once and leaves the sleep setting unchanged.
        if (downloadAssetList.Count <= 0)
        {
            yield break;
        }
        foreach (ASSET _asset in downloadAssetList)
        {
            // Downloads run one at a time, and a bundle's flag is set only after its cache-only
            // download finishes. The bundle is then unloaded and unused assets freed before the
            // next one starts.
            yield return AssetLoader.Instance.StartCoroutine(AssetLoader.Instance.DownloadCoroutineOnlyCache(_asset.bundleName, _asset.name));
            if (downloadFlagList.ContainsKey(_asset.bundleName))
            {
                downloadFlagList[_asset.bundleName] = true;
            }
            AssetBundleManager.UnloadAssetBundle(_asset.bundleName);
            Resources.UnloadUnusedAssets();
        }
        // Clearing both lists resets the shared state for the next registration round and makes
        // Update stop driving the gauge.
        downloadAssetList.Clear();
        downloadFlagList.Clear();
        //ゲーム中の画面ロックを解除する
        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        yield return 0;
    }

    public TipsWindow getTipsWindow()
    {
        return tipsWindow;
    }

    public DownloadBar getDownloadBar()
    {
        return downloadBar;
    }

    public static int getDownloadListCount()
    {
        return downloadAssetList.Count;
    }
    #endregion
}

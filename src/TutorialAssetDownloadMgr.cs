/*
 * Downloads every bundle in the static downloadAssetList into the cache while a picture slideshow
 * and progress bar are shown, then stores fileVersion and opens a completion popup. The coroutine
 * waits for the fade to finish, fetches bundles one at a time and unloads each after caching,
 * while Update merges the live request progress with the finished count. Tapping the popup's
 * button loads sounds and hands control to TutorialMgr.Play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チュートリアルのリソースダウンロード, and チュートリアル開始をする
/// </summary>
public class TutorialAssetDownloadMgr : SceneMgr
{
    public static List<ASSET> downloadAssetList = new List<ASSET>();
    public static int fileVersion;
    private int downloadedCount;

    private PopUpExplanatory compleateWindow;   // PopupWindow : ダウンロード・完了
    private DownloadBar downloadProgressBar;

    protected override void Start()
    {
        base.Start();
        // Keeps the screen awake for the download; tapCompleateBtn restores the system setting.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        compleateWindow = objNGUIRoot.transform.FindChild("CompleateWindow").GetComponent<PopUpExplanatory>();
        // The handler is passed by name, so the string must match tapCompleateBtn.
        compleateWindow.setCloseBtn(this, "tapCompleateBtn" );

        //PictureWindowを生成
        PictureWindow.Create(objNGUIRoot.transform);
        downloadProgressBar = DownloadBar.cretareInstance(objNGUIRoot.transform, TipsDef.GAUGE_POS_TUTORIAL).transform.GetComponent<DownloadBar>();

        isNextLoading = false;

        StartCoroutine(downloadAssetBundle());
    }

    void Update()
    {
        if (downloadAssetList.Count <= 0)
        {
            return;
        }

        float downloadingCount = 0;
        foreach(AssetBundleManager.REQUEST req in AssetBundleManager.getDownloadingWWW().Values) {
            downloadingCount += req.www.progress * 100f;
        }
        downloadingCount += downloadedCount * 100f;
        // Each bundle counts as 100 units: with 4 bundles, 1 finished and one at 50%, the gauge is
        // 150/400 = 0.375; Max keeps the gauge from moving backwards.
        float val = Mathf.Max(downloadProgressBar.getGaugeValue(), downloadingCount / (downloadAssetList.Count * 100f));
        downloadProgressBar.setGaugeValue(val);
    }

    IEnumerator downloadAssetBundle()
    {
        while (objFade.isFading)
        {
            yield return null;
        }

        Application.targetFrameRate = 60;
        foreach (ASSET assetData in downloadAssetList)
        {
            yield return StartCoroutine(AssetLoader.Instance.DownloadCoroutineOnlyCache(assetData.bundleName, assetData.name));
            AssetBundleManager.UnloadAssetBundle(assetData.bundleName);
            Resources.UnloadUnusedAssets();

            downloadedCount++;
        }
        Application.targetFrameRate = 30;
        EncryptPlayerPrefs.Set(SurfDef.PLAYER_PREFS_NAME[(int)SurfDef.PLAYER_PREFS_TYPE.FILE_VERSION], fileVersion);

        // Emptying the list also makes Update stop recalculating, so the gauge stays at 1.
        downloadAssetList.Clear();
        downloadProgressBar.setGaugeValue(1f);                                                  // ゲージ（%）

        compleateWindow.gameObject.SetActive(true);
        compleateWindow.openWindow();
    }

    public void tapCompleateBtn()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        openCircleLoading(0.502f);
        StartCoroutine(GoTutorialScene());
    }

    public IEnumerator GoTutorialScene()
    {
        /// SE読み込み
        yield return TutorialMgr.Instance.StartCoroutine(objSound.LoadSound(null));

        TutorialMgr.Instance.Play(this);
    }
}

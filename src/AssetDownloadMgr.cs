/*
 * Scene that downloads every bundle in downloadAssetList into the cache one after another, while a
 * gauge shows overall progress. It then records fileVersion and offers a button that continues to
 * the title scene. The coroutine and Update share downloadedCount and the list, and clearing the
 * list at the end stops Update from touching the gauge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using live2d;

public class AssetDownloadMgr : SceneMgr {
	#region define
	private const int parallelCnt = 15;
	#endregion define

	#region public variable
	public static int fileVersion;
	public static List<ASSET> downloadAssetList = new List<ASSET>();
	#endregion public variable
	#region private variable
	private int downloadedCount;
	private PopUpExplanatory compleateWindow;
	private DownloadBar downloadProgressBar;
	private ABSprite live2DLogoSprite;
	#endregion private variable
	
	protected override void Start() {
		base.Start();

		// Keeps the screen awake during the download; tapCompleateBtn restores the system setting.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		compleateWindow = objNGUIRoot.transform.FindChild("CompleateWindow").GetComponent<PopUpExplanatory>();
		compleateWindow.setCloseBtn(this, "tapCompleateBtn");

		live2DLogoSprite = objNGUIRoot.transform.FindChild("Live2DLogo").GetComponent<ABSprite>();
		// A nonzero stored cache version hides the Live2D logo.
		if (EncryptPlayerPrefs.GetInt(SurfDef.PLAYER_PREFS_NAME[(int)SurfDef.PLAYER_PREFS_TYPE.CACHE_LIST_FILE]) != 0) {
			live2DLogoSprite.gameObject.SetActive(false);
		}

		TipsWindow.cretareInstance(objNGUIRoot.transform);

		downloadProgressBar = DownloadBar.cretareInstance(objNGUIRoot.transform, TipsDef.GAUGE_POS).transform.GetComponent<DownloadBar>();
		isNextLoading = false;

		StartCoroutine (downloadAssetBundle ());
	}

	void Update() {
		if (downloadAssetList.Count <= 0) {
			return;
		}

		float totalProgress = 0f;
		foreach (AssetBundleManager.REQUEST req in AssetBundleManager.getDownloadingWWW().Values) {
			totalProgress += req.www.progress * 100.0f;
		}
		totalProgress += (downloadedCount * 100.0f);
			
		// Each finished bundle counts 100 and each in-flight one counts its own percent, divided
		// by 100 per listed bundle. With 4 bundles, 2 done and one half loaded, the value is
		// 250/400 = 0.625. Taking the max with the current value keeps the bar from moving back.
		float gaugeValue = Mathf.Max(downloadProgressBar.getGaugeValue(), totalProgress / (downloadAssetList.Count * 100.0f));
		downloadProgressBar.setGaugeValue(gaugeValue);
	}


	private IEnumerator downloadAssetBundle() {
		while(objFade.isFading) {
			yield return null;
		}
		
		Application.targetFrameRate = 60;

		foreach(ASSET assetData in downloadAssetList) {
			
			yield return StartCoroutine(AssetLoader.Instance.DownloadCoroutineOnlyCache(assetData.bundleName, assetData.name));
			// Frees the bundle and unused assets once it is cached, before the next download
			// starts.
			AssetBundleManager.UnloadAssetBundle(assetData.bundleName);
			Resources.UnloadUnusedAssets();

			downloadedCount ++;
		}

		Application.targetFrameRate = 30;
		// The version is saved only after every bundle in the list has been processed.
		EncryptPlayerPrefs.Set(SurfDef.PLAYER_PREFS_NAME[(int)SurfDef.PLAYER_PREFS_TYPE.CACHE_LIST_FILE], fileVersion);
		downloadAssetList.Clear();
		downloadProgressBar.setGaugeValue (1f);
		compleateWindow.gameObject.SetActive(true);
		compleateWindow.openWindow();

	}

	public void tapCompleateBtn() {
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		changeScene (SurfDef.Scene.SCENE_BLACKTITLE);
	}

	/// <summary>
	/// Empty override, so the back key does nothing in this scene.
	/// </summary>
	public override void tapBackKeyMgr() {
	}

}

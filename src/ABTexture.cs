/*
 * Is the texture counterpart of ABSprite: a UITexture that loads textureName from an asset bundle
 * through Utility.texture2DSetUITexture. The bundle name is built from the BUNDLE_NAME prefix
 * chosen by bundleType, an optional zero-padded character ID and the texture name, unless
 * bundleName overrides the whole name. Instances use the same static registry, per-frame reload
 * check and per-path timeout polling as the sprite version.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ABTexture : UITexture {
	const float TIMEOUT_TIME = 10f;																//タイムアウト時間

	public string textureName = string.Empty;													//テクスチャー名
	/// <summary>
	/// Cast to int, this indexes AssetBundleDef.BUNDLE_NAME, which gives the bundle name prefix.
	/// </summary>
	public AssetBundleDef.BundleNameType bundleType = AssetBundleDef.BundleNameType.CHARA_ACTION;			//バンドル名
	public Vector3 snapAfterScale = Vector3.one;												//スナップした後のスケール加算
	/// <summary>
	/// When non-empty, this replaces the computed bundle name entirely; the asset name stays
	/// textureName.
	/// </summary>
	public string bundleName;
	bool isSnap = false;																		//スナップフラグ
	public int charaID = 0;																		//キャラクターID(バンドル名登録用)

	//ロード中リスト
	private static Dictionary<string, float> timeoutTable = new Dictionary<string, float>();

	public static List<ABTexture> instanceList = new List<ABTexture>();

	/// <summary>
	/// Holds "NNN_" built from charaID for the character bundle types, and takes part in the reload
	/// condition.
	/// </summary>
	private string secondKey = string.Empty;

	/** 全てのテクスチャーを更新する */
	public static void InstanceUpdateAll(){
		foreach (var instance in instanceList) {
			instance.instanceUpdate ();
		}
	}

	/** ロード中のテクスチャーがあるか */
	public static bool isDisplayComp(){
		var retValue = true;
		foreach (var instance in instanceList) {
			var strName = getParentName (instance.name, instance.transform);
			// Unlike ABSprite, any active, enabled instance without a texture counts as loading,
			// even when textureName is empty.
			if (instance.gameObject.activeInHierarchy && instance.enabled && instance.mainTexture == null) {
				retValue = false;

				//Timeout段階チェック
				if (!timeoutTable.ContainsKey (strName)) {
					timeoutTable.Add (strName, Time.deltaTime);
				} else {
					timeoutTable [strName] += Time.deltaTime;
				}

				//ステップ1のみのエラーログ
				if (timeoutTable [strName] > TIMEOUT_TIME) {
					AppMgr.DebugLog (SurfDef.DebugLogType.INFO, "TIMEOUT :" + strName);
					timeoutTable [strName] = 0f;
					return true;
				}
				return false;
			} else if (timeoutTable.ContainsKey (strName)) {
				timeoutTable [strName] = 0f; 
			}
		}

		return retValue;
	}

	/** 親関係を含めた名前を出す処理 */
	private static string getParentName(string str , Transform tra){
		if (tra.parent != null) {
			return getParentName (tra.parent.name + "/" + str, tra.parent);
		} else {
			return str;
		}
	}

	/** インスタンス追加 */
	void Awake()
	{
		base.Awake ();
		instanceList.Add (this);
	}

	// イベントタイミングの調整の為
	void Start()
	{
		instanceUpdate ();
		base.Start ();
	}

	/** インスタンス削除 */
	void OnDestroy()
	{
		if (instanceList.Contains (this)) {
			instanceList.Remove (this);
		}
		textureName = string.Empty;
		mainTexture = null;
	}

	void OnValidate()
	{
	}
		
	void Update()
	{
		base.Update ();
		instanceUpdate ();
	}

	/** インスタンスを更新する */
	private void instanceUpdate()
	{
		//リロード処理(違うファイル名もしくは参照がなくなっている場合のみ)
		if (mainTexture == null || (mainTexture.name.ToLower () != textureName.ToLower () && textureName != string.Empty)
			|| (charaID != 0 && secondKey != (charaID.ToString ("d3") + "_"))) {
			// Reached when there is no texture, when a non-empty textureName differs
			// case-insensitively from the loaded one, or when a non-zero charaID's key does not
			// match secondKey.
			if (gameObject.activeInHierarchy) {

				//キャラクターのアクションは2層目にキャラクターID付き
				if (bundleType == AssetBundleDef.BundleNameType.CHARA_ACTION || bundleType == AssetBundleDef.BundleNameType.CHARA_DECK_BONUS || bundleType == AssetBundleDef.BundleNameType.CHARA_RAID) {
					if (charaID != 0) {
						// "d3" pads the ID to three digits: charaID 7 gives "007_", and 1234 gives
						// "1234_".
						secondKey = charaID.ToString ("d3") + "_";
					}
				}

				ASSET asset = new ASSET ();
				// For example, the prefix plus "007_" plus textureName.
				asset.bundleName = AssetBundleDef.BUNDLE_NAME[(int)bundleType] + secondKey + textureName;
				asset.name = textureName;
				//バンドル名が直接指定されている場合はそちらを使う
				if (!string.IsNullOrEmpty (bundleName)) {
					asset.bundleName = bundleName;
				}

				// The callback repeats the snap fit and applies snapAfterScale component by
				// component once the texture has been set.
				StartCoroutine (
					Utility.texture2DSetUITexture (
						this,
						asset,
						isSnap,
						false,
						snapAfterScale,
						() => {
							if(isSnap && gameObject != null){
								MakePixelPerfect ();
								transform.localScale = new Vector3 (
										transform.localScale.x * (snapAfterScale.x),
										transform.localScale.y * (snapAfterScale.y),
										transform.localScale.z * (snapAfterScale.z)
								);
							}
						},
						false
				)
			);
			}
		}
	}

	/** フィットするように変形する */
	public override void MakePixelPerfect()
	{		
		base.MakePixelPerfect ();
		// Remembered so that every later texture load repeats the fit.
		isSnap = true;
	}
}

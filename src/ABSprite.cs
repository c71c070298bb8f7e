/*
 * Gives an NGUI sprite whose atlas is chosen by name and loaded at runtime, either synchronously
 * from Resources for names in m_NoBundleAtlasList or through an asset bundle download coroutine
 * for all other names. Suffix data registered through SetSuffixData maps each atlas name to split
 * keys, each holding a list of sprite names; the key that holds spriteName is appended to the
 * atlas name. Each instance adds itself to the static m_InstanceList in Awake and removes itself
 * in OnDestroy. AtlasInstanceUpdate runs from Start and from every Update, and reloads only when
 * the atlas is missing or its name differs case-insensitively from the expected one. isDisplayComp
 * polls the registered instances for pending loads and tracks a timeout per hierarchy path.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class ABSprite : UISprite {
	/// <summary>
	/// Seconds of summed frame time after which isDisplayComp logs a timeout for a sprite that is
	/// still loading and reports completion anyway.
	/// </summary>
	const float TIMEOUT_TIME = 10f; 																			//タイムアウト時間

	public string m_AtlasName = string.Empty;																	//指定するアトラス名
	public Vector3 m_PerfectAfterScale = Vector3.one;															//パーフェクトフィットした場合のスケール
	/// <summary>
	/// Set by MakePixelPerfect, so that every later atlas load repeats the pixel-perfect fit and
	/// then applies m_PerfectAfterScale.
	/// </summary>
	private bool m_bPixelPerfect = false;																		//パーフェクトフィットフラグ
	private UISpriteAnimation spriteAnim;
	/// <summary>
	/// Atlases named here load from Resources under "Atlas/"; every other name goes through
	/// AssetLoader and AssetBundleManager.
	/// </summary>
	public static readonly List<string> m_NoBundleAtlasList = new List<string> {"AtlasTitle01" , "AtlasTitle02" , "AtlasTitle03" , "AtlasCommon" , "AtlasAssetDownload" , "AtlasNoBundle" , "AtlasIphoneXImg"}; //Bundle化しないアトラス名リスト

	//ロード中リスト
	private static Dictionary<string, float> m_TimeoutTable = new Dictionary<string, float>();

	//インスタンスリスト
	public static List<ABSprite> m_InstanceList = new List<ABSprite>();

	//接尾語情報
	private static System.Collections.IDictionary m_SuffixData;

	/// <summary>
	/// 接尾語情報を登録
	/// </summary>
	/// <param name="str">JsonString.</param>
	public static void SetSuffixData(string str){
		if (str != null) {
			// The cast gives null when the JSON root is not an object, and the check below then
			// logs an error; a null str keeps any data registered earlier.
			m_SuffixData = Json.Deserialize (str) as System.Collections.IDictionary;
		}

		if (m_SuffixData == null) {
			AppMgr.DebugLog (
				SurfDef.DebugLogType.ERROR,
				"アトラス分割情報読み込み失敗"
			);
		}
	}

	//TIPSアトラス名キャッシュ用
	private static Dictionary<string, string> m_SuffixDataCache = new Dictionary<string, string>();

	/// <summary>
	/// 接尾語取得
	/// </summary>
	/// <returns>接尾語.</returns>
	private string GetSuffix(){
		// Without suffix data the method returns empty, so the plain atlas name is used.
		if (m_SuffixData != null) {
			//キャッシュに名前があるか
			if (m_SuffixDataCache.ContainsKey (m_AtlasName + spriteName)) {
				// The cache key is the atlas name and the sprite name joined with no separator.
				return m_SuffixDataCache [m_AtlasName + spriteName];
			}

			//アトラスが接尾語の登録があるか
			if (m_SuffixData.Contains (m_AtlasName)) {
				string intFirstStr = null;
				// Expected shape is {atlasName: {suffix: [spriteName, ...]}}; for {"A": {"01":
				// ["x"], "02": ["y"]}} and spriteName "y", the loop checks "01", then returns "02"
				// and caches it.
				System.Collections.IDictionary att = (System.Collections.IDictionary)m_SuffixData[m_AtlasName];
				foreach (string str in att.Keys) {
					//キーが数値形式のデータ。Tipsネームキーデータ形式を通らない場合は、この方法で返す。
					if (string.IsNullOrEmpty(intFirstStr)) {
						// Keeps the first key in enumeration order as a fallback. The fallback is
						// not cached, so a sprite found in no list repeats the search on every
						// call.
						intFirstStr = str;
					}

					System.Collections.IList atlist = (System.Collections.IList)att [str];

					//スプライトがどの分割ファイル内にあるか探すループ
					if (atlist.Contains (spriteName)) {
						//キャッシュを作りつつ
						m_SuffixDataCache.Add (m_AtlasName + spriteName, str);

						//接尾語を返す
						return str;
					}
				}

				//ファイルが見つからなかった場合はキーが数値形式である場合、散策した最初に持っていた接尾語を返す
				return intFirstStr;
			}
		}
		// Also reached when the data has no entry for this atlas.
		return string.Empty;
	}

	/// <summary>
	/// With suffix data for "A" holding keys "01" and "02", this returns ["A01", "A02"]. If data
	/// exists but has no entry for the name, the list is empty. If no data is registered at all,
	/// the list holds only the name.
	/// </summary>
	public static List<string> GetFullAtlasNames(string AtlasName){
		var listRetValue = new List<string> ();
		if (m_SuffixData != null) {
			if (m_SuffixData.Contains (AtlasName)) {
				System.Collections.IDictionary att = (System.Collections.IDictionary)m_SuffixData [AtlasName];
				foreach (string str in att.Keys) {
					listRetValue.Add (AtlasName + str);
				}
			}
			return listRetValue;
		} else {
			listRetValue.Add (AtlasName);
			return listRetValue;
		}
	}

	/// <summary>
	/// 文字列スネーク変換
	/// </summary>
	/// <param name="str">変換元文字列.</param>
	/// <returns>スネーク変換済み文字列.</returns>
	public static string ToSnake(string str){
		// Adds "_" before each uppercase letter except at the very start, then lowercases the
		// result: "AtlasItem02" gives "Atlas_Item02" and then "atlas_item02".
		string retValue = string.Empty;

		foreach (char c in str) {
			if (char.IsUpper (c) && retValue != string.Empty) {
				retValue += "_";
			}
			retValue += c;
		}

		return retValue.ToLower ();
	}

	/// <summary>
	/// 全てのアトラスを更新する
	/// </summary>
	public static void AtlasInstanceUpdateAll(){
		// Makes every registered instance re-check its atlas at once instead of waiting for its
		// own Update.
		foreach(var instance in m_InstanceList){
			instance.AtlasInstanceUpdate ();
		}
	}

	/// <summary>
	/// ロード中のアトラスがあるか
	/// </summary>
	/// <returns><c>true</c>, if display comp was ised, <c>false</c> otherwise.</returns>
	public static bool isDisplayComp(){
		// An instance counts as loading when it is active, enabled, has an atlas name and has no
		// atlas yet. The loop stops at the first such instance, returning false, or true once that
		// instance's timer passes TIMEOUT_TIME. Instances checked before it that are not loading
		// have their timers reset.
		var retValue = true;
		foreach (var instance in m_InstanceList) {
			// Keyed by the full hierarchy path, so objects with the same name under different
			// parents keep separate timers.
			var strName = GetParentName (instance.name, instance.transform);
			if (instance.gameObject.activeInHierarchy && instance.enabled && instance.atlas == null && !string.IsNullOrEmpty(instance.m_AtlasName)) {
				retValue = false;

				//Timeout段階チェック
				if (!m_TimeoutTable.ContainsKey (strName)) {
					// Adds one frame's deltaTime per call, so the timer tracks elapsed time only
					// when the method is called once per frame.
					m_TimeoutTable.Add (strName, Time.deltaTime);
				} else {
					m_TimeoutTable [strName] += Time.deltaTime;
				}

				//ステップ1のみのエラーログ
				if (m_TimeoutTable [strName] > TIMEOUT_TIME) {
					AppMgr.DebugLog (SurfDef.DebugLogType.INFO, "TIMEOUT :" + strName);
					// Resetting to zero means a sprite that is still stuck needs another full
					// TIMEOUT_TIME before it times out again.
					m_TimeoutTable [strName] = 0f;
					return true;
				}

				return false;
			} else if (m_TimeoutTable.ContainsKey (strName)) {
				m_TimeoutTable [strName] = 0f;
			}
		}

		return retValue;
	}

	/// <summary>
	/// 親関係を含めた名前を出す処理
	/// </summary>
	/// <returns>The parent name.</returns>
	/// <param name="str">String.</param>
	/// <param name="tra">Tra.</param>
	private static string GetParentName(string str , Transform tra){
		// Walks up toward the root by recursion: "Icon" under "Panel" under "Root" becomes
		// "Root/Panel/Icon".
		if (tra.parent != null) {
			return GetParentName (tra.parent.name + "/" + str, tra.parent);
		} else {
			return str;
		}
	}

	/** インスタンス追加 */
	void Awake()
	{
		base.Awake ();
		// Registration is what makes the instance visible to AtlasInstanceUpdateAll and
		// isDisplayComp.
		m_InstanceList.Add (this);
		// Cached so that a bundle-loaded atlas can rebuild the animation's sprite list.
		spriteAnim = GetComponent<UISpriteAnimation> ();
	}

	// イベントタイミングの調整の為
	void Start()
	{		
		// The atlas is requested before the base class Start runs.
		AtlasInstanceUpdate ();
		base.Start ();
	}

	/** インスタンス削除 */
	void OnDestroy()
	{
		if (m_InstanceList.Contains (this)) {
			m_InstanceList.Remove (this);
		}
		// Cleared so that a pending download callback, or any other holder of the reference, does
		// not keep the atlas attached.
		m_AtlasName = string.Empty;
		atlas = null;
	}

	void OnValidate()
	{
	}

	void Update()
	{
		base.Update ();
		
		// Called every frame; the name comparison at the start is cheap, and a load starts only on
		// a mismatch.
		AtlasInstanceUpdate ();
	}

	/** アトラスを更新する */
	private void AtlasInstanceUpdate()
	{
		//Bundle以外の為の接尾語を取得する
		string suffix = GetSuffix ();

		//リロード処理(違うファイル名もしくは参照がなくなっている場合のみ)
		if (atlas == null || atlas.name.ToLower () != (m_AtlasName + suffix).ToLower ()) {

			//アトラス名が指定されている
			if (m_AtlasName != string.Empty) {

				//バンドル化しないアトラスリストに入っている場合。
				if (m_NoBundleAtlasList.Contains (m_AtlasName)) {
					// Synchronous load, for example "Atlas/AtlasCommon" plus the suffix; a missing
					// asset leaves atlas null, so the load is tried again on the next frame.
					GameObject tempAtlasObj = Resources.Load ("Atlas/" + m_AtlasName + suffix) as GameObject;
					if (tempAtlasObj) {
						atlas = tempAtlasObj.GetComponent<UIAtlas> ();

						if (m_bPixelPerfect && gameObject != null) {
							MakePixelPerfect ();
							// Scales the fitted size component by component: a fitted (2,2,1) with
							// m_PerfectAfterScale (0.5,0.5,1) gives (1,1,1).
							transform.localScale = new Vector3 (
								transform.localScale.x * (m_PerfectAfterScale.x),
								transform.localScale.y * (m_PerfectAfterScale.y),
								transform.localScale.z * (m_PerfectAfterScale.z)
							);
						}
					}
				} else if (gameObject.activeInHierarchy && !AssetBundleManager.isDownloading (ToSnake (m_AtlasName + suffix))) {
					// Only the bundle name is snake-cased: "AtlasItem" plus "02" uses bundle
					// "atlas_item02" and asset "AtlasItem02". The isDownloading check stops Update
					// from starting a second download of the same bundle each frame, and inactive
					// objects wait until they become active.
					StartCoroutine (AssetLoader.Instance.DownloadCoroutine<GameObject> (ToSnake (m_AtlasName + suffix), m_AtlasName + suffix,
						(GameObject temp) => {
							// The callback runs later, so the object may be gone by then; a null
							// result leaves atlas unset, which starts another try.
							if (temp != null && gameObject != null) {
								atlas = temp.GetComponent<UIAtlas> ();
								if (m_bPixelPerfect && gameObject != null) {
									MakePixelPerfect ();
									transform.localScale = new Vector3 (
										transform.localScale.x * (m_PerfectAfterScale.x),
										transform.localScale.y * (m_PerfectAfterScale.y),
										transform.localScale.z * (m_PerfectAfterScale.z)
									);
								}

								//スプライトのアニメーションに入っている場合。刷新。
								if(spriteAnim != null){
									// The animation's frame list was built against the old atlas,
									// so it is rebuilt from the new one.
									spriteAnim.RebuildSpriteList ();
								}
							}
					}
					)
					);
				}
			}
		}
	}

	/** フィットするように変形する */
	public override void MakePixelPerfect()
	{		
		base.MakePixelPerfect ();
		// The flag is set after the base fit, so later atlas swaps repeat the fit.
		m_bPixelPerfect = true;
	}
}

/*
 * Final-result effect whose background is loaded from an asset bundle named from BGID and unloaded
 * again on destroy. Both factories flip the instance around Y when Random.Range(0, 100) returns 51
 * to 99, which happens in 49 of 100 cases.
 */
using UnityEngine;


// 決着演出に出すやつ
public class MiniGameResult : MonoBehaviour
{
	public int BGID;
	public UITexture bgTexture;

	public static MiniGameResult createInstance(Transform parentTrans, BattleDef.ActionResultBallPrefabType type)
	{
		MiniGameResult prefab = Instantiate<MiniGameResult>(Resources.Load<MiniGameResult>("Prefab/Battle/Dynamic/MiniGameResult" + type.ToString()));
		prefab.transform.parent = parentTrans;
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;

		if(Random.Range(0,100) > 50)
		{
			prefab.transform.localRotation = Quaternion.Euler( new Vector3(0,180,0));
		}

		return prefab;
	}

	public static MiniGameResult copyInstance(Transform parentTrans, MiniGameResult dummy)
	{
		MiniGameResult prefab = Instantiate<MiniGameResult>(dummy);
		prefab.gameObject.SetActive(true);
		prefab.transform.parent = parentTrans;
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;

		if (Random.Range(0, 100) > 50)
		{
			prefab.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
		}

		return prefab;
	}

	void Awake()
	{
		// The texture loads only when one is assigned. The ID is padded to two digits, so a BGID
		// of 3 gives the suffix "03".
		if (bgTexture)
		{
			ASSET asset = Utility.packageAssetData(AssetBundleDef.BundleNameType.BG, BattleDef.BATTLE_BG_NAME + BGID.ToString("00"));
			StartCoroutine(Utility.texture2DSetUITexture(bgTexture, asset, false));
		}
	}

	void OnDestroy()
	{
		// Rebuilds the same bundle reference from BGID in order to unload it, then asks Unity to
		// release unused assets.
		ASSET asset = Utility.packageAssetData(AssetBundleDef.BundleNameType.BG, BattleDef.BATTLE_BG_NAME + BGID.ToString("00"));
		bgTexture.mainTexture = null;
		AssetBundleManager.UnloadAssetBundle(asset.bundleName);
		Resources.UnloadUnusedAssets();
	}
}

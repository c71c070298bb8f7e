/*
 * Loads a named sprite from an atlas asset bundle into this object's UISprite on Start, replacing
 * the base null check.
 */
using UnityEngine;

public class LoadAssetUISprite : LoadAsset {
	protected override void Start () {
		UISprite sp = gameObject.GetComponent<UISprite>();

		ASSET assetData = new ASSET();
		assetData.bundleName = bundelName;
		assetData.name = atlasName;
		StartCoroutine(Utility.AtlasSpriteSet(sp, assetData, assetName));
	}
}

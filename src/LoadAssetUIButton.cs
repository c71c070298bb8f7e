/*
 * Loads a named sprite from an atlas bundle into this object's UISprite and UIButton on Start;
 * overriding Start skips the base class null check.
 */
using UnityEngine;

public class LoadAssetUIButton : LoadAsset {
	protected override void Start () {
		UISprite sp = gameObject.GetComponent<UISprite>();
		UIButton bt = gameObject.GetComponent<UIButton>();

		ASSET assetData = new ASSET();
		assetData.bundleName = bundelName;
		assetData.name = atlasName;
		StartCoroutine(Utility.AtlasSpriteSetUIButton(sp, bt, assetData, assetName));
	}
}

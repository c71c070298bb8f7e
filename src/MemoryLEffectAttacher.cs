/*
 * Once its UITexture has a texture, attaches up to two effects to a large memory image. The first
 * is a rarity effect, turned to match the parent's or its own aspect. The second is a
 * RaidMemoryEffect, added when the texture's numeric code is listed in
 * AppMgr.m_MemoryEffectTypeList; it also swaps in the texture variant with a trailing "b". The
 * component destroys itself during the raid check whenever that list has entries.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System;

[RequireComponent(typeof(UITexture))]
public class MemoryLEffectAttacher : MonoBehaviour 
{
	AdditionEffectRarity m_Effect = null;
	RaidMemoryEffect m_RaidEffect = null;
	public Vector3 m_EffectScale = new Vector3 (0.98f, 1.52f, 1.0f);
	public int m_Depth = -1;
	public bool m_EnableEffectB = true;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		UITexture ins = this.GetComponent<UITexture>();
		if( ins != null && ins.mainTexture != null )
		{
			if( m_Effect == null )
			{
				// Any existing AdditionEffectRarity objects under this one are destroyed first so
				// effects are not stacked.
				AdditionEffectRarity[] destroy = this.gameObject.GetComponentsInChildren<AdditionEffectRarity> ();
				if (destroy != null)
				{
					foreach (AdditionEffectRarity ef in destroy)
					{
						Destroy(ef.gameObject);
					}
				}

				if( ins.mainTexture.name.Contains("a") || this.gameObject.tag == "RaritySixRaidMemory")
				{
					m_Effect	= (AdditionEffectRarity) Instantiate(Resources.Load<AdditionEffectRarity>("Prefab/Common/Dynamic/AdditionEffectRarity6L")); 
					m_Effect.transform.parent = this.transform;
					m_Effect.transform.localScale = m_EffectScale;
					if( m_Depth > 0)
					{
						m_Effect.setDepth(m_Depth);
					}

					m_Effect.transform.localPosition = new Vector3 ( 0.0f, 0.0f, 0.0f );
					Vector3 parentScale = this.transform.parent.localScale;

					// A square parent scale says nothing about orientation, so this object's own
					// scale decides: (0.5, 0.8) is taller than wide and turns the effect by -90
					// degrees.
					if (parentScale.x == parentScale.y) {
						parentScale = this.transform.localScale;
					}

					if (parentScale.y > parentScale.x) {
						m_Effect.transform.localRotation = Quaternion.Euler(new Vector3(0f,0f,-90f));
					} else {
						m_Effect.transform.localRotation = Quaternion.identity;
					}
				}
			}
			if( m_RaidEffect == null )
			{
				foreach (var memoryType in AppMgr.m_MemoryEffectTypeList)
				{
					// Digits are pulled from the texture name, so "m1234a" gives 1234; a name with
					// no digits makes int.Parse throw.
					int code = int.Parse(Regex.Replace(ins.mainTexture.name, "[^0-9]+", String.Empty));
					if (memoryType.Value.Contains (code) && m_EnableEffectB) 
					{
						Vector3 parentScale = this.transform.parent.localScale;
						m_RaidEffect = RaidMemoryEffect.Create (this.transform, parentScale.y >= parentScale.x,memoryType.Key);
						m_RaidEffect.transform.localScale = m_EffectScale;
						// Started on AssetLoader so the coroutine keeps running after this
						// component is destroyed next.
						AssetLoader.Instance.StartCoroutine (changeBImage (ins));
						Destroy (this);
					} 
					Destroy(this);
				}
			}
		}
	}


	IEnumerator changeBImage(UITexture _texture)
	{
		// Waits for ABSprite display to finish, then checks the texture again, since it may have
		// been cleared in the meantime.
		yield return new WaitUntil (() => ABSprite.isDisplayComp ());
		ASSET assetData = new ASSET();
		if( _texture == null || _texture.mainTexture == null)
		{
			yield break;
		}

		if( _texture != null && _texture.mainTexture != null && _texture.mainTexture.name.Contains("b") == false)
		{
			// Names that already contain "b" are left alone; otherwise "m1234" loads the asset
			// "m1234b" from bundle BUNDLE_NAME[0] + "m1234b".
			assetData.bundleName = AssetBundleDef.BUNDLE_NAME [0] + _texture.mainTexture.name + "b";
			assetData.name = _texture.mainTexture.name + "b";
			AssetLoader.Instance.Download<Texture>(assetData.bundleName, assetData.name,(Texture tex) => {
				_texture.mainTexture = tex;
			});
		}
	}

}

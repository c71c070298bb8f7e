/*
 * Shows a cut-in sprite named after the given asset, and destroys its own object when finish is
 * called.
 */
using UnityEngine;

public class TrainingCutIn : MonoBehaviour 
{
	UISprite cutInSprite;

	private void Awake()
	{
		cutInSprite = gameObject.transform.FindChild("CutInSprite").GetComponent<UISprite>();
	}

	public void setInfo(ASSET asset)
	{
		cutInSprite.spriteName = asset.name;
	}

	public void finish()
	{
		Destroy(gameObject);
	}
}

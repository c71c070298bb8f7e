/*
 * Each frame, adds a rarity effect prefab to a memory texture and shows or hides it by screen
 * position. The effect is hidden whenever this object's world y leaves the range -1 to 1. In the
 * friend and battle scenes, it is also hidden when the effect's posTarget leaves scene-specific y
 * bounds; otherwise it is reactivated with its tween reset.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class MemoryCutEffectAttacher : MonoBehaviour 
{

	AdditionEffectRarity effect = null;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{

		if( transform.position.y >= 1.0F  || transform.position.y <= -1.0F )
		{
			if( effect != null )
			{
				effect.gameObject.SetActive(false);
			}
			return;
		}else if(AppMgr.nowScene == SurfDef.Scene.SCENE_FRIEND)
		{
			if( effect != null)
			{
				if(effect.posTarget.position.y > 0.673F || effect.posTarget.position.y < -0.5978F)
				{
					effect.gameObject.SetActive(false);
					return;
				}
			}
		}else if(AppMgr.nowScene == SurfDef.Scene.SCENE_BATTLE)
		{
			if( effect != null)
			{
				effect.panel.depth = 18;
				if(effect.posTarget.position.y > 0.2843F || effect.posTarget.position.y < -0.5817F)
				{
					effect.gameObject.SetActive(false);
					return;
				}
			}
		}

		if( effect != null && effect.gameObject.activeSelf == false )
		{
			effect.gameObject.SetActive(true);
			effect.tweenReset();
		}
		

		UITexture ins = this.GetComponent<UITexture>();
		if( ins != null && ins.mainTexture != null && effect == null )
		{
			// The effect is created at most once; a texture that does not qualify removes this
			// component, which ends the per-frame checks.
			if( ins.mainTexture.name.Contains("a") || ins.gameObject.tag == "RaritySixRaidMemory" )
			{
				effect	= (AdditionEffectRarity)Instantiate(Resources.Load<AdditionEffectRarity>("Prefab/Common/Dynamic/AdditionEffectRarity6Cut")); 
				effect.transform.parent = this.transform;
				effect.transform.localPosition = Vector3.zero;
				effect.transform.localScale = Vector3.one;
				effect.transform.localRotation = Quaternion.identity;
				ObjectLocater.Locate(effect.transform,UIRoot.list[0].transform);
			}else{
				Destroy(this);
			}
		}
	}
		
}

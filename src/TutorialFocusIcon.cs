/*
 * Spawns tutorial highlight objects from prefabs: arrows, sized frames and nearly invisible input
 * blocks. Each one is parented to a given transform and recorded in a static list, so scenarios
 * can dismiss them all at once. Show replays the object's tween from its start. Clear plays that
 * tween in reverse and, when it finishes, removes the object from the list and deactivates it;
 * with no tween, this happens at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialFocusIcon : MonoBehaviour
{
	/// <summary>
	/// With this false, blocks get alpha 0.004 unless bBlack is set, which gives 0.5; bBlack takes
	/// precedence in the nested conditional.
	/// </summary>
	const bool BLOCK_VISIBLE = false;
	public UISprite Sprite;
	public UITweener ShowTween;
	/// <summary>
	/// Static and shared across scenes. Only Clear removes entries; AllOff deactivates objects but
	/// leaves them in the list.
	/// </summary>
	public static List<TutorialFocusIcon> InsList = new List<TutorialFocusIcon>();
	public static TutorialFocusIcon Create( Transform Parent,Vector3 Pos,int Depth=0 ,float fRot=0)
	{
		GameObject	Ins		= Instantiate( Resources.Load( "Prefab/Tutorial/Arrow" ) ) as GameObject;
		Ins.transform.parent		= Parent;
		Ins.transform.localScale	= Vector3.zero;
		Ins.transform.localPosition	= Pos;
		Ins.transform.localRotation	= Quaternion.Euler (0, 0, fRot);
		TutorialFocusIcon	Script	= Ins.GetComponent<TutorialFocusIcon>();
		Script.Sprite.depth			= Depth;
		Script.Show();

		InsList.Add(Script);
		return Script;
	}

	public static TutorialFocusIcon CreateFrame( Transform Parent,Vector3 Pos,int Depth=0, int nWidth = 100,int nHight = 100)
	{
		GameObject	Ins		= Instantiate( Resources.Load( "Prefab/Tutorial/Dynamic/Frame" ) ) as GameObject;
		Ins.transform.parent		= Parent;
		Ins.transform.localScale	= Vector3.zero;
		Ins.transform.localPosition	= Pos;
		Ins.transform.localRotation	= Quaternion.identity;
		TutorialFocusIcon	Script	= Ins.GetComponent<TutorialFocusIcon>();
		Script.Sprite.depth			= Depth;
		Script.Sprite.width			= nWidth;
		Script.Sprite.height		= nHight;
		Script.Show();
		
		InsList.Add(Script);
		return Script;
	}
	
	public static TutorialFocusIcon CreateBlock( Transform Parent,Vector3 Pos,Vector3 Scale,int Depth=0,bool bBlack=false )
	{
		GameObject	Ins		= Instantiate( Resources.Load( "Prefab/Tutorial/Dynamic/Block" ) ) as GameObject;
		Ins.transform.parent		= Parent;
		Ins.transform.localScale	= Scale;
		Ins.transform.localPosition	= Pos;
		Ins.transform.localRotation	= Quaternion.identity;
		TutorialFocusIcon	Script	= Ins.GetComponent<TutorialFocusIcon>();
		Script.Sprite.depth			= Depth;
		Script.Sprite.color 		= new Color (1, 1, 1, bBlack?0.5f:BLOCK_VISIBLE?0.7f:0.004f);
		Script.Show();
		
		InsList.Add(Script);
		return Script;
	}

	public static void AllClear()
	{
		if( InsList!=null && InsList.Count>0 ){
			// Iterates a copy, because Clear can remove items from the list during the loop.
			foreach( var item in InsList.ToArray() ){
				if( item != null ) item.Clear();
			}
		}
	}

	public static void AllOff()
	{
		if( InsList!=null && InsList.Count>0 ){
			foreach( var item in InsList.ToArray() ){
				if( item != null ) item.gameObject.SetActive(false);
			}
		}
	}

	public void Clear()
	{
		if( ShowTween ) ShowTween.PlayReverse();
		if( ShowTween!=null )
		{
			// Each Clear call adds another onFinished handler; the Contains check makes the
			// removal and deactivation happen only once.
			EventDelegate.Add( ShowTween.onFinished,()=>{
				if( InsList.Contains( this ) ){
					InsList.Remove( this );
					if( gameObject!=null ) gameObject.SetActive(false);
				}
			});
		}else{
			if( InsList.Contains( this ) ){
				InsList.Remove( this );
				if( gameObject!=null ) gameObject.SetActive(false);
			}
		}
	}

	public void Show()
	{
		if( ShowTween )
		{
			// Resetting first makes a repeated Show play the whole tween again instead of resuming
			// from wherever it stopped.
			ShowTween.ResetToBeginning();
			ShowTween.PlayForward();
		}
	}
	
	// Use this for initialization
	void Start(){}
	
	// Update is called once per frame
	void Update(){}
}

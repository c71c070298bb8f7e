/*
 * Opens and closes a detail window by playing its TweenScale forward or backward; Start fetches
 * the tween and the sprite of the MemorySprite child itself.
 */
using UnityEngine;

public class MemoryDetail : MonoBehaviour {

	public TweenScale tweenScale;
	public UISprite memorySprite;


	void Start () {
		this.tweenScale = gameObject.GetComponent<TweenScale> ();
		this.memorySprite = gameObject.transform.FindChild ("MemorySprite").GetComponent<UISprite> ();

	}


	public void openWindow(){
		tweenScale.PlayForward ();
	}

	public void closeWindow(){
		tweenScale.PlayReverse ();
	}

	public void setInfoGashaResult(GashaDef.GashaMemoryData data){
	}
}

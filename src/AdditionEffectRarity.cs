/*
 * Holds tweens and widgets so callers can restack the widgets' depths and restart every tween from
 * its beginning.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdditionEffectRarity : MonoBehaviour {
	public List<UITweener> tweens;
	public Transform posTarget;
	public UIWidget[] depthTarget;
	
	public UIPanel panel;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	
	/// <summary>
	/// Depths are consecutive in array order, so a depth of 10 gives 10, 11, 12.
	/// </summary>
	public void setDepth(int depth){
		if(depthTarget == null){
			return;
		}
		for(int i = 0; i < depthTarget.Length; i++){
			depthTarget[i].depth = depth+i;
		}
	}
	
	public void tweenReset(){
		foreach(UITweener tween in tweens){
			tween.tweenFactor = 0f;
			tween.PlayForward();
		}
	}
}

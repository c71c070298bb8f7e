/*
 * Sound component built on TapSound. Its delayPlaySound coroutine, started with StartCoroutine,
 * waits delayTime seconds and then plays through the inherited playSE.
 */
using UnityEngine;
using System.Collections;

public class PlaySE : TapSound{
		
	public float delayTime;
	public bool isQuickPlay = true;
	public bool isActivePlayOnly;

	private float waitTimer;

	void Update(){
		waitTimer -= Time.deltaTime;
	}

	/// <summary>
	/// delayTime後にサウンドを鳴らす
	/// </summary>
	/// <returns>The play sound.</returns>
	public IEnumerator delayPlaySound(){
		yield return new WaitForSeconds(delayTime);
		playSE(0,true);
	}

	void OnClick(){

	}

}

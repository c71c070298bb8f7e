/*
 * Serve ball marker, created under a parent at the local origin, that keeps its position tween
 * looping by replaying it whenever the tween has stopped.
 */
using UnityEngine;

public class ServeBallIcon : MonoBehaviour {

	public TweenPosition tweenPos;

	public TweenScale tweenScale;

	public static ServeBallIcon createInstance(Transform parentTrans) {
		ServeBallIcon component = GameObject.Instantiate(Resources.Load<ServeBallIcon>("Prefab/Battle/Dynamic/ServeBallIcon")) as ServeBallIcon;
		
		component.transform.parent 
			= parentTrans;
		
		component.transform.localPosition 
			= new Vector3(0f, 0f, 0f);
		
		component.transform.localScale 
			= new Vector3(1, 1, 1);

		return component;
	}


	void Update()
	{
		if(!tweenPos.enabled)
		{
			tweenPos.PlayForward();
		}
	}

	public void resetTween()
	{
		// Restarts only when the icon is hidden; calling it while the icon is active changes
		// nothing.
		if (gameObject.activeSelf) { return; }
		gameObject.SetActive(true);
		tweenPos.ResetToBeginning();
		tweenPos.PlayForward();
		tweenScale.ResetToBeginning();
		tweenScale.PlayForward();
	}
}

/*
 * Per-set log panel holding one object per set; setData reveals the entry for a 1-based set
 * number.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetLog : Log {

	public List<GameObject> logList = new List<GameObject>();

	public static SetLog createSetLog(Transform parentTrans) {
		SetLog component = GameObject.Instantiate(Resources.Load<SetLog>("Prefab/Battle/Dynamic/SetLog")) as SetLog;
		
		component.transform.parent 
			= parentTrans;
		
		component.transform.localPosition 
			= new Vector3(0f, 0f, 0f);
		
		component.transform.localScale 
			= new Vector3(1, 1, 1);
		
		return component;
	}

	/// <summary>
	/// setCount 1 shows logList[0]. A value of 0 or above the list size throws, and entries shown
	/// earlier stay active.
	/// </summary>
	public void setData(int setCount) {
		this.logList[setCount - 1].SetActive(true);
	}
}

/*
 * Places the active children of this object on a grid of fixed-size cells, rebuilding the child
 * list on every RePosition call and applying customSort first when it is set.
 */
using System.Collections.Generic;

public class MyGrid : UnityEngine.MonoBehaviour
{
	public UIGrid.Arrangement arrangement;
	public float cellWidth;
	public float cellHeight;
	public int columnLimit;
	public System.Comparison<UnityEngine.Transform> customSort;
	
	List<UnityEngine.Transform> childTrans = new List<UnityEngine.Transform>();
	
	void Start()
	{
		CalcChild();
		RePosition();
	}
	
	public void CalcChild() {
		childTrans.Clear ();
		for(int i = 0; i < this.gameObject.transform.childCount; i++) {
			childTrans.Add (this.gameObject.transform.GetChild(i));
		}
	}
	
	public void RePosition() {
		CalcChild();
		
		int i = 0;
		
		if(customSort != null)
			childTrans.Sort(customSort);
		
		foreach(UnityEngine.Transform child in childTrans) {
			if(!child.gameObject.activeSelf)
				continue;
			
			if(UIGrid.Arrangement.Horizontal == arrangement) {
				// Only active children advance i, and columnLimit must be positive because it is a
				// divisor. For example, with columnLimit 3, cellWidth 100 and cellHeight 50, the
				// fifth active child (i = 4) lands at (100, -50); Vertical fills columns instead.
				child.localPosition = new UnityEngine.Vector3(cellWidth*(i%columnLimit), -cellHeight * (i/columnLimit), 0f);
			} else {
				child.localPosition = new UnityEngine.Vector3(cellWidth * (i/columnLimit), -cellHeight * (i%columnLimit), 0f );
			}
			
			i++;
		}
	}
}

/*
 * Keeps every live BackButton in a static list so that GetFront can choose the frontmost visible
 * one.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackButton : MonoBehaviour {
	const int PANEL_DEPTH_MARGIN = 1000;
	const int VISIBLE_MARGIN = 1;

	protected UIButton button;

	public bool tutorialFlag = false;

	protected static List<BackButton> instanceList = new List<BackButton>();

	protected void Awake() {
		button = GetComponent<UIButton>();
		instanceList.Add(this);
	}
	/// <summary>
	/// Skips inactive buttons, zero-scaled ones, and any whose world position is not strictly
	/// inside -1 to 1 on both axes. Depth is widget depth plus panel depth times 1000: panel 2 with
	/// widget 5 gives 2005, which beats panel 1 with widget 900 at 1900. A depth must exceed 0 to
	/// be chosen, and ties keep the earlier button.
	/// </summary>
	public static UIButton GetFront(out bool tutoFlag){
		UIButton result = null;
		tutoFlag = false;

		int maxDepth = 0;
		foreach (BackButton backButton in instanceList) {
			if (!backButton.gameObject.activeInHierarchy) {
				continue;
			}
			if (backButton.transform.lossyScale.x == 0
			    || backButton.transform.lossyScale.y == 0) {
				continue;
			}
		    if(backButton.transform.position.x >= VISIBLE_MARGIN
			   || backButton.transform.position.x <= -VISIBLE_MARGIN
			   || backButton.transform.position.y <= -VISIBLE_MARGIN
			   || backButton.transform.position.y >= VISIBLE_MARGIN)
		    {
		        continue;
		    }

			UIWidget widget = backButton.GetComponent<UIWidget>();
			int depth = widget.depth + (widget.panel != null ? widget.panel.depth * PANEL_DEPTH_MARGIN : 0);
			if (depth > maxDepth) {
				maxDepth = depth;
				result = backButton.button;
				tutoFlag = backButton.tutorialFlag;
			}

		}

		return result;
	}

	void OnDestroy() {
		instanceList.Remove(this);
	}
	

}

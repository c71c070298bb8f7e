/*
 * Story object backed by a prefab. Create instantiates the prefab named in ProdData from Resources
 * under the given parent, resets its transform and applies the data through UpdateData, which
 * StoryPlayer calls again for later actions with the same key. Transform values go to
 * effectTarget, colors to each colorTarget widget and depth offsets to each depthTarget widget.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoryProd : MonoBehaviour, StoryPlayer.IStoryObject {
	public UIWidget effectTarget;
	public List<UIWidget> depthTarget;
	public List<UIWidget> colorTarget;

	#region 更新・破棄
	public virtual void UpdateData(StoryPlayer.ActionData.StoryObjectData input) {
		if(input == null) {
			return;
		}
		if(input.pos != null) {
			effectTarget.transform.localPosition = input.pos.Value;
		}

		if(input.scl != null) {
			effectTarget.transform.localScale = input.scl.Value;
		}

		if(input.rotZ != null) {
			effectTarget.transform.localRotation = Quaternion.Euler(0, 0, input.rotZ.Value);
		}

		if(input.color != null) {
			foreach(UIWidget widget in colorTarget) {
				// Color replaces the current widget color, so repeated updates do not add up.
				widget.color = input.color.Value;
			}
		}

		if(input.depth != null) {
			foreach(UIWidget widget in depthTarget) {
				// The offset accumulates: a widget at depth 5 given depth 2 in two successive
				// actions ends at 7 and then 9.
				widget.depth += input.depth.Value;
			}
		}

		if(input.effects != null) {
			// Effects run as coroutines on effectTarget, so playEffects cancels only the earlier
			// effects of this widget.
			StoryPlayer.playEffects(effectTarget, input.effects);
		}
	}
	#endregion

	#region 生成
	public static StoryProd Create(Transform parent, StoryPlayer.ActionData.ProdData inputData) {
		StoryProd prod = GameObject.Instantiate(Resources.Load<StoryProd>("Prefab/Story/Dynamic/Prod/" + inputData.prefabName));
		prod.transform.parent = parent;
		prod.transform.localScale = Vector3.one;
		prod.transform.localPosition = Vector3.zero;
		prod.transform.localScale = Vector3.one;
		prod.transform.localRotation = Quaternion.identity;

		if(inputData == null) {
			GameObject.Destroy(prod.gameObject);
		}

		prod.UpdateData(inputData);

		return prod;
	}

	#endregion

}

/*
 * Creates one gacha history row: it instantiates the prefab under the parent at local origin with
 * unit scale and sets the label text; the row is not returned.
 */
using UnityEngine;

public class GashaHistoryItem : MonoBehaviour {

	public UILabel		historyLabel;

	public static void CreateInstance (Transform parent, string text) {
		const string PATH = "Prefab/Gasha/Dynamic/GashaHistoryItem";
		GashaHistoryItem historyItem = (GashaHistoryItem)MonoBehaviour.Instantiate(Resources.Load <GashaHistoryItem>(PATH));
		historyItem.transform.parent 			= parent;
		historyItem.transform.localPosition 	= Vector3.zero;
		historyItem.transform.localScale		= Vector3.one;
		historyItem.historyLabel.text = text;
	}

}

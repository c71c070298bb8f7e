/*
 * Loads the pick-up play variant of the mode-start prefab from Resources and places an instance
 * under the parent at local origin and unit scale.
 */
using UnityEngine;

public class ModeStartPickUpPlay : MonoBehaviour
{
	public static ModeStartPickUpPlay createInstance(Transform parentTrans)
	{
		ModeStartPickUpPlay _dummy = Resources.Load<ModeStartPickUpPlay>("Prefab/Battle/Dynamic/ModeStartPickUpPlay");
		ModeStartPickUpPlay _instance = Instantiate(_dummy) as ModeStartPickUpPlay;
		_instance.transform.parent = parentTrans;
		_instance.transform.localPosition = Vector3.zero;
		_instance.transform.localScale = Vector3.one;
		return _instance; 
	}
}

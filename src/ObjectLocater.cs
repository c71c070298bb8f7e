/*
 * Lets an object live under another parent while following a proxy object left in its old place.
 * Locate creates that proxy with the target's parent and local transform, then moves the target
 * under `to` while keeping its world position. Every frame the proxy copies its position, local
 * scale and local rotation onto the target, and destroying the proxy destroys the target too.
 */
using UnityEngine;

public class ObjectLocater : MonoBehaviour {
	/// <summary>
	/// Holds the moved target, not the destination parent passed to Locate.
	/// </summary>
	public Transform to;

	public static void Locate(Transform target, Transform to) {
		GameObject locater_obj = new GameObject();

		ObjectLocater locater = locater_obj.AddComponent<ObjectLocater>();
		locater_obj.transform.parent = target.transform.parent;
		locater_obj.transform.localPosition = target.transform.localPosition;
		locater_obj.transform.localScale = target.localScale;
		locater_obj.transform.localRotation = target.localRotation;
		locater_obj.name = target.name + " - Locater";

		Vector3 pos = target.position;
		target.parent = to;
		target.position = pos;

		locater.to = target;
	}

	void OnDestroy() {
		if(to != null)
			Destroy(to.gameObject);
	}

	// Use this for initialization
	void Start() {
	}
	
	// Update is called once per frame
	void Update() {
		if(to != null) {
			to.transform.position = transform.position;
			to.transform.localScale = transform.localScale;
			to.transform.localRotation = transform.localRotation;
		}
	}
}

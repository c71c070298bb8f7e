/*
 * Holds a progress bar reference; Start and Update are empty.
 */
using UnityEngine;

public class newYearGauge : MonoBehaviour {

public ProgressUpdateBar progressUpdateBar;
	void Start () {
	
	}
	
	void Update () {
	
		}
}

/*
 * Adds up the drag deltas between drag start and drag end and sorts the swipe into up, down, left
 * or right by its angle from straight up. It runs the matching delegate list and then onSwipeEnd.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwipeTrigger : MonoBehaviour {

	public static SwipeTrigger current;

	public Vector2 total;
	
	public List<EventDelegate> onSwipeEnd = new List<EventDelegate>();
	public List<EventDelegate> onSwipeUp = new List<EventDelegate>();
	public List<EventDelegate> onSwipeDown = new List<EventDelegate>();
	public List<EventDelegate> onSwipeLeft = new List<EventDelegate>();
	public List<EventDelegate> onSwipeRight = new List<EventDelegate>();

	void OnDragStart() {
		total = Vector2.zero;
	}

	void OnDrag(Vector2 delta) {
		total += delta;
	}


	void OnDragEnd() {
		// Vector2.Angle is unsigned (0–180), so left and right are told apart by the sign of x:
		// total (−30, 10) is about 72°, which falls in 45–135 with x < 0, so it is a left swipe.
		float _angle	= Vector2.Angle(new Vector2(0, 1),total);

		// current is set only while the delegates run, so handlers can read which trigger fired;
		// it is cleared afterwards.
		current = this;

		if(_angle <= 45){
			EventDelegate.Execute(onSwipeUp);
		} else if(45 < _angle && _angle <= 135){
			if (total.x < 0){
				EventDelegate.Execute(onSwipeLeft);
			} else {
				EventDelegate.Execute(onSwipeRight);
			}
		} else {
			EventDelegate.Execute(onSwipeDown);
		}
		// onSwipeEnd always runs, after whichever direction list fired.
		EventDelegate.Execute(onSwipeEnd);

		current = null;
	}
}

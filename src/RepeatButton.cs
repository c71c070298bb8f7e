using UnityEngine;
using System.Collections.Generic;


public class RepeatButton : MonoBehaviour
{
	static public RepeatButton current;

	/// <summary>
	/// Event delegates triggered by this script.
	/// </summary>

	public List<EventDelegate> onPressRepeat	= new List<EventDelegate>();

	/// <summary>
	/// Interval between repeated events.
	/// </summary>

	public float interval		= 0.25f;
	private bool mIsPressed;
	private float mNextClick;

	/// <summary>
	/// Notification sent when an object gets pressed.
	/// </summary>

	void  OnPress (bool isPressed) {
		RepeatButton.current = this;
		this.mIsPressed = isPressed;
		// Setting the next time to 0 makes the first event fire on the next Update after the
		// press, and then once per interval while the button is held.
		this.mNextClick = 0f;
	}

	/// <summary>
	/// Check if its time to trigger a new Realtime Event.
	/// </summary>

	void  Update () {
		if ( this.mIsPressed && Time.realtimeSinceStartup > this.mNextClick )
		{
			// Uses real time, so repeats continue while Time.timeScale is 0.
			this.mNextClick = Time.realtimeSinceStartup + this.interval;
			EventDelegate.Execute(this.onPressRepeat);
		}
	}
}

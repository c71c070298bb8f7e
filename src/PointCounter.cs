/*
 * Counts a value from a start to an end over a set time and writes it to the UILabel on the same
 * object. startCounter arms the count, and finish jumps straight to the end.
 */
using UnityEngine;

public class PointCounter : MonoBehaviour {

	private	UILabel		pointLabel;
	protected int countFirst;
	protected int count;
	protected int countMax;
	protected float upValue;
	protected float effectTime;
	protected int loopMax = -1;
	
	void Awake() {
		pointLabel = gameObject.GetComponent<UILabel>();
	}

	protected virtual void Update()
	{
		if(count == countMax)
			return;
		
		// Progress is linear per frame: startCounter(100, 0, 2f) adds 50 per second, so count
		// reaches 50 after one second; the clamp below stops it at countMax in either direction.
		upValue += (countMax - countFirst) / effectTime * Time.deltaTime;
		count = (int)upValue + countFirst;
		
		if(countMax > countFirst) {
			count = Mathf.Min(countMax, count);
		} else {
			count = Mathf.Max(countMax, count);
		}

		if(pointLabel == null)
			return;

		// Only a positive loopMax wraps the count, e.g. loop_max 10 turns 37 into 7; the default
		// -1 leaves the count unchanged.
		if(loopMax > 0){
			count = count % loopMax; 
		}

		pointLabel.text =  count.ToString();
		
	}

	public void startCounter(int end, int start = 0, float effectTime = 1f, int loop_max = -1) {
		upValue = 0;
		countFirst = start;
		count = start;
		countMax = end;
		loopMax = loop_max;
		
		this.effectTime = effectTime;
	}
	
	public void finish() {
		if(pointLabel == null) {
			// Awake is called directly so that finish and initPoint work even before Unity has run
			// it.
			Awake();
		}
		
		count = countMax;
		pointLabel.text =  count.ToString();
	}

	public void initPoint( int point ) {
		
		if(pointLabel == null) {
			Awake();
		}
		pointLabel.text = point.ToString();
	}

	public int getCount(){
		return count;
	}

	public UILabel getLabel(){
		if (pointLabel == null)
			pointLabel = this.GetComponent<UILabel> ();
		return pointLabel;
	}
}

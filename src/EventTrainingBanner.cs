/*
 * Drives one event banner: Create instantiates the banner prefab, copies an event's id and period
 * into it and refreshes the labels through OnValidate, and tapping records the event id as the
 * selected one.
 */
using UnityEngine;

public class EventTrainingBanner : MonoBehaviour {

	private const string TOP_SPRITE_PREFIX = "SpecialTrainingTop";
	public UISprite		topSprite;
	public UILabel	termLabel;
	public UILabel	newLabel;
	public UILabel	clearLabel;
	public UIButton button;

	[Space]
	public int		eventId;
	public string	startDate;
	public string	endDate;

	public bool newFlag;
	public bool clearFlag;

	public static EventTrainingBanner Create( Transform Parent, Vector3 Pos, EventTrainingData data){

		GameObject obj = Instantiate( Resources.Load("Prefab/Training/Dynamic/EventTrainingBanner") ) as GameObject;
		obj.transform.parent = Parent;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Pos;
		EventTrainingBanner ETB = obj.GetComponent<EventTrainingBanner>();
		ETB.eventId = data.eventID;
		ETB.startDate = data.startDate.ToString();
		ETB.endDate = data.endDate.ToString();
		ETB.OnValidate();
		return ETB;
	}

	public void OnTap(){
		AppMgr.nowSelectedEventId = eventId;
	}

	/// <summary>
	/// Unity also calls this in the editor when inspector values change, so flags and dates edited
	/// there refresh the labels too.
	/// </summary>
	public void OnValidate(){
		clearLabel.gameObject.SetActive(clearFlag);
		newLabel.gameObject.SetActive(newFlag);

		try{
			System.DateTime sTime = System.Convert.ToDateTime(startDate);
			System.DateTime eTime = System.Convert.ToDateTime(endDate);
			// Month and day print unpadded, while hour and minute are padded to two digits, so
			// 9:05 shows as 09:05; an unparsable start or end logs the error and shows "-"
			// instead.
			termLabel.text = string.Format("【期間】{0}/{1} {2}:{3} ～ {4}/{5} {6}:{7} まで",
			                               sTime.Month, sTime.Day, sTime.Hour.ToString("00"), sTime.Minute.ToString("00"),
			                               eTime.Month, eTime.Day, eTime.Hour.ToString("00"), eTime.Minute.ToString("00"));
		}catch ( System.Exception e ){
			AppMgr.DebugLog( SurfDef.DebugLogType.INFO, e.Message );
			termLabel.text = "-";
		}

	}

	void Start () {
	}
	
	void Update () {
	}
}

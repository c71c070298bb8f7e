/*
 * Builds one league-history row: Create instantiates the prefab from Resources under the given
 * parent, fills the public fields from a server dictionary, and calls OnValidate to draw them.
 * OnValidate writes title, class sprite, rank, capped points and win/loss text, shows one
 * class-change marker, and formats the schedule from the date strings, falling back to "-" if
 * parsing fails. Unity also calls OnValidate in the editor, so changing the fields in the
 * inspector redraws the row.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// リーグの結果を表示する
/// </summary>
public class LeagueHistoryList : MonoBehaviour {

	public UILabel titleLabel;
	public UILabel subTitleLabel;
	public UILabel scheduleLabel;
	public UISprite classSprite;
	public UILabel rankLabel;
	public UILabel pointLabel;
	public UILabel winloseCntLabel;
	public GameObject upLabel;
	public GameObject keepLabel;
	public GameObject downLabel;

	/// <summary>
	/// The cap passed with the points to LabelNumberLimit.ToString.
	/// </summary>
	public int maxPoint = 9999999;

	[Space]
	public string title;
	public string subTitle;
	public string startDate;
	public string endDate;
	public int classNum;	// リーグクラス
	public int rank;
	public int point;
	public int winCnt;
	public int loseCnt;
	/// <summary>
	/// 1 shows the down marker, 2 keep and 3 up; any other value shows none.
	/// </summary>
	public int changeType;


	public static LeagueHistoryList Create(Transform Parent, Vector3 Pos, IDictionary data)
	{
		// The prefab must exist at this Resources path and carry a LeagueHistoryList component.
		GameObject obj = Instantiate (Resources.Load("Prefab/League/Dynamic/LeagueHistoryList")) as GameObject;
		obj.transform.parent = Parent;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Pos;

		LeagueHistoryList list = obj.GetComponent<LeagueHistoryList> ();
		list.title = (string)data["league_name"];
		list.subTitle = (string)data ["league_sub_name"];
		list.startDate = (string)data ["start_date"];
		list.endDate = (string)data ["end_date"];
		list.classNum = Convert.ToInt32(data ["league_class"]);
		list.rank = Convert.ToInt32 (data ["league_rank"]);
		list.changeType = Convert.ToInt32 (data ["class_change"]);
		list.point = Convert.ToInt32 (data ["league_point"]);
		list.winCnt = Convert.ToInt32 (data ["win_count"]);
		list.loseCnt = Convert.ToInt32 (data ["lose_count"]);
		// Runtime-filled fields are not drawn on their own, so the row is redrawn here.
		list.OnValidate ();

		return list;
	}

	/// <summary>
	/// リーグの結果一つを作成するメソッド
	/// </summary>
	void OnValidate()
	{
		titleLabel.text = title;
		subTitleLabel.text = subTitle;
		// The class is zero-padded, so class 5 uses sprite "rank_05".
		classSprite.spriteName = "rank_"+classNum.ToString("d2");
		rankLabel.text = rank.ToString() + "位";
		pointLabel.text = LabelNumberLimit.ToString (point, maxPoint) + "Pt" ;
		winloseCntLabel.text = winCnt +"勝 "+ loseCnt + "敗";
		// All three markers are cleared first, so at most the one chosen below is shown.
		upLabel.SetActive (false);
		keepLabel.SetActive (false);
		downLabel.SetActive (false);

		switch (changeType)//リーグクラスチェンジ
		{
		case 1:
			downLabel.SetActive(true); break;
		case 2:
			keepLabel.SetActive(true); break;
		case 3:
			upLabel.SetActive(true); break;
		}

		// If either date string fails to parse, the message is logged at INFO level and the
		// schedule shows "-".
		try
		{
			DateTime start = System.Convert.ToDateTime(startDate);
			DateTime end = System.Convert.ToDateTime(endDate);
			// DATE_LABEL receives ten values: month, day, weekday name, hour and minute for the
			// start, then the same for the end; 9:05 gives "09" and "05", and DayOfWeek indexes
			// DAY_WEEK_NAME from Sunday = 0.
			scheduleLabel.text = string.Format(LeagueDef.DATE_LABEL,
				start.Month,
				start.Day,
				SurfDef.DAY_WEEK_NAME[(int)start.DayOfWeek],
				start.Hour.ToString("00"),
				start.Minute.ToString("00"),
				end.Month,
				end.Day,
				SurfDef.DAY_WEEK_NAME[(int)end.DayOfWeek],
				end.Hour.ToString("00"),
				end.Minute.ToString("00"));
		}
		catch(Exception e)
		{
			AppMgr.DebugLog(SurfDef.DebugLogType.INFO, e.Message);
			scheduleLabel.text = "-";
		}
	}


	// Use this for initialization
	void Start () {}
	// Update is called once per frame
	void Update () {}
}

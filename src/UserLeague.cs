/*
 * Shows the player's league class and rank from AppMgr.userData: createUserLeagueClass loads the
 * prefab under a parent, Start finds the child sprite and labels, and then updateInfo fills them,
 * so updateInfo needs Start to have run first.
 */
using UnityEngine;

public class UserLeague : MonoBehaviour {
	private ABSprite classSprite;
	private UILabel rankLabel;
	private UILabel defaultLabel;
	// Use this for initialization

	public static UserLeague createUserLeagueClass (Transform parentTrans)
	{
		UserLeague userLeagueClass = (UserLeague)UserLeague.Instantiate (Resources.Load<UserLeague> ("Prefab/Common/UserLeagueClass"));
		userLeagueClass.transform.parent = parentTrans;
		userLeagueClass.transform.localScale = Vector3.one;
		userLeagueClass.transform.localPosition = Vector3.zero;
		return userLeagueClass;
	}

	public void Start () {
		classSprite = transform.FindChild ("RankingSprite").GetComponent<ABSprite> ();
		rankLabel = transform.FindChild ("RankingLabel").GetComponent<UILabel> ();
		defaultLabel = transform.FindChild ("DefaultLabel").GetComponent<UILabel> ();
		//	リーグ情報更新
		updateInfo ();
	}

	public void updateInfo ()
	{
		this.gameObject.SetActive (true);
		// ToString("d2") pads the class to two digits, so class 3 gives the suffix 03.
		classSprite.spriteName = LeagueDef.RANK_SPRITE_NAME + AppMgr.userData.leagueClass.ToString ("d2");
		string leagueRank = AppMgr.userData.leagueRank.ToString ();
		if(leagueRank == "0"){
			leagueRank = "-";
		}
		rankLabel.text = string.Format (LeagueDef.LEAGUE_RANK_FORMAT, leagueRank);
		// With no join status, the sprite falls back to 00 and the default label replaces the rank
		// label.
		if (AppMgr.userData.leagueStatus == LeagueDef.JoinStatus.NONE) {		//	非認定
			classSprite.spriteName = LeagueDef.RANK_SPRITE_NAME + "00";
			defaultLabel.gameObject.SetActive (true);
			rankLabel.gameObject.SetActive(false);
		} else {				//	認定
			defaultLabel.gameObject.SetActive (false);
			rankLabel.gameObject.SetActive(true);
		}
	}

}

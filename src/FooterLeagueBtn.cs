/*
 * Shows the footer league button's ranking label, its reward label or neither, depending on the
 * user's league status. It runs from Start and again whenever Unity calls OnValidate.
 */
using UnityEngine;

public class FooterLeagueBtn : MonoBehaviour {

	public UIButton m_Button;
	public UILabel m_RankingLabel;
	public UILabel m_RewardLabel;
	
	// Use this for initialization
	void Start () {
		OnValidate ();
	}

	public void OnValidate()
	{
		// Before user data exists, the labels are left as they are.
		if ( AppMgr.userData == null ) return;

		switch (AppMgr.userData.leagueStatus) {
			case LeagueDef.JoinStatus.NONE:
			case LeagueDef.JoinStatus.JOIN:
			// NONE, JOIN and any unlisted status all hide both labels.
			default:
			m_RankingLabel.gameObject.SetActive (false);
			m_RewardLabel.gameObject.SetActive (false);
			break;
			case LeagueDef.JoinStatus.RANKING:
			m_RankingLabel.gameObject.SetActive (true);
			m_RewardLabel.gameObject.SetActive (false);
			break;
			case LeagueDef.JoinStatus.REWARD:
			m_RankingLabel.gameObject.SetActive (false);
			m_RewardLabel.gameObject.SetActive (true);
			break;
		}


	}

	// Update is called once per frame
	void Update () {
	
	}


}

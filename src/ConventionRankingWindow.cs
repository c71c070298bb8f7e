/*
 * Ranking panel that builds one detail row per top_ranking entry under grid, stacked downward by
 * LeagueDef.CHARA_ICON_HEIGHT. It slides in and out with a position tween, and closeWindow
 * deactivates the object only after the reverse tween finishes.
 */
using System;
using System.Collections;
using UnityEngine;

public class ConventionRankingWindow : MonoBehaviour {
	public UIScrollView scrollView;
	public UIGrid grid;
	public TweenPosition tweenPosisiotn;
	public UILabel TabLabel;
	public UILabel TopEmptyLabel;

	private void Start() {
		TopEmptyLabel.text = ConventionDef.RANKING_EMPTY_TEXT;
	}

	public void createRankingList(IDictionary jsonData){
		
		this.TabLabel.text = Convert.ToString(jsonData["top_text"]);
		var rankingJson = (IList)jsonData["top_ranking"];
		if(rankingJson != null){
			foreach(IDictionary json in rankingJson) {
				string PATH = "Prefab/League/RankingCharaDetail";
				var chara = GameObject.Instantiate(Resources.Load<LeagueCharaDetail>(PATH)) as LeagueCharaDetail;
				// Rows are placed by the current child count, so the nth row sits at
				// -n*CHARA_ICON_HEIGHT. ConventionMgr requests the ranking only while the grid has
				// no children.
				float posY = -grid.transform.childCount * LeagueDef.CHARA_ICON_HEIGHT;
				chara.setIconData(json, true);
				chara.transform.parent = grid.transform;
				chara.transform.localScale = Vector3.one;
				chara.transform.localPosition = new Vector3(0, posY, 0);
				chara.setBGSizeRanking();
				chara.setLongTapEvent(chara.charaIcon);
				chara.setPtName(ConventionDef.BATTLE_POINT_NAME);
			}
		}

		// Uses the grid's total children after the loop. For example, 0 rows shows
		// RANKING_EMPTY_TEXT, and 10 rows hides the label with its text set to TOP10.
		if(grid.transform.childCount <= 0) {
			TopEmptyLabel.text = ConventionDef.RANKING_EMPTY_TEXT;
			TopEmptyLabel.gameObject.SetActive(true);
		}else {
			TopEmptyLabel.gameObject.SetActive(false);
			TopEmptyLabel.text = "TOP" + grid.transform.childCount.ToString();
		}

	}
	public void openWindow() {
		// Removing the deactivation handler keeps a reopen after a close from hiding the panel
		// when the slide-in ends.
		EventDelegate.Remove(tweenPosisiotn.onFinished, activeOff);
		tweenPosisiotn.ResetToBeginning ();
		tweenPosisiotn.gameObject.SetActive(true);
		tweenPosisiotn.PlayForward();
	}
	public void closeWindow() {
		EventDelegate.Set(tweenPosisiotn.onFinished, activeOff);
		tweenPosisiotn.PlayReverse();
	}
	private void activeOff() {
		gameObject.SetActive(false);
	}
}

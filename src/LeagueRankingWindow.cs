/*
 * Fills the two league ranking lists, the current ranking and the top list, from one API response.
 * The player switches between the two lists with tabs, and the window slides in and out with a
 * position tween. Each list is built one entry per frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LeagueRankingWindow : MonoBehaviour 
{

	public UIScrollView rankScroll;
	public UIScrollView topScroll;
	public TweenPosition tweenPos;

	public UIGrid currentRankingGrid;
	public UIGrid promotionLineGrid;

	public GameObject  currentObj;
	/// <summary>
	/// This object is hidden when the response has no rank_list.
	/// </summary>
	public GameObject currentTabObject;//上にだす時のオブジェ
	public GameObject promotionObj;
	public GameObject currentTabObj;
	public GameObject promotionTabObj;

	public UILabel RankEmptyLabel;
	public UILabel TopEmptyLabel;
	public UILabel Top50Label;

	#region MonoBehaviour methods

	void Start () 
	{
		// When a ranking grid is already assigned, this returns early and the tab setup below is
		// skipped.
		if(currentRankingGrid != null)//ここから順位をとってくるからすでにうごいちゃってた・・・
			return;
		currentObj.SetActive(true);
		promotionObj.SetActive(false);
		currentTabObj.SetActive(false);
		promotionTabObj.SetActive(true);
	}
	#endregion

	#region API
	/// <summary>
	/// リーグランキングリストの作成
	/// 全てapiを叩いた後でここに飛んできている
	/// </summary>
	/// <returns>The league rank init.</returns>
	/// <param name="jsonData">JSON data.</param>
	public IEnumerator callBackLeagueRankInit(IDictionary jsonData) 
	{
		IDictionary TempRankList = (jsonData["rank_list"] as IDictionary);

		if (TempRankList != null)
		{
			foreach(IDictionary charaData in TempRankList.Values)
			{
				LeagueCharaDetail icon = GameObject.Instantiate(Resources.Load<LeagueCharaDetail>("Prefab/League/RankingCharaDetail")) as LeagueCharaDetail;

				icon.setIconData(charaData, false);

				//ここで移動命令を飛ばす
				//Y値を直接いじる
				float tmpPosY = -(currentRankingGrid.transform.childCount * LeagueDef.CHARA_ICON_HEIGHT);

				icon.transform.parent = currentRankingGrid.transform;
				icon.transform.localScale = Vector3.one;
				icon.transform.localPosition = new Vector3(0f, tmpPosY, 0f);

				icon.setBGSizeRanking();
				icon.setLongTapEvent(icon.charaIcon);

				yield return null;
			}
		}else{
			if(currentTabObject != null){
				currentTabObject.SetActive(false);
			}
		}
		if(currentRankingGrid.transform.childCount <= 0 && RankEmptyLabel != null)
		{
			RankEmptyLabel.gameObject.SetActive(true);
		}

		IDictionary TempTopList = (jsonData["top_list"] as IDictionary);
		if (TempTopList != null)
		{
			foreach(IDictionary charaData in TempTopList.Values)
			{
				LeagueCharaDetail icon = GameObject.Instantiate(Resources.Load<LeagueCharaDetail>("Prefab/League/RankingCharaDetail")) as LeagueCharaDetail;

				icon.setIconData(charaData, false);

				//ここで移動命令を飛ばす
				//Y値を直接いじる
				float tmpPosY = -(promotionLineGrid.transform.childCount * LeagueDef.CHARA_ICON_HEIGHT);

				icon.transform.parent = promotionLineGrid.transform;
				icon.transform.localScale = Vector3.one;
				icon.transform.localPosition = new Vector3(0f, tmpPosY, 0f);

				icon.setBGSizeRanking();
				icon.setLongTapEvent(icon.charaIcon);

				yield return null;
			}
		}
		// When there are entries, the label shows the real count, so 50 entries give "TOP50" and
		// 12 entries give "TOP12".
		if(promotionLineGrid.transform.childCount <= 0){
			if(TopEmptyLabel != null)
				TopEmptyLabel.gameObject.SetActive(true);
		}else{
			Top50Label.text = "TOP"+ promotionLineGrid.transform.childCount;
		}
	}
	#endregion API

	#region ランキング使用する場合
	/// <summary>
	/// ウィンドウを開く
	/// </summary>
	public void openWindow()
	{
		rankScroll.ResetPosition();
		topScroll.ResetPosition();
		rankScroll.ResetPosition();
		topScroll.ResetPosition();
		tweenPos.PlayForward();
	}
	
	public void closeWindow()
	{
		tweenPos.PlayReverse();
	}

	/// <summary>
	/// Each tab shows one list and shows the tab button for the other list, then both scroll views
	/// are reset to their start.
	/// </summary>
	public void tapBtn(){
		switch(UIButton.current.name)
		{
		case "NormalOn":
			currentObj.SetActive(true);
			promotionObj.SetActive(false);
			currentTabObj.SetActive(false);
			promotionTabObj.SetActive(true);
			break;
		case "EventOn":
			currentObj.SetActive(false);
			promotionObj.SetActive(true);
			currentTabObj.SetActive(true);
			promotionTabObj.SetActive(false);
			break;
		default:
			break;
		}
		rankScroll.ResetPosition();
		topScroll.ResetPosition();
	}
	#endregion
}

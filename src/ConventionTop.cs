/*
 * Drives the national tournament top screen and the regeneration timer for participation points.
 * setTopJson copies server values into topData and the global AppMgr.conventionID, and UpdateView
 * writes them to the labels, so UpdateView shows real data only after setTopJson has run. Start
 * sizes the gauge from AppMgr.userData.championPoint. Update runs every frame, counts down to
 * AppMgr.conventionPointRecoverTime, and when that time passes it adds one point and moves the
 * deadline on. Both the point count and the deadline live in AppMgr, so other screens see these
 * changes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 全国大会トップ用
/// </summary>
public class ConventionTop : MonoBehaviour {

	/// <summary>
	/// ヘッダー画像
	/// </summary>
	public ABSprite headerSprite;

	/// <summary>
	/// 大会名
	/// </summary>
	public UILabel headerTermLabel;

	/// <summary>
	/// 現在ランク
	/// </summary>
	public UILabel rankLabel;

	/// <summary>
	/// 大会ポイント名
	/// </summary>
	public UILabel conventionPointNameLabel;

	/// <summary>
	/// 大会ポイント表記
	/// </summary>
	public UILabel conventionPointLabel;

	/// <summary>
	/// 総合力表記
	/// </summary>
	public UILabel totalPointLabel;

	/// <summary>
	/// 部員総合力表記
	/// </summary>
	public UILabel memberTotalPointLabel;

	/// <summary>
	/// 戦歴
	/// </summary>
	public UILabel achievementLabel;

	/// <summary>
	/// 参加指揮再生バー
	/// </summary>
	public ProgressUpdateBar joinPointGaugeBar;

	/// <summary>
	/// 参加指揮回復時間（文字）
	/// </summary>
	public UILabel joinPointRecoveryTimeLabel;

	/// <summary>
	/// 参加指揮保有量
	/// </summary>
	public UILabel joinPointHaveCount;

	/// <summary>
	/// チケット名
	/// </summary>
	public UILabel ticketNameLabel;

	/// <summary>
	/// トップデータ
	/// </summary>
	public ConventionDef.ConventionTopData topData;

	/// <summary>
	/// 初期化
	/// </summary>
	void Start () {
		// Using >= also treats a count above the cap as full, which hides the countdown.
		if ( AppMgr.userData.championPoint >= ConventionDef.POINT_MAX ) {
			joinPointGaugeBar.setValue( 1.0f);
			joinPointRecoveryTimeLabel.gameObject.SetActive( false);

		} else {
			// The float casts avoid integer division: 3 points against a cap of 5 give 0.6, where
			// int division would give 0.
			float rate = (float)AppMgr.userData.championPoint / (float)ConventionDef.POINT_MAX;
			joinPointGaugeBar.setValue( rate);
			joinPointRecoveryTimeLabel.gameObject.SetActive( true);
		}
		
		conventionPointNameLabel.text = ConventionDef.BATTLE_TOTAL_POINT_NAME;

		ticketNameLabel.text = ConventionDef.TICKET_NAME;
	}

	/// <summary>
	/// トップのデータをセットする。
	/// </summary>
	/// <param name="jsonData">トップのデータ</param>
	public void setTopJson( IDictionary jsonData) {
		// Stored globally because UpdateView builds the header sprite name from it.
		AppMgr.conventionID = Convert.ToInt32( jsonData[ "champion_id" ]);
		topData.rank = Convert.ToInt32( jsonData[ "now_rank" ]);
		topData.point = Convert.ToInt32( jsonData[ "total_champion_point" ]);
		// Total power comes from local user data, not from this JSON.
		topData.total = AppMgr.userData.totalPower;
		// Reset to 0 first so a missing key leaves 0, which UpdateView treats as no value.
		topData.memberTotal = 0;
		if ( jsonData.Contains( "court_member_total_param")) {
			topData.memberTotal = Convert.ToInt32( jsonData[ "court_member_total_param" ]);
		}
		topData.winCount = Convert.ToInt32( jsonData[ "win_cnt"]);
		topData.loseCount = Convert.ToInt32( jsonData[ "lose_cnt"]);
		// Convert.ToString turns a null value into an empty string rather than throwing.
		topData.startBtnText = Convert.ToString( jsonData[ "start_button_text" ]);
		topData.teamText = Convert.ToString( jsonData[ "date_text" ]);
		topData.historyContext = Convert.ToString( jsonData[ "champion_point_content" ]);
		topData.historyListText = Convert.ToString( jsonData[ "champion_point_list_text" ]);
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	public void Update () {
		//参加指揮ポイントの増加値計算
		caluculationJoinPointView();
	}

	/// <summary>
	/// 表示を更新する。
	/// </summary>
	public void UpdateView() {
		// 大会ヘッダー
		headerSprite.spriteName = AppMgr.conventionID.ToString();

		// ヘッダーの期間テキスト
		headerTermLabel.text = topData.teamText;

		// 現在のランキング XXX位
		rankLabel.text = topData.rank.ToString() + "位";

		// 大会ポイント
		conventionPointLabel.text = topData.point.ToString( "N0");

		// 総合力
		totalPointLabel.text = topData.total.ToString();
		
		// Zero or a negative value counts as unavailable.
		if ( topData.memberTotal > 0) {
			// 部員総合力
			memberTotalPointLabel.text = "(" + topData.memberTotal.ToString() + ")";
		} else {
			memberTotalPointLabel.text = string.Empty;

			// n/aの時はロゴを表示しない
			memberTotalPointLabel.transform.localScale = new Vector3( 0.0f, 1.0f, 1.0f);
		}

		// 戦歴
		achievementLabel.text = string.Format( ConventionDef.ACHIEVEMENT_TEXT, topData.winCount, topData.loseCount);
		
		//参加指揮保有量
		joinPointHaveCount.text = AppMgr.userData.championPoint + "/" + ConventionDef.POINT_MAX;
	}
	
	/// <summary>
	/// 参加指揮ポイントの増加値計算
	/// </summary>
	private void caluculationJoinPointView() {
		// At the cap nothing here runs, so the countdown label keeps whatever visibility Start or
		// the cap branch gave it.
		if ( AppMgr.userData.championPoint < ConventionDef.POINT_MAX ) {
			//参加指揮回復までの残り時間計算
			float joinPointRecoverTime = (float)( AppMgr.conventionPointRecoverTime - AppMgr.nowDateTime).TotalSeconds;
			joinPointRecoveryTimeLabel.text = Utility.calcTimeView( joinPointRecoverTime);

			// The deadline moves by only one interval per pass, so after a long absence points
			// catch up one per frame: three overdue intervals take three frames.
			if ( joinPointRecoverTime <= 0.0f) {
				AppMgr.userData.championPoint ++;

				// Clamp at the cap and hide the countdown; the deadline is not advanced once the
				// count is full.
				if ( AppMgr.userData.championPoint >= ConventionDef.POINT_MAX ) {
					AppMgr.userData.championPoint = ConventionDef.POINT_MAX;
					joinPointRecoveryTimeLabel.gameObject.SetActive( false);
				} else {
					// The constructor takes days, hours, minutes and seconds, so this adds
					// POINT_RECOVER_TIME hours. Adding it to the old deadline rather than to the
					// current time keeps the intervals from drifting.
					TimeSpan ts = new TimeSpan(0,ConventionDef.POINT_RECOVER_TIME,0,0);
					AppMgr.conventionPointRecoverTime += ts;
				}

				//アニメ
				joinPointGaugeBar.valueUpdateStart( 0.0f, TrainingDef.PROGRESS_BAR_TIME, (int)( joinPointGaugeBar.getProgressValue() * 100.0f * ConventionDef.POINT_MAX), AppMgr.userData.championPoint * 100, ConventionDef.POINT_MAX * 100, 0, null, null);
				
				//参加指揮保有量
				joinPointHaveCount.text = AppMgr.userData.championPoint + "/" + ConventionDef.POINT_MAX;
			} else {
				// Shown again each frame, because Start or the cap branch may have hidden it while
				// the count was full.
				joinPointRecoveryTimeLabel.gameObject.SetActive( true);
				joinPointRecoveryTimeLabel.text = Utility.calcTimeView( joinPointRecoverTime);
			}
			
		}
	}

}

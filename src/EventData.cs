/*
 * Models a timed event and its guerrilla bonus windows. isOpen tests AppMgr.nowDateTime against
 * the event's start and end. GuerrillaData pairs its own EventData, which carries only an id and
 * dates, with bonus multipliers read from JSON. getGuerrilla searches the static
 * AppMgr.eventTrainingGuerrillaDataList, keyed by event id, for the first open window.
 * getGuerrillaTimeTxt turns that window's remaining time into colour-tagged label text.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// イベントのデータクラス
/// </summary>
public class EventData {
	/// <summary>
	/// イベント報酬ポップアップのタイトル
	/// </summary>
	public static string[] EVENT_REWARD_POPUP_TITLE = { string.Empty, "特別練習報酬", string.Empty, string.Empty, "強化訓練報酬", "部活日誌報酬" };

	/// <summary>
	/// イベント種別名
	/// </summary>
	public static string[] EVENT_TYPE_NAME = { string.Empty, "特別練習", string.Empty, string.Empty, "強化訓練" , "部活日誌" , string.Empty };

	/// <summary>
	/// グレーコード
	/// </summary>
	private const string GRAY_CODE = "[565656FF]";
	
	/// <summary>
	/// イベントのID
	/// </summary>
	public int eventID;

	/// <summary>
	/// イベントの種類
	/// </summary>
	public EventType eventType;

	/// <summary>
	/// イベントの開始日（前のイベント終了時間から始まる）
	/// </summary>
	public DateTime startDate;

	/// <summary>
	/// イベントの終了日
	/// </summary>
	public DateTime endDate;

	/// <summary>
	/// プレイヤーがイベントページを開いているときの総ポイント保持量
	/// </summary>
	public int totalPoint;

	/// <summary>
	/// 次の報酬
	/// </summary>
	public int nextPoint;

	/// <summary>
	/// イベント中かどうか　若干甘いので鯖側の処理と照合必要
	/// </summary>
	/// <returns>true:イベント中 false:イベント中ではない</returns>
	public bool isOpen() {
		// Both bounds are strict, so the exact start or end instant counts as closed.
		if ( this.startDate < AppMgr.nowDateTime && this.endDate > AppMgr.nowDateTime) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// ゲリラデータ
	/// </summary>
	public struct GuerrillaData {

		/// <summary>
		/// イベントデータ
		/// </summary>
		public EventData eventData;

		/// <summary>
		/// ポイントがアップする倍率
		/// </summary>
		public float bonusRatePoint;

		/// <summary>
		/// 経験値がアップする倍率
		/// </summary>
		public float bonusRateExp;

		/// <summary>
		/// 報酬数がアップする倍率
		/// </summary>
		public float bonusRateRewardNum;

		/// <summary>
		/// ドロップ率がアップする倍率
		/// </summary>
		public float bonusRateDropRate;

		/// <summary>
		/// 説明
		/// </summary>
		public string bonusExplanatory;

		/// <summary>
		/// データをセットする
		/// </summary>
		/// <param name="jsonData">json</param>
		public void setJsonData( IDictionary jsonData) {
			// Each call makes a new EventData whose eventType stays at DEFAULT. GuerrillaData is a
			// struct, so this must be called on a variable and not on a copy such as a foreach
			// element, or the values are lost.
			eventData = new EventData();
			eventData.eventID = System.Convert.ToInt32( jsonData["event_id"]);
			// Convert.ToDateTime parses string input with the current culture's rules.
			eventData.startDate = System.Convert.ToDateTime( jsonData["start_date"]);
			eventData.endDate = System.Convert.ToDateTime( jsonData["end_date"]);
			// Converting through double lets both integer and fractional JSON numbers convert.
			bonusRateDropRate = (float)System.Convert.ToDouble( jsonData["bonus_rate_drop_rate"]);
			bonusRateExp = (float)System.Convert.ToDouble( jsonData["bonus_rate_exp"]);
			bonusRatePoint = (float)System.Convert.ToDouble( jsonData["bonus_rate_point"]);
			bonusRateRewardNum = (float)System.Convert.ToDouble( jsonData["bonus_rate_reward_num"]);
			bonusExplanatory = (string)jsonData[ "bonus_explanatory"];
		}
	}

	/// <summary>
	/// 今行われているゲリラトレーニング情報を取得する
	/// </summary>
	/// <param name="eventID">イベントID（省略時は開催中の全イベントから探す）</param>
	/// <returns>ゲリラデータ</returns>
	public static EventData.GuerrillaData getGuerrilla( int eventID = -1) {
		// A default struct has a null eventData, which callers read as no guerrilla found.
		EventData.GuerrillaData guerrilla = new EventData.GuerrillaData();

		// Any negative id, including the default -1, selects the search across all events.
		if ( eventID >= 0 ) {
			if ( AppMgr.eventTrainingGuerrillaDataList.ContainsKey( eventID) == false ) {
				return guerrilla;
			}
			//指定されたイベント
			foreach ( EventData.GuerrillaData tmpGuerrilla in AppMgr.eventTrainingGuerrillaDataList[ eventID]) {
				// The first open window in list order wins.
				if ( tmpGuerrilla.eventData.isOpen() == true ) {
					guerrilla = tmpGuerrilla;
					break;
				}
			}
		} else {
			// 全部のイベント
			foreach ( KeyValuePair<int, List<EventData.GuerrillaData>> kv in AppMgr.eventTrainingGuerrillaDataList) {
				// In this mode a window counts only if its parent training event is known and is
				// open too.
				if ( AppMgr.eventTrainingDataList.ContainsKey( kv.Key) == false ) {
					continue;
				}
				if ( AppMgr.eventTrainingDataList[ kv.Key].isOpen() == false) {
					continue;
				}
				foreach ( EventData.GuerrillaData tmpGuerrilla in kv.Value) {
					if ( tmpGuerrilla.eventData.isOpen() == true ) {
						guerrilla = tmpGuerrilla;
						break;
					}
				}
				// Stop at the first event with a hit. Dictionary enumeration order is not defined,
				// so with several matches the winner is not fixed.
				if ( guerrilla.eventData != null ) {
					break;
				}
			}
		}

		return guerrilla;
	}

	/// <summary>
	/// 残り時間を取得する
	/// </summary>
	/// <returns>残り時間</returns>
	public static string getGuerrillaTimeTxt( int eventID, bool isNewLine = false) {
		string text = string.Empty;
		// Passing -1 here searches every event.
		EventData.GuerrillaData guerrilla = getGuerrilla( eventID);
		if ( guerrilla.eventData != null ) {
			TimeSpan timeSpan = guerrilla.eventData.endDate - AppMgr.nowDateTime;
			// GRAY_CODE opens a colour block that the following [-] closes, before a second colour
			// block wraps the time.
			text = GRAY_CODE + TrainingDef.EVENT_OPEN_GUERRILLA_TEXT;
			if ( isNewLine) {
				text += "\n";
			}
			text += TrainingDef.EVENT_GUERRILLA_TIME_TEXT + "[-][C41F00FF]";
			// Picks the largest whole unit. With 2.5 hours left the text reads 2時間, with 45
			// minutes it reads 45分, and under a minute it shows seconds, floored at 0 so a past
			// end shows 0秒.
			if ( Mathf.FloorToInt( (float)timeSpan.TotalHours) > 0 ) {
				text += Mathf.FloorToInt( (float)timeSpan.TotalHours) + "時間";
			} else {
				if ( Mathf.FloorToInt( (float)timeSpan.TotalMinutes) > 0 ) {
					text += Mathf.FloorToInt( (float)timeSpan.TotalMinutes) + "分";
				} else {
					text += Mathf.Max( Mathf.FloorToInt( (float)timeSpan.TotalSeconds), 0) + "秒";
				}
			}
			text += "[-]";
		}
		return text;
	}

	/// <summary>
	/// イベントタイプ
	/// </summary>
	public enum EventType {
		/// <summary>
		/// Values run from 0 to 6 in this order. The non-empty entries in the name arrays sit at
		/// indices 1, 4 and 5, matching TRAINIG, SP_TRAINING and CLUB_DIARY, so inserting a member
		/// shifts them.
		/// </summary>
		DEFAULT,
		TRAINIG,
		LOGIN_BONUS,
		MIX,
		SP_TRAINING,
		CLUB_DIARY,
		NULL
	}
	

}

/*
 * Lets the player pick an amount of gift coins in steps of 100 and donate it to their guild. Plus
 * and minus taps, or holding either button so that Update repeats the step, keep m_UseCoinNum
 * within the coins owned and the experience the guild still lacks for its rank. Each step greys
 * out or re-enables the three buttons and redraws the label. tapDoneBtn asks for confirmation,
 * sendCoin posts the amount, and webCallBackDonationCoin applies the reply to the guild view and
 * closes the window. open resets the count, the buttons and the hold state before the window
 * shows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class GuildDonationCoinWindow : MonoBehaviour
{
	public TweenScale m_TweenScale;
	public UILabel m_UseLabel;					// ギフトコイン使用数
	public UIButton m_UseAddBtn;				// 増減ボタン
	public UIButton m_UseMinusBtn;				// 増減ボタン
	public int m_UseCoinNum;
	public UIButton m_UseOkBtn;					// 確認ボタン
 	/// <summary>
 	/// Direction of the held button, set by the two long-tap start methods and read only by Update.
 	/// </summary>
 	private bool m_IsPlausBtnTap = true;		// true ... + false ... -
	/// <summary>
	/// Seconds between repeated steps while a button is held; Update shortens it from 0.1, and
	/// releseCoinBtn and initCoinView restore it.
	/// </summary>
	private float m_ValueChangeSpeed = 0.1f;	// １００単位が増加する速さ

	// 長押し用フラグ
	private bool m_IsLogTap = false;
	/// <summary>
	/// Time held since the last speed-up; each full second lowers the repeat interval.
	/// </summary>
	private float m_LongTapTime1 = 0.0f;
	/// <summary>
	/// Time since the last repeated step, compared against m_ValueChangeSpeed.
	/// </summary>
	private float m_LongTapTime2 = 0.0f;
	/// <summary>
	/// Set after the first full second of holding, so a hold shorter than a second changes nothing
	/// here.
	/// </summary>
	private bool m_IsRollStart = false;
	
	// 確認ポップアップ
	private PopUpWindow m_PopUpConfirmation = null;

	void Update()
	{
		if (this.m_IsLogTap == true) {
			this.m_LongTapTime1 += Time.deltaTime;

			// Each full second of holding lowers the interval by 0.03, e.g. 0.1 to 0.07 to 0.04 to
			// 0.01, where it stays.
			if (this.m_LongTapTime1 >= 1.0f) {
				this.m_LongTapTime1 = 0.0f;
				this.m_ValueChangeSpeed -= 0.03f;

				if (this.m_ValueChangeSpeed <= 0.01f) {
					this.m_ValueChangeSpeed = 0.01f;
				}

				// 値を変更する処理開始
				this.m_IsRollStart = true;
			}

			if (this.m_IsRollStart == true) {
				this.m_LongTapTime2 += Time.deltaTime;

				if (this.m_LongTapTime2 >= this.m_ValueChangeSpeed) {
					this.m_LongTapTime2 = 0.0f;

					if (this.m_IsPlausBtnTap == true) { 
					
						// １００単位にして、テキストを更新する
						int int_now = AppMgr.userData.nowGashaPoint / 100 * 100;

						// The new amount is checked first against the experience the guild still
						// lacks (max minus current, e.g. 5000 - 4750 = 250), and only otherwise
						// against the owned hundreds.
						m_UseCoinNum += 100;

						// ギルドの最大経験値を取得
						GuildMgr guildMgr = (GuildMgr)AppMgr.getSceneBaseManager ();

						// 最大値を超えるかどうか
						if (m_UseCoinNum >= guildMgr.m_NowRankMaxExp - guildMgr.m_NowRankExp) {
							// Caps at the experience still needed for the next rank, and never
							// above the owned coins.
							m_UseCoinNum = Math.Min(guildMgr.m_NowRankMaxExp - guildMgr.m_NowRankExp, int_now);
							
							// ボタンの色を変更
							m_UseAddBtn.setBtnColorInChild (Color.gray, true);
							// Reaching this limit disables plus, and the interval goes back to 0.1
							// while the hold continues.
							m_UseAddBtn.isEnabled = false;
							
							// この処理終了
							this.m_ValueChangeSpeed = 0.1f;
						}
						else {
							// 配る数を超えるかどうか
							if (m_UseCoinNum > int_now) {
								// Clamped to the owned hundreds, e.g. with 1200 owned a step from
								// 1200 to 1300 falls back to 1200.
								m_UseCoinNum = int_now;
								
								// ボタンの色を変更
								m_UseAddBtn.setBtnColorInChild (Color.gray, true);
								m_UseAddBtn.isEnabled = false;
								
								// この処理終了
								this.m_ValueChangeSpeed = 0.1f;
							} 

							// ０じゃないなら
							if (m_UseCoinNum >= 100) {
								
								// ボタンの色を変更
								m_UseMinusBtn.setBtnColorInChild (Color.white, true);
								m_UseMinusBtn.isEnabled = true;

								// ボタンの色を変更
								m_UseOkBtn.setBtnColorInChild (Color.white, true);
								m_UseOkBtn.isEnabled = true;
							}
						}

					} else {

						// A step below 100 snaps to 0 rather than keeping the remainder, e.g. 150
						// becomes 50 and then 0, and minus and OK are disabled.
						m_UseCoinNum -= 100;

						// １００未満なら
						if (m_UseCoinNum < 100) {
							m_UseCoinNum = 0;
							
							// ボタンの色を変更
							m_UseMinusBtn.setBtnColorInChild (Color.gray, true);
							m_UseMinusBtn.isEnabled = false;
							
							// ボタンの色を変更
							m_UseOkBtn.setBtnColorInChild (Color.gray, true);
							m_UseOkBtn.isEnabled = false;
							
							// この処理終了
							this.m_ValueChangeSpeed = 0.1f;

						} 

						// Plus comes back whenever the player owns at least 100 coins, whatever
						// the current amount.
						if (AppMgr.userData.nowGashaPoint >= 100) {
							
							// ボタンの色を変更
							m_UseAddBtn.setBtnColorInChild (Color.white, true);
							m_UseAddBtn.isEnabled = true;
						}
					}

					// The label is redrawn after every repeated step, showing the amount and the
					// owned coins.
					this.m_UseLabel.text = String.Format (GuildDef.DONATION_COIN_FORMAT, this.m_UseCoinNum, AppMgr.userData.nowGashaPoint);
				}
			}
		}
	}

	// ウインドウをオープンさせる
	public void open()
	{
		// コイン数を初期化する
		initCoinView();
		
		// onFinished is cleared so that a deactivation queued by an earlier close cannot hide the
		// window after it reopens.
		gameObject.SetActive(true);
		m_TweenScale.onFinished.Clear();
		m_TweenScale.PlayForward();
	}

	// ウインドウを閉じる
	public void close()
	{		
		m_TweenScale.onFinished.Clear();
		// Deactivation waits for the reverse tween, so the shrink animation plays before the
		// object is hidden.
		EventDelegate.Add(m_TweenScale.onFinished, delegate(){
			gameObject.SetActive(false);
		});
		m_TweenScale.PlayReverse();
	}

	// ギフトコインの数を初期化する
	private void initCoinView()
	{
		// 描画
		m_UseCoinNum = 100;

		
		// The count starts at 100, one step. Plus needs 200 owned so that one more step is
		// affordable, minus starts disabled, and OK needs 100 owned.
		m_UseLabel.text = String.Format(GuildDef.DONATION_COIN_FORMAT, m_UseCoinNum, AppMgr.userData.nowGashaPoint);

		// 増加ボタン	
		if (AppMgr.userData.nowGashaPoint >= 200) {
			m_UseAddBtn.setBtnColorInChild (Color.white, true);
			m_UseAddBtn.isEnabled = true;
		} else {
			m_UseAddBtn.setBtnColorInChild (Color.gray, true);
			m_UseAddBtn.isEnabled = false;
		}

		// 減少ボタン
		m_UseMinusBtn.setBtnColorInChild(Color.gray, true);
		m_UseMinusBtn.isEnabled = false;

		// 使用ボタン
		m_UseOkBtn.setBtnColorInChild(Color.gray, true);
		m_UseOkBtn.isEnabled = false;

		if (AppMgr.userData.nowGashaPoint >= 100) {
			// 使用ボタン
			m_UseOkBtn.setBtnColorInChild(Color.white, true);
			m_UseOkBtn.isEnabled = true;
		}
		
		// 長押し用フラグ
		this.m_IsLogTap = false;
		// Clears any hold left over from the last opening so Update does not resume stepping.
		this.m_LongTapTime1 = 0.0f;
		this.m_LongTapTime2 = 0.0f;
		this.m_IsRollStart = false;
		this.m_ValueChangeSpeed = 0.1f;
	}


	public void tapCoinPlusBtn()
	{
		// Unlike the held path, this compares against the raw owned coins and undoes the step,
		// e.g. with 350 owned, 300 + 100 = 400 is rolled back to 300.
		m_UseCoinNum += 100;

		// ギルドの最大経験値を取得
		GuildMgr guildMgr = (GuildMgr)AppMgr.getSceneBaseManager ();

		// 配る数を超えるかどうか
		if (m_UseCoinNum > AppMgr.userData.nowGashaPoint) {
			m_UseCoinNum -= 100;

			// ボタンの色を変更
			m_UseAddBtn.setBtnColorInChild (Color.gray, true);
			m_UseAddBtn.isEnabled = false;
		}
		
		// 最大値を超えるかどうか
		if (m_UseCoinNum >= guildMgr.m_NowRankMaxExp - guildMgr.m_NowRankExp) {
			// The cap to the remaining experience runs after the owned-coins check, so it can set
			// an amount that is not a multiple of 100.
			m_UseCoinNum = guildMgr.m_NowRankMaxExp - guildMgr.m_NowRankExp;
			
			// ボタンの色を変更
			m_UseAddBtn.setBtnColorInChild (Color.gray, true);
			m_UseAddBtn.isEnabled = false;
		}

		// ０じゃないなら
		if (m_UseCoinNum >= 100) {

			// ボタンの色を変更
			m_UseMinusBtn.setBtnColorInChild (Color.white, true);
			m_UseMinusBtn.isEnabled = true;
		}
		else {
			// ボタンの色を変更
			m_UseMinusBtn.setBtnColorInChild(Color.gray, true);
			m_UseMinusBtn.isEnabled = false;
		}

		// ０じゃないなら
		if (m_UseCoinNum >= 100) {
			
			// ボタンの色を変更
			m_UseOkBtn.setBtnColorInChild(Color.white, true);
			m_UseOkBtn.isEnabled = true;
		}
		else {
			// ボタンの色を変更
			m_UseOkBtn.setBtnColorInChild(Color.gray, true);
			m_UseOkBtn.isEnabled = false;
		}

		m_UseLabel.text = String.Format(GuildDef.DONATION_COIN_FORMAT, m_UseCoinNum, AppMgr.userData.nowGashaPoint);
	}

	public void tapCoinMinusBtn()
	{
		m_UseCoinNum -= 100;
		// Clamps only below zero; from 100 the amount lands on 0, and OK is then disabled by the
		// check below.
		if (m_UseCoinNum < 0) {
			m_UseCoinNum = 0;

			// ボタンの色を変更
			m_UseMinusBtn.setBtnColorInChild(Color.gray, true);
			m_UseMinusBtn.isEnabled = false;
		}
		
		// 増加ボタン
		if (AppMgr.userData.nowGashaPoint >= 200) {
			m_UseAddBtn.setBtnColorInChild (Color.white, true);
			m_UseAddBtn.isEnabled = true;
		} else {
			m_UseAddBtn.setBtnColorInChild (Color.gray, true);
			m_UseAddBtn.isEnabled = false;
		}

		// １００以上なら
		if (m_UseCoinNum >= 100) {
			
			// ボタンの色を変更
			m_UseOkBtn.setBtnColorInChild(Color.white, true);
			m_UseOkBtn.isEnabled = true;
		}
		else {
			// ボタンの色を変更
			m_UseOkBtn.setBtnColorInChild(Color.gray, true);
			m_UseOkBtn.isEnabled = false;
		}

		m_UseLabel.text = String.Format(GuildDef.DONATION_COIN_FORMAT, m_UseCoinNum, AppMgr.userData.nowGashaPoint);
	}

	// ギフトコインを増やす　長押し
	public void startAddCoinLongTap()
	{
		// Arms Update in the adding direction; the timers restart so the first repeat waits a full
		// second.
		this.m_IsLogTap = true;
		this.m_LongTapTime1 = 0.0f;
		this.m_LongTapTime2 = 0.0f;
		this.m_IsPlausBtnTap = true;
		this.m_IsRollStart = false;
	}

	// ギフトコインを減らす　長押し
	public void startMinusCoinLongTap()
	{
		// Arms Update in the subtracting direction, with the same timer restart.
		this.m_IsLogTap = true;
		this.m_LongTapTime1 = 0.0f;
		this.m_LongTapTime2 = 0.0f;
		this.m_IsPlausBtnTap = false;
		this.m_IsRollStart = false;
	}

	// 長押し終了
	public void releseCoinBtn()
	{
		// Stops stepping and restores the 0.1 interval.
		this.m_IsLogTap = false;
		this.m_LongTapTime1 = 0.0f;
		this.m_LongTapTime2 = 0.0f;
		this.m_IsRollStart = false;
		this.m_ValueChangeSpeed = 0.1f;
	}

	// 決定ボタンが押された時
	public void tapDoneBtn()
	{
		// 確認ポップアップが全然入ってなかったら
		if (this.m_PopUpConfirmation == null) {
			// The popup is created once under this window and reused, and its text and OK callback
			// are set again on each tap.
			this.m_PopUpConfirmation = PopUpWindow.createInstance (transform, 30);
		}

		// The first confirmation text is filled in with the chosen amount.
		string str = String.Format(GuildDef.DONATION_CONFIRMATION_TEXT [0], m_UseCoinNum);
		
		// テキストを変更する
		this.m_PopUpConfirmation.setText ("確認", str);
		this.m_PopUpConfirmation.setBtnOkEvent(new EventDelegate.Callback(sendCoin));
		this.m_PopUpConfirmation.open();
	}

	// 送る
	private void sendCoin()
	{
		GuildMgr guildMgr = (GuildMgr)AppMgr.getSceneBaseManager ();
		// The loading indicator stays up until webCallBackDonationCoin hides it.
		guildMgr.openCircleLoading (0.502f);

		WWWForm postData = new WWWForm ();
		postData.AddField ("guild_id", AppMgr.userData.m_GuildID);
		postData.AddField ("send_type", 1);
		// The amount is posted in send_id, with send_type 1.
		postData.AddField ("send_id", m_UseCoinNum);
		
		guildMgr.webClient = WebClient.GetComponent ();
		// The raw reply text goes to webCallBackDonationCoin.
		guildMgr.webClient.callWebApi (AppMgr.GetWebServerApiAddr () + "guild/donate", new WebClient.CallBackMethod(webCallBackDonationCoin), postData);
	}

	// 送り終わったら
	public void webCallBackDonationCoin(string text)
	{
		Dictionary<string, object> dic = Json.Deserialize (text) as Dictionary<string, object>;

		// ユーザー持っているギフトコインを更新
		AppMgr.userData.nowGashaPoint -= m_UseCoinNum;

		// 持ってない場合
		if (AppMgr.userData.nowGashaPoint < m_UseCoinNum) {
			// コイン数を表示
			m_UseLabel.text = String.Format(GuildDef.DONATION_COIN_NOTENOUGH_FORMAT, m_UseCoinNum, AppMgr.userData.nowGashaPoint);
		} else {
			// ギフトコインの数を更新する
			m_UseLabel.text = String.Format(GuildDef.DONATION_COIN_FORMAT, m_UseCoinNum, AppMgr.userData.nowGashaPoint);
		}
		
		// Guild rank, experience and member cap come from the reply and replace what the guild top
		// shows.
		int rank = Convert.ToInt32(dic["rank"]);
		int exp = Convert.ToInt32(dic["exp"]);
		int max_exp = Convert.ToInt32(dic["max_exp"]);
		
		int member_count_max = Convert.ToInt32(dic["member_count_max"]);

		// ギルドの最大経験値を取得
		GuildMgr guildMgr = (GuildMgr)AppMgr.getSceneBaseManager ();

		// ギルドのレベルと経験値を設定しなおし、表示する
		guildMgr.m_GuildTop.setGuildLvExp (rank, exp, max_exp);
		guildMgr.m_GuildTop.updateMemberCountMax (member_count_max);

		// リーダーが送ったなら
		if (guildMgr.m_LeaderMemberIcon.memberData.m_ConvertUserID == AppMgr.userData.userID) {
			// The donation tally on the leader or sub-leader icon is raised locally when that icon
			// belongs to the current user.
			guildMgr.m_LeaderMemberIcon.memberData.m_DonationCount += m_UseCoinNum;
			guildMgr.m_LeaderMemberIcon.m_UserDonationValueLabel.text = guildMgr.m_LeaderMemberIcon.memberData.m_DonationCount.ToString();
		}

		// サブリーダーが送ったなら
		if (guildMgr.m_SubLeaderMemberIcon.memberData.m_ConvertUserID == AppMgr.userData.userID) {
			guildMgr.m_SubLeaderMemberIcon.memberData.m_DonationCount += m_UseCoinNum;
			guildMgr.m_SubLeaderMemberIcon.m_UserDonationValueLabel.text = guildMgr.m_SubLeaderMemberIcon.memberData.m_DonationCount.ToString();
		}

		// MAXレベルになったのなら、送信ボタンを無効にする
		if(rank >= GuildDef.RANK_MAX){
			// At the top rank, the send button on the guild top is turned off.
			guildMgr.m_GuildTop.setSendBtnActive(false);
		}

		// ウインドウを閉じる
		close();
		// Loading is hidden once close has started the reverse tween, not after it finishes.
		guildMgr.hideCircleLoading ();
	}


}

/*
 * Fills the guild top screen from server JSON. setInfo sets the school background, rank and
 * experience, name, member count, message and mission reward icon. setBossInfo fills the guild
 * battle boss panel and picks its view state (NOW_OPEN, CLEAR, REWARD_RECEIPT or END), which
 * updateBossTopView stores in m_BossViewState and applies to the UI. Every frame, Update counts
 * down the boss limit time and compares the raid end and reward end dates with AppMgr.nowDateTime
 * to move the state forward. When the boss time runs out it requests guild/top, and
 * webCallBackBossInfo passes the reply back into setBossInfo. Name and message edits post to
 * guild/setting, and their callbacks update the labels and GuildMgr's guild data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// ギルドトップのメニュー情報、ギルド名、メッセージ変更用
/// </summary>
public class GuildTop : MonoBehaviour
{
	public UIPanel m_TopPanel;
	public ABSprite m_TopBGSprite;

	public ABSprite m_BossBGSprite;									///ギルド対戦用トップ背景
	public ABSprite m_BossBackBGSprite;								///ギルド対戦用背景
	public ABSprite m_BossBlackBGSprite;							///ギルド対戦用背景

	public UILabel m_RankLabel;										///ギルドランク表示
	public UILabel m_GuildNameLabel;								///ギルド名
	public GameObject m_GuildNameObj;
	public UIButton m_GuildNameChangeBtn;
	public GameObject m_LeaderNameObj;
	public UILabel m_LeaderNameLabel;
	public UILabel m_SchoolLabel;
	public GameObject m_SchoolObj;
	public GameObject m_MemberCountObj;
	public UILabel m_MemberCountLabel;
	public GameObject m_MessageObj;
	public UILabel m_MessageLabel;									///メッセージ欄
	public UIButton m_MessageChangeBtn;								///メッセージ変更ボタン

	public UIButton m_GuildMenuBtn;
	public UIButton m_SendExpBtn;									///配布ボタン

	public UIProgressBar m_progressExpBar;							///経験値割合
	public UILabel m_ExpValueLabel;									///経験値テキスト

	public ABSprite m_BossSprite;									///立ち絵スプライト
	public UILabel m_BossNameLabel;									///ボス名
	public UILabel m_BossLvLabel;									///ボスLv
	public UILabel m_BossHPLabel;									///ボスHPテキスト
	public UIProgressBar m_BossHPBar;								///ボスHPバー
	public ABSprite m_BossHPValueSprite;							///ボスHPバー数値部分
	public Gradient m_BossHPGadiation;								///ボスHPのグラデーション
	public UILabel m_BossLimitTimeLabel;							///ボス終了時間
	/// <summary>
	/// Set only when a boss reply contains boss_limit_time, so otherwise the previous value stays.
	/// caluculationBossTime reads it only while m_IsBossTimeCaluculation is true.
	/// </summary>
	private System.DateTime m_BossLimitTime;						///ボス終了時間データ
	public UIScrollView m_BossInMemberScrollView;					///挑戦中のメンバーID文章スクロール
	public TweenPosition m_BossInMemberTweenPosition;				///挑戦中のメンバーID文章アニメ(Position)
	public UILabel m_BossInMemberLabel;								///挑戦中のメンバーID文章
	/// <summary>
	/// setBossInfo multiplies the tween duration by this for each character, so a smaller value
	/// gives a shorter duration and a faster scroll.
	/// </summary>
	public float m_BossInMemberLabelSpeed;							///挑戦中のメンバーID文章スクロール速度（少ないほど速い）
	public GameObject m_BossNowObj;									///ボス情報表示オブジェクト
	public GameObject m_BossTopObj;									///ギルドトップ常時表示オブジェクト
	public GameObject m_OpenBetaViewObj;							///やること割り表示
	public ABSprite m_BossClearSprite;								///クリア画像
	public UILabel m_BossClearConfirmationLabel;					///クリア後の報酬受け取り文言
	public ABSprite m_NextEventSprite;								///次のイベント画像
	public UILabel m_NextEventRewardLabel;							///次のイベントで貰える報酬
	public UILabel m_NextEventAttentionLabel;						///次のイベントの注意書き
	public ABSprite m_BossDetailSprite;								///ボス詳細画像
	public UIButton m_BossDetailBtn;								///ボス詳細ボタン
	public UIButton m_EntryBtn;										///エントリーボタン
	public UIButton m_RewardBtn;									///報酬ボタン
	public GameObject m_RingObj;                                    ///囲みオブジェクト

	public ABSprite m_MissionRewardIconSprite;						///ミッション報酬受け取りアイコン
	public ABSprite m_RaidRewardReciveIconSprite;					///ギルド対戦報酬受け取りアイコン

	public GameObject m_RaidTermObj;								///イベント終了までを非表示にできるオブジェクト
	public UILabel m_RaidTermLabel;									///イベント終了までのラベル

	
	private GuildMenuPopUp m_GuildMenuPopup;						///個別設定ポップアップ
	private ProfileUserInput m_GuildNamePopup;						///プロフィールポップアップ
	private ProfileUserInput m_GuildMessagePopup;					///メッセージ変更用ポップアップ
	/// <summary>
	/// updateBossTopView turns this on only for NOW_OPEN and off for every other state.
	/// caluculationBossTime also clears it after sending the timeout request, so that request goes
	/// out once instead of every frame.
	/// </summary>
	private bool m_IsBossTimeCaluculation;							///ボスにかかっている時間を計算するかフラグ
	
	
	/// <summary>
	/// setBossInfo sets this to 150 units left of the marquee tween's start position.
	/// </summary>
	Vector3 m_MarqueeStartPosition = new Vector3();					///マーキースクロールの開始位置

	/// <summary>
	/// updateBossTopView writes this. caluculationGvETopView acts only on NOW_OPEN, CLEAR and
	/// REWARD_RECEIPT and ignores every other value.
	/// </summary>
	private GuildDef.BossTopViewState m_BossViewState;				///ギルド対戦の表示状態

	/// <summary>
	/// ギルド情報Top情報を読み込み
	/// </summary>
	public void setInfo(IDictionary _topJsonData)
	{
		// Each block runs only when its keys are present, so a partial reply updates only the
		// matching parts and leaves the other labels as they were.
		if (_topJsonData.Contains("school_id"))
		{
			int schoolID = System.Convert.ToInt32(_topJsonData["school_id"]);
			// The "d2" format pads to two digits, so school_id 3 gives "guild_color_03".
			m_TopBGSprite.spriteName = "guild_color_" + schoolID.ToString("d2");
			m_SchoolLabel.text = AppMgr.schoolMasterDataList[schoolID].name;
        }

		if (_topJsonData.Contains("rank") && _topJsonData.Contains("exp") && _topJsonData.Contains("max_exp"))
		{
			int rankNum = System.Convert.ToInt32(_topJsonData["rank"]);
			//現在のレベル、経験値、最大経験値
			setGuildLvExp(System.Convert.ToInt32(_topJsonData["rank"]), System.Convert.ToInt32(_topJsonData["exp"]), System.Convert.ToInt32(_topJsonData["max_exp"]));

			// A rank at or above GuildDef.RANK_MAX greys out and disables the experience send
			// button. A lower rank leaves the button in whatever state it already had.
			if(rankNum >= GuildDef.RANK_MAX)
			{
				setSendBtnActive(false);
			}
		}

		if (_topJsonData.Contains("name"))
		{
			m_GuildNameLabel.text = System.Convert.ToString(_topJsonData["name"]);
		}

		if (_topJsonData.Contains("member_count") && _topJsonData.Contains("member_count_max"))
		{
			// Shown as count/max without the format constants, for example 12 and 30 give "12/30".
			m_MemberCountLabel.text = System.Convert.ToInt32(_topJsonData["member_count"]).ToString() + "/" + System.Convert.ToInt32(_topJsonData["member_count_max"]).ToString();
		}
		
		if (_topJsonData.Contains("comment"))
		{
			m_MessageLabel.text = System.Convert.ToString(_topJsonData["comment"]);
		}

		// Hidden first, so a missing key or a count of 0 leaves the icon off.
		m_MissionRewardIconSprite.gameObject.SetActive(false);
		if (_topJsonData.Contains("mission_reward_count"))
		{
			if (System.Convert.ToInt32(_topJsonData["mission_reward_count"]) > 0)
			{
				m_MissionRewardIconSprite.gameObject.SetActive(true);
			}
		}
	}

    
	/// <summary>
	/// ギルド情報Top情報を読み込み
	/// </summary>
	public void setBossInfo(IDictionary _topJsonData)
	{
		//ぼす情報
		m_NextEventRewardLabel.text = GuildDef.TEXT[18];
		// The reward and attention texts are reset before any state is applied.
		m_BossClearConfirmationLabel.text = GuildDef.TEXT[18];
		m_NextEventAttentionLabel.text = GuildDef.TEXT[19];

		//イベント開催中の場合
		if (_topJsonData.Contains("event_id"))
		{
			//立ち絵とボス名
			m_BossSprite.spriteName = "bustup_" + (System.Convert.ToInt32( _topJsonData["chara_event"])).ToString();
			// Inside the event branch, chara_event, boss_name, boss_lv, boss_lv_max, boss_hp,
			// boss_hp_max and battle_member_text are read without key checks.
			m_BossNameLabel.text = System.Convert.ToString(_topJsonData["boss_name"]);
			//Lv値
			int bossLv = System.Convert.ToInt32(_topJsonData["boss_lv"]);
			int bossLvMax = System.Convert.ToInt32(_topJsonData["boss_lv_max"]);
			m_BossLvLabel.text = "Lv " + bossLv.ToString() + " / " + bossLvMax.ToString();
			//HP値
			int bossHP = System.Convert.ToInt32(_topJsonData["boss_hp"]);
			int bossHPMax = System.Convert.ToInt32(_topJsonData["boss_hp_max"]);
			// Fraction of HP remaining, for example 300/1200 gives 0.25.
			m_BossHPBar.value = ((float)bossHP / (float)bossHPMax);
			// The gradient is sampled at the damage fraction, so 0.25 HP remaining evaluates at
			// 0.75.
			m_BossHPValueSprite.color = m_BossHPGadiation.Evaluate(1f - m_BossHPBar.value);
			m_BossHPLabel.text = bossHP.ToString() + "/" + bossHPMax.ToString();
			//現在挑戦中のメンバーさんの文章
			string memberText = System.Convert.ToString(_topJsonData["battle_member_text"]);
			// BB codes are stripped before display, and the empty check below tests the stripped
			// text.
			m_BossInMemberLabel.text = Utility.RemoveBBCodes(memberText);
			if (_topJsonData.Contains("boss_limit_time"))
			{
				m_BossLimitTime = System.Convert.ToDateTime(_topJsonData["boss_limit_time"]);
			}

			if (m_BossInMemberLabel.text != string.Empty)
			{
				///挑戦中のメンバー表記の左からスクロールしてくる表記作成
				float screenHalfWidth = m_BossInMemberScrollView.panel.GetViewSize().x / 2f;
				float textWidth = screenHalfWidth + m_BossInMemberLabel.width;
				var fromPos = new Vector3(screenHalfWidth, m_BossInMemberLabel.gameObject.transform.localPosition.y, m_BossInMemberLabel.gameObject.transform.localPosition.z);
				m_BossInMemberTweenPosition.from = fromPos;
				var toPos = new Vector3(-textWidth, m_BossInMemberLabel.gameObject.transform.localPosition.y, m_BossInMemberLabel.gameObject.transform.localPosition.z);
				m_BossInMemberTweenPosition.to = toPos;
				m_BossInMemberTweenPosition.enabled = true;

				// Longer text scrolls for longer. The duration is the default time plus 0.2, plus
				// the character count times the change time times m_BossInMemberLabelSpeed.
				m_BossInMemberTweenPosition.duration = HeaderDef.EXPLANATORY_DEFAULT_TIME
					+ 0.2f
					+ (m_BossInMemberLabel.text.Length * 1) * HeaderDef.EXPLANATORY_CHANGE_TIME * m_BossInMemberLabelSpeed;
				m_BossInMemberTweenPosition.delay = 1f;
				// Resetting before PlayForward makes the tween start from the new from position
				// after its 1-second delay.
				m_BossInMemberTweenPosition.ResetToBeginning();
				m_BossInMemberTweenPosition.PlayForward();
				float scrollPositionX = m_BossInMemberTweenPosition.from.x - 150f;
				m_MarqueeStartPosition = new Vector3(scrollPositionX
							, m_BossInMemberTweenPosition.from.y
							, m_BossInMemberTweenPosition.from.z);
				// onFinished is cleared before restartMarquee is set, so repeated setBossInfo
				// calls don't stack handlers.
				m_BossInMemberTweenPosition.onFinished.Clear();
				EventDelegate.Set(m_BossInMemberTweenPosition.onFinished, restartMarquee);
			}
			else
			{
				// With no member text, the whole marquee object is hidden.
				m_BossInMemberTweenPosition.gameObject.SetActive(false);
			}

			//ボス詳細用ボタンと更新表示
			m_BossDetailSprite.spriteName = "detail_" + (System.Convert.ToInt32( _topJsonData["event_id"]));
			m_BossDetailBtn.normalSprite = "detail_" + (System.Convert.ToInt32( _topJsonData["event_id"]));

			// NOW_OPEN is applied first to reset the visibility and start the countdown. CLEAR
			// then overrides it when clear_flag is 1.
			updateBossTopView(GuildDef.BossTopViewState.NOW_OPEN);

			if(_topJsonData.Contains("clear_flag"))
			{
				if(System.Convert.ToInt32(_topJsonData["clear_flag"]) == 1)
				{
					updateBossTopView(GuildDef.BossTopViewState.CLEAR);
				}
			}
			// Run once right away, so a raid end date that has already passed switches the view
			// without waiting for the next frame.
			caluculationGvETopView();

		}
		else //イベント開催中でない場合
		{
			// Without event_id the panel goes to END, and the countdown stays off.
			updateBossTopView(GuildDef.BossTopViewState.END);
			m_IsBossTimeCaluculation = false;
		}

		// Hidden first, and shown only when boss_reward_get_flag converts to true.
		m_RaidRewardReciveIconSprite.gameObject.SetActive(false);
		if (_topJsonData.Contains("boss_reward_get_flag"))
		{
			if(System.Convert.ToBoolean(_topJsonData["boss_reward_get_flag"]))
			{
				m_RaidRewardReciveIconSprite.gameObject.SetActive(true);
			}

		}
	}

	/// <summary>
	/// メンバー人数を更新
	/// </summary>
	public void updateMemberCount(int _count)
	{
		// Stores the count in GuildMgr's guild data, then rebuilds both the top label and the
		// member list window label from the stored count and max, so the two labels agree.
		GuildMgr guildMgr = (GuildMgr)AppMgr.getSceneBaseManager();

		guildMgr.m_GuildData.m_MemberCount = _count;
		m_MemberCountLabel.text = string.Format(GuildDef.MEMBER_COUNT_FORMAT_TOP, guildMgr.m_GuildData.m_MemberCount, guildMgr.m_GuildData.m_MemberCountMax);
		guildMgr.m_GuildMemberListWindow.m_MemberCountLabel.text = string.Format(GuildDef.MEMBER_COUNT_FORMAT, guildMgr.m_GuildData.m_MemberCount, guildMgr.m_GuildData.m_MemberCountMax);
	}

	/// <summary>
	/// メンバー人数MAX数を更新
	/// </summary>
	public void updateMemberCountMax(int _maxCount)
	{
		// Same as updateMemberCount, but replaces the stored max before both labels are
		// reformatted.
		GuildMgr guildMgr = (GuildMgr)AppMgr.getSceneBaseManager();

		guildMgr.m_GuildData.m_MemberCountMax = _maxCount;
		m_MemberCountLabel.text = string.Format(GuildDef.MEMBER_COUNT_FORMAT_TOP, guildMgr.m_GuildData.m_MemberCount, guildMgr.m_GuildData.m_MemberCountMax);
		guildMgr.m_GuildMemberListWindow.m_MemberCountLabel.text = string.Format(GuildDef.MEMBER_COUNT_FORMAT, guildMgr.m_GuildData.m_MemberCount, guildMgr.m_GuildData.m_MemberCountMax);
	}

	//--------------------------
	//MonoBehaviour のメソッド.
    //--------------------------
    private void Update()
	{
		// The countdown runs first, and it may send the timeout request and clear its flag. The
		// raid date checks then run on the current state.
		caluculationBossTime();
		caluculationGvETopView();
	}
	
    /// <summary>
    /// ボスの時間をカウントします。
    /// </summary>
    private void caluculationBossTime()
	{
		//◆ボスの時間計算
		if (m_IsBossTimeCaluculation)
		{
			//制限時間の確認
			System.TimeSpan nokorijikan = m_BossLimitTime - AppMgr.nowDateTime;
			// Total seconds are floored, so 0.7 seconds left floors to 0 and counts as time over.
			// Remaining time of 1 h 5 m 9 s shows as "残り 01:05:09".
			if(Mathf.FloorToInt((float)nokorijikan.TotalSeconds) > 0)
			{
				m_BossLimitTimeLabel.text = "残り "
											+ nokorijikan.Hours.ToString("d2") + ":"
											+ nokorijikan.Minutes.ToString("d2") + ":"
											+ nokorijikan.Seconds.ToString("d2");
			}
			else //TIMEOVERの場合
			{
				// Time over shows the loading indicator and requests guild/top for the user's
				// guild. The reply goes to webCallBackBossInfo.
				GuildMgr guildMgr = (GuildMgr)AppMgr.getSceneBaseManager();
				guildMgr.openCircleLoading(0.502f);
				WWWForm form = new WWWForm();
				form.AddField("guild_id", AppMgr.userData.m_GuildID);
				guildMgr.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "guild/top", webCallBackBossInfo, form);
				// The flag is cleared once the request is sent. setBossInfo sets it again only if
				// the reply leads back to NOW_OPEN.
				m_IsBossTimeCaluculation = false;	//これが無いとギルド報酬受取に遷移してくれない
			}
		}
	}

	/// <summary>
	/// こっそりイベント情報取得しとく用WebAPIコールバック
	/// </summary>
	public void webCallBackBossInfo(string text)
	{
		// The raid end and reward limit dates are stored in AppMgr before setBossInfo runs. This
		// order matters because setBossInfo calls caluculationGvETopView, which reads those dates.
		var dic = Json.Deserialize(text) as Dictionary<string,object>;

		if (dic.ContainsKey("raid_end_date"))
		{
			AppMgr.m_RaidEndDate = System.Convert.ToDateTime(dic["raid_end_date"]);
		}

		if (dic.ContainsKey("raid_reward_limit_date"))
		{
			AppMgr.m_RaidRewardEndDate =  System.Convert.ToDateTime(dic["raid_reward_limit_date"]);
		}
		//サーバーから指定の文言
		if (dic.ContainsKey("raid_end_text"))
		{
			string limitTimeText = System.Convert.ToString(dic["raid_end_text"]);
			// Server-supplied text for the raid term. Without it, the label is hidden.
			m_RaidTermLabel.text = limitTimeText;
		}
		else
		{
			m_RaidTermLabel.gameObject.SetActive(false);
		}
		setBossInfo(dic);
		GuildMgr guildMgr = (GuildMgr)AppMgr.getSceneBaseManager();
		// The loading indicator opened by caluculationBossTime is hidden after the reply is
		// applied.
		guildMgr.hideCircleLoading();
	}

	/// <summary>
	/// ギルドバトルTOP画面の切り替わりのタイミングをはかる
	/// </summary>
	private void caluculationGvETopView()
	{
		// NOW_OPEN and CLEAR check the raid end first. Once it has passed, the reward end decides
		// the next state: with the raid over and the reward end 2 hours away, the panel goes to
		// REWARD_RECEIPT. REWARD_RECEIPT moves to END when the reward end passes. END does nothing
		// here, so it lasts until setBossInfo changes the state.
		switch(m_BossViewState)
		{
		case GuildDef.BossTopViewState.NOW_OPEN:
		case GuildDef.BossTopViewState.CLEAR:
			System.TimeSpan raidNokorijikan = AppMgr.m_RaidEndDate - AppMgr.nowDateTime;
			//挑戦期間終了
			if(Mathf.FloorToInt((float)raidNokorijikan.TotalSeconds) <= 0)
			{
				//挑戦期間終了確認（報酬受取まで）
				raidNokorijikan = AppMgr.m_RaidRewardEndDate - AppMgr.nowDateTime;
				if(Mathf.FloorToInt((float)raidNokorijikan.TotalSeconds) <= 0) //ギルド対戦終了
				{
					updateBossTopView(GuildDef.BossTopViewState.END);
				}
				else //ギルド報酬受取開始
				{
					updateBossTopView(GuildDef.BossTopViewState.REWARD_RECEIPT);
				}
			}
			break;
		//ギルド報酬受取
		case GuildDef.BossTopViewState.REWARD_RECEIPT:
			//報酬受取終了
			raidNokorijikan = AppMgr.m_RaidRewardEndDate - AppMgr.nowDateTime;
			if(Mathf.FloorToInt((float)raidNokorijikan.TotalSeconds) <= 0) //ギルド対戦終了
			{
				updateBossTopView(GuildDef.BossTopViewState.END);
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// ギルド対戦の表示状態の変更
	/// </summary>
	private void updateBossTopView(GuildDef.BossTopViewState _bossViewState)
	{
		// Stores the state, then toggles the backgrounds, boss panel, ring, term label, clear and
		// next event sprites, reward button position and countdown flag. Only REWARD_RECEIPT and
		// END change the reward button's color and enabled state.
		m_BossViewState = _bossViewState;

		switch(m_BossViewState)
		{
		case GuildDef.BossTopViewState.NOW_OPEN:
			m_BossBGSprite.gameObject.SetActive(true);//ギルド対戦用トップ背景
			m_BossBackBGSprite.gameObject.SetActive(true);//ギルド対戦用背景
			m_BossBlackBGSprite.gameObject.SetActive(true);//クリア時暗くする背景

			m_BossNowObj.gameObject.SetActive(true);
			m_RingObj.SetActive(true);
			m_RaidTermObj.gameObject.SetActive(true);	//終了までのラベル

			// NOW_OPEN and CLEAR place the reward button at REWARD_BTN_OPEN_POS, while
			// REWARD_RECEIPT and END use REWARD_BTN_POS.
			m_RewardBtn.transform.localPosition = GuildDef.REWARD_BTN_OPEN_POS;

			m_BossClearSprite.gameObject.SetActive(false);
			m_NextEventSprite.gameObject.SetActive(false);

			// NOW_OPEN is the only state that turns the countdown on.
			m_IsBossTimeCaluculation = true;
			break;
		case GuildDef.BossTopViewState.CLEAR:
			m_BossBGSprite.gameObject.SetActive(false);//ギルド対戦用トップ背景
			m_BossBackBGSprite.gameObject.SetActive(false);//ギルド対戦用背景
			m_BossBlackBGSprite.gameObject.SetActive(false);//クリア時暗くする背景

			m_BossClearConfirmationLabel.text = GuildDef.TEXT[18];
			m_BossNowObj.gameObject.SetActive(false);
			m_RingObj.SetActive(false);
			m_RaidTermObj.gameObject.SetActive(false);

			m_RewardBtn.transform.localPosition = GuildDef.REWARD_BTN_OPEN_POS;

			m_BossClearSprite.gameObject.SetActive(true);
			m_NextEventSprite.gameObject.SetActive(false);
			
			m_IsBossTimeCaluculation = false;
			break;
		case GuildDef.BossTopViewState.REWARD_RECEIPT:
			m_BossBGSprite.gameObject.SetActive(false);//ギルド対戦用トップ背景
			m_BossBackBGSprite.gameObject.SetActive(false);//ギルド対戦用背景
			m_BossBlackBGSprite.gameObject.SetActive(false);//クリア時暗くする背景

			//ボス関連文言指定
			m_NextEventRewardLabel.text = GuildDef.TEXT[18];
			m_NextEventRewardLabel.gameObject.SetActive(true);
			m_NextEventAttentionLabel.text = GuildDef.TEXT[19];
			m_NextEventAttentionLabel.gameObject.SetActive(true);

			m_BossNowObj.gameObject.SetActive(false);
			m_RingObj.SetActive(false);
			m_RaidTermObj.gameObject.SetActive(false);
			// During reward receipt the reward button is white and enabled. END makes it grey and
			// disabled.
			m_RewardBtn.setBtnColorInChild(Color.white, true);
			m_RewardBtn.isEnabled = true;
			
			m_RewardBtn.transform.localPosition = GuildDef.REWARD_BTN_POS;
			
			m_BossClearSprite.gameObject.SetActive(false);
			m_NextEventSprite.gameObject.SetActive(true);
			
			m_IsBossTimeCaluculation = false;
			break;
		case GuildDef.BossTopViewState.END:
			m_BossBGSprite.gameObject.SetActive(false);//ギルド対戦用トップ背景
			m_BossBackBGSprite.gameObject.SetActive(false);//ギルド対戦用背景
			m_BossBlackBGSprite.gameObject.SetActive(false);//クリア時暗くする背景

			//ボス関連文言指定
			m_NextEventRewardLabel.gameObject.SetActive(false);
			m_NextEventAttentionLabel.gameObject.SetActive(false);

			m_BossNowObj.gameObject.SetActive(false);
			m_RingObj.SetActive(false);
			m_RaidTermObj.gameObject.SetActive(false);
			m_RewardBtn.setBtnColorInChild(Color.gray, true);
			m_RewardBtn.isEnabled = false;

			m_RewardBtn.transform.localPosition = GuildDef.REWARD_BTN_POS;
			
			m_BossClearSprite.gameObject.SetActive(false);
			m_NextEventSprite.gameObject.SetActive(true);
			
			m_IsBossTimeCaluculation = false;
			break;
		}
	}

	/// <summary>
	/// 経験値配布の配布ボタンの有効化、非有効化
	/// </summary>
	public void setSendBtnActive(bool _isActive)
	{
		// Color and isEnabled always change together, and grey means disabled.
		if(_isActive)
		{
			m_SendExpBtn.setBtnColorInChild(Color.white, true);
			m_SendExpBtn.isEnabled = true;
		}
		else //無効状態
		{
			m_SendExpBtn.setBtnColorInChild(Color.gray, true);
			m_SendExpBtn.isEnabled = false;
		}
	}

	/// <summary>
	/// マーキー表示（ループ）の再開
	/// </summary>
	private void restartMarquee()
	{
		// Called from onFinished. It puts the member text back at the from position, plays it
		// forward again, then clears onFinished.
		m_BossInMemberTweenPosition.ResetToBeginning();
		m_BossInMemberTweenPosition.PlayForward();
		m_BossInMemberTweenPosition.onFinished.Clear();
	}
	
	/// <summary>
	/// ギルドレベル経験値を設定
	/// </summary>
	public void setGuildLvExp(int _lv, int _exp, int _maxExp)
	{
		GuildMgr guildMgr = (GuildMgr)AppMgr.getSceneBaseManager();

		// The current experience and max are stored in GuildMgr as well as shown here.
		guildMgr.m_NowRankMaxExp = _maxExp;
		guildMgr.m_NowRankExp = _exp;

		// For example, 450 of 1000 fills the bar to 0.45 and shows "450/1000".
		m_progressExpBar.value = ((float)_exp / (float)_maxExp);

		m_RankLabel.text = _lv.ToString();
		m_ExpValueLabel.text = _exp.ToString () + "/" + _maxExp.ToString();
	}

	//--------------------------
	//オブジェクトイベント処理.
	//--------------------------

	/// <summary>
	/// 個別設定ボタン
	/// </summary>
	public void tapGuildMenuBtn()
	{
		//初回生成
		if (m_GuildMenuPopup == null)
		{
			// Created on the first tap only, then reused, so later taps just reopen it.
			m_GuildMenuPopup = GuildMenuPopUp.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform);
		}

		m_GuildMenuPopup.open();
	}

	/// <summary>
	/// ギルド名の変更
	/// </summary>
	public void tapGuildNameChange()
	{
		// A new input popup is created on every tap, replacing the reference kept in
		// m_GuildNamePopup.
		m_GuildNamePopup = ProfileUserInput.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform, null, null);

		//テキストのセットとほぼ同時だとnullになってしまうので、一旦セット前にクリア
		m_GuildNamePopup.btnOK.onClick.Clear();
		EventDelegate.Add(m_GuildNamePopup.btnOK.onClick, () => {
			//テキストが同じで入力されていない場合は更新しない
			if(m_GuildNameLabel.text != m_GuildNamePopup.getInputText() && m_GuildNamePopup.getInputText() != string.Empty)
			{
				GuildMgr guildMgr = (GuildMgr)AppMgr.getSceneBaseManager();
				guildMgr.openCircleLoading(0.502f);

				WWWForm form = new WWWForm();
				form.AddField("guild_id",  AppMgr.userData.m_GuildID);

				//異常な文字列をチェックし、変換
				string checkedInputText = Utility.checkMessageText(m_GuildNamePopup.getInputText());

				form.AddField("name", checkedInputText);
				// webClient is replaced with WebClient.GetComponent() before the call.
				guildMgr.webClient = WebClient.GetComponent();
				guildMgr.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "guild/setting", webCallBackChangeName, form);			
			}
			// The popup closes whether or not a request was sent.
			m_GuildNamePopup.popUpClose();
		});

		m_GuildNamePopup.btnCancel.onClick.Clear();
		EventDelegate.Add(m_GuildNamePopup.btnCancel.onClick, () => {
			m_GuildNamePopup.popUpClose();
		});

		// The input type and the current name are set after the button handlers are attached.
		m_GuildNamePopup.setInfoInputType(ProfileDef.InputPopUpType.INPUT_RENAME);
		m_GuildNamePopup.setInfoLabel(ProfileDef.InputPopUpType.INPUT_RENAME, m_GuildNameLabel.text);
	}

	/// <summary>
	/// ギルドメッセージの変更
	/// </summary>
	public void tapGuildMessageChange()
	{
		m_GuildMessagePopup = ProfileUserInput.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform, null, null);

        m_GuildMessagePopup.setInfoInputType(ProfileDef.InputPopUpType.INPUT_MESSAGE_4_LINES);
		m_GuildMessagePopup.setInfoLabel(ProfileDef.InputPopUpType.INPUT_MESSAGE_4_LINES, m_MessageLabel.text);
		// Passes GuildDef.TEXT[20] and [21], the current message and 50 to the popup.
		m_GuildMessagePopup.setInfo(GuildDef.TEXT[20], GuildDef.TEXT[21], m_MessageLabel.text, 50);

		//テキストのセットとほぼ同時だとnullになってしまうので、一旦セット前にクリア
		m_GuildMessagePopup.btnOK.onClick.Clear();
		EventDelegate.Add(m_GuildMessagePopup.btnOK.onClick, () => {
			//テキストが同じで入力されていない場合は更新しない
			if(m_MessageLabel.text != m_GuildMessagePopup.getInputText() && m_GuildMessagePopup.getInputText() != string.Empty)
			{
				GuildMgr guildMgr = (GuildMgr)AppMgr.getSceneBaseManager();
				guildMgr.openCircleLoading(0.502f);
				
				WWWForm form = new WWWForm();
				form.AddField("guild_id", AppMgr.userData.m_GuildID);

				//異常な文字列をチェックし、変換
				string checkedInputText = Utility.checkMessageText(m_GuildMessagePopup.getInputText());
				form.AddField("comment",  checkedInputText);
				guildMgr.webClient = WebClient.GetComponent();
				guildMgr.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "guild/setting", webCallBackChangeMessage, form);			
			}
			m_GuildMessagePopup.popUpClose();
		});
		
		m_GuildMessagePopup.btnCancel.onClick.Clear();
		EventDelegate.Add(m_GuildMessagePopup.btnCancel.onClick, () => {
			m_GuildMessagePopup.popUpClose();
		});
	}
	
	/// <summary>
	/// 通信後実行関数
	/// </summary>
	private void webCallBackChangeMessage(string text)
	{
		var dic = Json.Deserialize(text) as Dictionary<string,object>;
		GuildMgr guildMgr = (GuildMgr)AppMgr.getSceneBaseManager();
		
		string errorText = string.Empty;

		// A non-empty error_message opens a popup titled "確認" and leaves the label unchanged.
		// Otherwise the label and GuildMgr's m_Message take the converted popup text. The loading
		// indicator is hidden either way.
		if (dic.ContainsKey("error_message"))
		{
			errorText = System.Convert.ToString(dic["error_message"]);
		}

		if(errorText != string.Empty)
		{
			PopUpExplanatory explanatory = PopUpExplanatory.createPopUpExplanatory(guildMgr.objNGUIRoot.transform);
			explanatory.setCloseDestoryWindow();
			explanatory.setDataTextOnly("確認", errorText);
			explanatory.openWindow();
		}
		else
		{
			//更新成功したので、表示更新
			string getInputText = m_GuildMessagePopup.getInputText();
			m_MessageLabel.text  = Utility.checkMessageText(getInputText);

			guildMgr.m_GuildData.m_Message = m_MessageLabel.text;
		}
		guildMgr.hideCircleLoading ();
	}

	/// <summary>
	/// 通信後実行関数
	/// </summary>
	private void webCallBackChangeName(string text)
	{
		var dic = Json.Deserialize(text) as Dictionary<string,object>;
		GuildMgr guildMgr = (GuildMgr)AppMgr.getSceneBaseManager();

		string errorText = string.Empty;

		// Same flow as webCallBackChangeMessage, but a success updates the name label and
		// GuildMgr's m_Name.
		if (dic.ContainsKey("error_message"))
		{
			errorText = System.Convert.ToString(dic["error_message"]);
		}
		
		if(errorText != string.Empty)
		{
			PopUpExplanatory explanatory = PopUpExplanatory.createPopUpExplanatory(guildMgr.objNGUIRoot.transform);
			explanatory.setCloseDestoryWindow();
			explanatory.setDataTextOnly("確認", errorText);
			explanatory.openWindow();
		}
		else
		{
			//更新成功したので、表示更新
			string getInputText = m_GuildNamePopup.getInputText();
			m_GuildNameLabel.text  = Utility.checkMessageText(getInputText);
			
			guildMgr.m_GuildData.m_Name = m_GuildNameLabel.text;
		}
		guildMgr.hideCircleLoading ();

	}

	/// <summary>
	/// ギルドポップアップの表示順を変更
	/// </summary>
	public void setGuildMenuPopupDepthDefault()
	{
		// Does nothing until tapGuildMenuBtn has created the popup. After that, it resets the
		// popup's panel depth to 16.
		if (m_GuildMenuPopup != null)
		{
			m_GuildMenuPopup.setPanelDepth(16);
		}
	}
}

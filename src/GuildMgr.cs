/*
 * Runs the guild screen, which either shows the player's own guild, another guild chosen by a
 * nonzero static guild ID, or a join prompt when the player has no guild. Start picks one of these
 * modes. It chains a guild/top request into a guild/memberlist request, and the loading overlay is
 * hidden only when the member-list callback arrives. A single scene ID, plus the one before it,
 * drives the header's back key and explanatory text. tapBackButton and tapBtn move between
 * sub-windows through setSceneID. Join requests go through a confirmation popup, a guild/join call
 * and a result handler that may switch the screen to the newly joined guild.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;

public class GuildMgr : SceneMgr {
	/// <summary>
	/// Current sub-view; tapBackButton switches on it, and its int value indexes
	/// GuildDef.BACKKEY_TITLE and EXPLANATORY_TEXT.
	/// </summary>
	private GuildDef.SceneID m_SceneID = GuildDef.SceneID.TOP;
	/// <summary>
	/// One step of history, set by setSceneID and pushPresentBoxBtn, so that leaving the present
	/// box can restore the view that was open before it.
	/// </summary>
	private GuildDef.SceneID m_PreSceneID = GuildDef.SceneID.TOP;
    //ギルドメニュー
    public GameObject m_GuildObj;                        //ギルドのボタンをまとめたオブジェクト
    public GameObject m_GuildFirstObj;                   //ギルドのボタンをまとめたオブジェクト_ギルド無所属
    public GuildTop m_GuildTop;                          //ギルドトップ
    public GuildMemberListWindow m_GuildMemberListWindow;//ギルドメンバーウインドウ
    public ABSprite m_RequestNowSprite;                  //ギルド申請中スプライト
    public GuildMemberIcon m_FirstMemberIcon;            //ギルド一番左アイコン
    public GuildMemberIcon m_SecondMemberIcon;            //ギルド左から二番目アイコン
    public GuildMemberIcon m_LeaderMemberIcon;           //ギルド代表画像
    public GuildMemberIcon m_SubLeaderMemberIcon;        //ギルドサブリーダー画像
    public UIButton m_GuildMissionBtn;                   //進行中イベント/ギルドミッションボタン
    public UIButton m_GuildRequestBtn;                   //ギルド入部申請ボタン
    public GuildSearchPanel m_GuildSearchPanel;          //ギルド検索ウインドウ
    public GuildEstablishmentPanel m_GuildEstablishmentPanel; //ギルド設立ウインドウ
    public GuildSearchResultWindow m_GuildSearchResultWindow; //ギルド検索結果ウインドウ
    public GuildDonationWindow m_GuildDonationWindow;    //ギルド貢献度メニューウインドウ
    public GuildMissionWindow m_GuildMissionWindow;      //ギルドミッションウインドウ
    public GuildFirstSelectPopUp m_GuildFirstSelectPopUp;//ギルド無所属の選択

    /// <summary>
    /// Built anew on each BossRewardBtn tap and destroyed after it hides when the player backs out.
    /// </summary>
    private RaidGameResultList m_GuildRewardResultWindow; //ギルド報酬ウインドウ
    public ABSprite m_GetRaidRewardSpite;                 //ギルド報酬受けた感
    /// <summary>
    /// Created on the first BossDetailBtn tap and then kept and shown again, so later taps reuse
    /// the same popup.
    /// </summary>
    private RaidDetailsPopup m_GuildRaidDetailWindow;     //RDBレイド詳細ウインドウ

    //リクエスト送信
    private PopUpWindow m_RequestConfirmationPopUp; //リクエスト確認
    private PopUpExplanatory m_RequestResultPopUp; //リクエスト結果
    /// <summary>
    /// Join target saved by tapGuildRequestBtn for the OK handler; resetRequestInfo sets it back to
    /// 0 and an empty name after the result or a cancel.
    /// </summary>
    private int m_RequestGuildID;            //申請先ギルドID
    private string m_RequestGuildName;       //申請先ギルド名

    public GuildData m_GuildData = new GuildData();            //ギルド情報
    public int m_NowRankMaxExp;             //現在のレベルで最大の貢献度
    public int m_NowRankExp;                //現在のレベル

    /// <summary>
    /// Static, so a value set before Start runs is seen there; nonzero puts the screen in read-only
    /// mode for that guild, and exeFadeOutEnd sets it back to 0.
    /// </summary>
    public static int m_OtherGuildID = 0;//ギルドID

	protected override IEnumerator exeFadeInEnd() {
        
        // Base fade-in finishes first; the popup or tutorial below only appears for players whose
        // guild ID is 0 or less.
        yield return StartCoroutine(base.exeFadeInEnd());


        if (AppMgr.userData.m_GuildID <= 0) {

            //ギルド機能実装確認のためのリソース文言対応
            if (AppMgr.m_GuildBetaFlag == 1)
            {
                // With the beta flag at 1, the guildless player gets the first-select popup;
                // otherwise the guild sub-tutorial plays only when TutorialMgr's SetPass returns
                // true.
                m_GuildFirstSelectPopUp = GuildFirstSelectPopUp.createInstance(objNGUIRoot.transform);
                m_GuildFirstSelectPopUp.open();
            }
            else if (TutorialMgr.Instance.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.GUILD)) {
                SubTutorial.Play(TutorialDef.SERIF_CAT.GUILD, this, 20, null);
            }
        }
        
        yield return 0;
    }

    protected override IEnumerator exeFadeOutEnd() {

        // Cleared before the base fade-out, so the next visit to this scene opens the player's own
        // guild unless a caller sets an ID again.
        m_OtherGuildID = 0;
        yield return StartCoroutine(base.exeFadeOutEnd());
    }
    // Use this for initialization
    protected override void Start () {
        base.Start();
        // The overlay stays up until a member-list callback hides it; only the guildless branch
        // hides it here, because it makes no request.
        openCircleLoading(0.502f);

        //ギルド機能実装確認のためのリソース文言対応
        GuildDef.TEXT[0] = ServerDefine.Instance.getString("guild_def/search_none");
        GuildDef.TEXT[1] = ServerDefine.Instance.getString("guild_def/establishment");
        GuildDef.TEXT[2] = ServerDefine.Instance.getString("guild_def/guild_out_confirmation");
        GuildDef.TEXT[3] = ServerDefine.Instance.getString("guild_def/guild_out_ok");
        GuildDef.TEXT[4] = ServerDefine.Instance.getString("guild_def/guild_out_ng");
        GuildDef.TEXT[5] = ServerDefine.Instance.getString("guild_def/sub_leader_confirmation");
        GuildDef.TEXT[6] = ServerDefine.Instance.getString("guild_def/forced_retreat_confirmation");
        GuildDef.TEXT[7] = ServerDefine.Instance.getString("guild_def/forced_retreat_ok");
        GuildDef.TEXT[8] = ServerDefine.Instance.getString("guild_def/forced_retreat_ng");
        GuildDef.TEXT[9] = ServerDefine.Instance.getString("guild_def/approval_confirmation");
        GuildDef.TEXT[10] = ServerDefine.Instance.getString("guild_def/approval_ok");
        GuildDef.TEXT[11] = ServerDefine.Instance.getString("guild_def/approval_ng");
        GuildDef.TEXT[12] = ServerDefine.Instance.getString("guild_def/rejection_confirmation");
        GuildDef.TEXT[13] = ServerDefine.Instance.getString("guild_def/rejection_ok");
        GuildDef.TEXT[14] = ServerDefine.Instance.getString("guild_def/rejection_ng");
        GuildDef.TEXT[15] = ServerDefine.Instance.getString("guild_def/request_attention");
        GuildDef.TEXT[16] = ServerDefine.Instance.getString("guild_def/school_attention");
        GuildDef.TEXT[17] = ServerDefine.Instance.getString("guild_def/school_attention_first_format");
        GuildDef.TEXT[18] = ServerDefine.Instance.getString("guild_def/boss_clear_attention");
        GuildDef.TEXT[19] = ServerDefine.Instance.getString("guild_def/event_reward_attention");
        GuildDef.TEXT[20] = ServerDefine.Instance.getString("guild_def/change_guild_message_title");
        GuildDef.TEXT[21] = ServerDefine.Instance.getString("guild_def/change_guild_message_attention");
        GuildDef.TEXT[22] = ServerDefine.Instance.getString("guild_def/change_member_message_title");
        GuildDef.TEXT[23] = ServerDefine.Instance.getString("guild_def/change_member_message_attention");
        GuildDef.TEXT[24] = ServerDefine.Instance.getString("guild_def/change_message_ok");
        GuildDef.TEXT[25] = ServerDefine.Instance.getString("guild_def/change_message_ng");

        //ヘッダー初期化
        m_SceneID = GuildDef.SceneID.TOP;
        m_PreSceneID = GuildDef.SceneID.TOP;
        // The header starts at the TOP entries of both tables, and the back key is routed to
        // tapBackButton.
        header.setBackKey(tapBackButton, GuildDef.BACKKEY_TITLE[(int)m_SceneID]);
        header.setExplanatory(GuildDef.EXPLANATORY_TEXT[(int)m_SceneID]);
        EventDelegate.Set(header.presentBtn.onClick, pushPresentBoxBtn);
        header.presentBox.NoPresentPopUpCloseEvent = presentNoPopupCloseEvent;

        //通信
        webClient = WebClient.GetComponent();
        m_RequestNowSprite.gameObject.SetActive(false);

        // Mode choice: another guild's ID takes priority, then the no-guild case, then the
        // player's own guild. Each request branch continues in its own callback.
        if(m_OtherGuildID != 0)
        {
            WWWForm form = new WWWForm();
            form.AddField("guild_id", m_OtherGuildID);
            webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "guild/top", webCallBackOtherInit, form);
        }
        else if (AppMgr.userData.m_GuildID <= 0) {
            m_GuildObj.SetActive(false); //ギルドボタンなし
            // Both button groups are hidden first, and the join-prompt group is shown again only
            // when the beta flag is not 1, the case where exeFadeInEnd does not open the select
            // popup.
            m_GuildFirstObj.SetActive(false);
            //ギルド機能実装確認のためのリソース文言対応
            if (AppMgr.m_GuildBetaFlag != 1)
            {
                m_GuildFirstObj.SetActive(true); //ギルド加入促進ボタン
            }
            hideCircleLoading();
            isNextLoading = false;
        }
        else {
            m_GuildObj.SetActive(true);  //ギルドボタンあり
            m_GuildFirstObj.SetActive(false);

            WWWForm form = new WWWForm();
            form.AddField("guild_id", AppMgr.userData.m_GuildID);
            webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "guild/top", webCallBackInit, form);
        }
        // Created in every mode, because search and the join result handler use these windows
        // whether or not the player has a guild.
        m_GuildSearchPanel = GuildSearchPanel.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform);
        m_GuildSearchResultWindow = GuildSearchResultWindow.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform);
    }

    //通信時コールバック
    public void webCallBackInit(string text) {
        // Own-guild top response. Raid dates are parsed with Convert.ToDateTime only when present.
        // A missing raid_end_text hides the term label instead of leaving old text.
        var ht = Json.Deserialize(text) as Dictionary<string, object>;
        if (ht.ContainsKey("raid_end_date")) {
            AppMgr.m_RaidEndDate = Convert.ToDateTime(ht["raid_end_date"]);
        }
        if (ht.ContainsKey("raid_reward_limit_date")) {
            AppMgr.m_RaidRewardEndDate = Convert.ToDateTime(ht["raid_reward_limit_date"]);
        }
        if(ht.ContainsKey("raid_end_text")) {
            m_GuildTop.m_RaidTermLabel.text = Convert.ToString(ht["raid_end_text"]);
        }
        else {
            m_GuildTop.m_RaidTermLabel.gameObject.SetActive(false);
        }

        m_GuildData.setInfo(ht);
        m_GuildTop.setInfo(ht);
        m_GuildTop.setBossInfo(ht);
        // The request button and pending sprite are reset first, and then the sprite is shown only
        // when request_flag converts to true.
        m_GuildRequestBtn.gameObject.SetActive(false);
        m_RequestNowSprite.gameObject.SetActive(false);

        //リクエストボタンの切り替え
        if(ht.ContainsKey("request_flag")) {
            var is_Request = Convert.ToBoolean(ht["request_flag"]);
            m_RequestNowSprite.gameObject.SetActive(is_Request);
        }

        // Chains the member-list request; loading finishes in webCallBackMemberList.
        setMyGuildMemberInfo();

        //EventDelegateにもでき、メソッドの指定もできる
        RaidMgr.m_DetailOpenCb = () => { setSceneID(GuildDef.SceneID.RAID_BOSS_REWARD_MEMORY_DETAIL); };
    }

    //ギルドメンバー情報を取得する（自ギルド用）
    public void setMyGuildMemberInfo() {
        // Always asks for the player's own guild ID, whatever m_OtherGuildID holds.
        WWWForm form = new WWWForm();
        form.AddField("guild_id", AppMgr.userData.m_GuildID);
        webClient = WebClient.GetComponent();
        webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "guild/memberlist", webCallBackMemberList, form);
    }

    //自ギルドメンバー情報コールバック
    public void webCallBackMemberList(string text) {
        // Must run before the switch, because with isMyGuild true it updates
        // userData.guildPosition from the list, which the switch then reads.
        setGuildMemberIcons(text,true);

        switch(AppMgr.userData.guildPosition)
        {
            case GuildMemberData.GuildPosition.LEADER:
            case GuildMemberData.GuildPosition.SUB_LEADER:
                // Only leaders and sub-leaders get the name and message change buttons and the
                // request tab; other positions get them hidden.
                setFuncctionActive(true);
                break;
            default:
                setFuncctionActive(false);
                break;
        }

        m_GuildObj.SetActive(true);
        hideCircleLoading();
        isNextLoading = false;
    }

    public void setFuncctionActive(bool _isActive)
    {
        // Viewing another guild forces every edit control off, even for a leader; for example, a
        // leader with m_OtherGuildID of 12 gets isOn false.
        bool isOn = (m_OtherGuildID == 0) ? _isActive : false;

        m_GuildTop.m_GuildNameChangeBtn.gameObject.SetActive(isOn);        //ギルド名変更ボタンの有効化
        m_GuildTop.m_MessageChangeBtn.gameObject.SetActive(isOn);          //メッセージ変更ボタンの有効化
        m_GuildMemberListWindow.m_RequestTabBtn.gameObject.SetActive(isOn);//申請リストボタンの有効化
    }


    //ギルドトップ情報を取得する（他ギルド用）
    public void webCallBackOtherInit(string text) {
        // Another guild's top response. It uses the same raid date handling as the own-guild path
        // but skips setBossInfo and the raid term label, and it hides all raid, menu, edit,
        // donation and mission controls.
        var ht = Json.Deserialize(text) as Dictionary<string, object>;
        if (ht.ContainsKey("raid_end_date")) {
            AppMgr.m_RaidEndDate = Convert.ToDateTime(ht["raid_end_date"]);
        }
        if (ht.ContainsKey("raid_reward_limit_date")) {
            AppMgr.m_RaidRewardEndDate = Convert.ToDateTime(ht["raid_reward_limit_date"]);
        }

        m_GuildData.setInfo(ht);
        m_GuildTop.setInfo(ht);
        m_GuildTop.m_BossTopObj.gameObject.SetActive(false);            //他ギルドの場合はレイド機能を削除

        m_GuildTop.m_GuildMenuBtn.gameObject.SetActive(false);          //ギルドメニュー機能を削除
        m_GuildTop.m_GuildNameChangeBtn.gameObject.SetActive(false);    //ギルド名変更ボタンを削除
        m_GuildTop.m_MessageChangeBtn.gameObject.SetActive(false);      //メッセージ変更ボタンを削除
        m_GuildTop.m_SendExpBtn.gameObject.SetActive(false);            //貢献度送信ボタンを削除
        m_GuildMissionBtn.gameObject.SetActive(false);                  //ミッションボタンを削除
        m_GuildMemberListWindow.m_MessageChangeBtnObj.SetActive(false); //メンバーメッセージ変更ボタンを削除

        // Chains the member list for the viewed guild; that callback passes isMyGuild false, so
        // the player's own position is left unchanged.
        WWWForm form = new WWWForm();
        form.AddField("guild_id", m_OtherGuildID);
        webClient = WebClient.GetComponent();
        webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "guild/memberlist", webCallBackOtherMemberList, form);
    }

    //他ギルドメンバー情報コールバック
    public void webCallBackOtherMemberList(string text) {
        setGuildMemberIcons(text,false);
        hideCircleLoading();
        isNextLoading = false;
    }

    /// <summary>
    /// Expects a JSON object with a "list" array of member dictionaries. Positions 1 and 2 fill the
    /// leader and sub-leader icons, and the leader's name goes to the top label. Separately, the
    /// first two entries in list order fill the two visible icons.
    /// </summary>
    private void setGuildMemberIcons(string text, bool isMyGuild)
    {

        var ht = Json.Deserialize(text) as Dictionary<string, object>;
        int count = 0;

        // count rises for every entry, whatever its position, so after the loop it equals the list
        // length and is used as the member count.
        foreach (IDictionary invdata in (IList)ht["list"]) {
            switch (Convert.ToInt32(invdata["position"])) {
                case 1:
                    m_LeaderMemberIcon.setInfo(invdata);
                    m_LeaderMemberIcon.updateView(GuildDef.MemberIconBtnViewType.TOP_ICON);
                    // The leader and sub-leader icons get their data but stay hidden here and
                    // again after the loop; only the first two list entries are shown as icons.
                    m_LeaderMemberIcon.gameObject.SetActive(false);
                    m_GuildTop.m_LeaderNameLabel.text = Convert.ToString(invdata["name"]);
                    break;
                case 2:
                    m_SubLeaderMemberIcon.setInfo(invdata);
                    m_SubLeaderMemberIcon.updateView(GuildDef.MemberIconBtnViewType.TOP_ICON);
                    m_SubLeaderMemberIcon.gameObject.SetActive(false);
                    break;
                default:
                    break;
            }

            switch (count) {
                case 0:
                    m_FirstMemberIcon.setInfo(invdata);
                    m_FirstMemberIcon.updateView(GuildDef.MemberIconBtnViewType.TOP_ICON);
                    m_FirstMemberIcon.gameObject.SetActive(true);
                    break;
                case 1:
                    m_SecondMemberIcon.setInfo(invdata);
                    m_SecondMemberIcon.updateView(GuildDef.MemberIconBtnViewType.TOP_ICON);
                    m_SecondMemberIcon.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
            count++;

            //自ギルドの場合は、役職情報をAppMgr.userDataに設定する
            if (isMyGuild && AppMgr.userData.userID == Convert.ToInt32(invdata["convert_user_id"])) {
                AppMgr.userData.guildPosition = (GuildMemberData.GuildPosition)Convert.ToInt32(invdata["position"]);
            }
        }

        //二番目アイコンの表示
        if (count <= 1) {
            m_SecondMemberIcon.gameObject.SetActive(false);
        }

        m_LeaderMemberIcon.gameObject.SetActive(false);
        m_SubLeaderMemberIcon.gameObject.SetActive(false);

        //ギルドメンバー人数のセット
        m_GuildTop.updateMemberCount(count);
    }

    private void tapBackButton() {
        
        // Each case closes its own window and, except for PRESENT_BOX, goes through setSceneID, so
        // the header matches the new view.
        switch (m_SceneID) {
            case GuildDef.SceneID.TOP:
                //戻る
                changeScene(SurfDef.Scene.SCENE_HOME);
                break;
            case GuildDef.SceneID.MEMBER_LIST:
                // Closing the member list reloads it for the viewed guild or, when m_OtherGuildID
                // is 0 or less, the player's own guild. The reply goes through
                // webCallBackMemberList, which hides the loading overlay when it arrives.
                openCircleLoading(0.502f);
                int gID = AppMgr.userData.m_GuildID;
                if(m_OtherGuildID > 0)
                {
                    gID = m_OtherGuildID;
                }
                WWWForm form = new WWWForm();
                form.AddField("guild_id", gID);
                webClient = WebClient.GetComponent();
                webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "guild/memberlist", webCallBackMemberList, form);

                // Both window flags are cleared before it closes.
                m_GuildMemberListWindow.m_IsGuildOutOK = false;
                m_GuildMemberListWindow.m_IsRequestOK = false;
                m_GuildMemberListWindow.closeWindow();
                setSceneID(GuildDef.SceneID.TOP);
                break;
            case GuildDef.SceneID.SEARCH:
                m_GuildSearchPanel.closeWindow();
                setSceneID(GuildDef.SceneID.TOP);
                break;
            case GuildDef.SceneID.ESTABLISHMENT:
                m_GuildEstablishmentPanel.closeWindow();
                setSceneID(GuildDef.SceneID.TOP);
                break;
            case GuildDef.SceneID.SEARCH_RESULT:
                m_GuildSearchResultWindow.closeWindow();
                // Search results go back to the search panel, not to TOP.
                setSceneID(GuildDef.SceneID.SEARCH);
                break;
            case GuildDef.SceneID.DONATION_MEMORY:
                m_GuildDonationWindow.m_GuildDonationMemoryWindow.close();
                setSceneID(GuildDef.SceneID.TOP);
                break;
            case GuildDef.SceneID.MISSION:
                m_GuildMissionWindow.close();
                setSceneID(GuildDef.SceneID.TOP);
                break;
            case GuildDef.SceneID.PRESENT_BOX:
                //プレゼントボックスに入ってたら、戻る
                m_SceneID = m_PreSceneID;
                m_GuildDonationWindow.m_GuildDonationMemoryWindow.memoryIconReload();
                header.presentBox.updateBalloon();
                header.presentBox.closePresnetWindow();
                header.startBackKey(GuildDef.BACKKEY_TITLE[(int)m_SceneID]);
                header.setExplanatory(header.preExplanatoryText);
                break;
            case GuildDef.SceneID.MEMORY_DETAIL:
                // The static detail window may never have been opened, so it is closed only when
                // it exists.
                if (GuildMissionWindow.m_RewardMemoryDetail != null) { 
                    GuildMissionWindow.m_RewardMemoryDetail.closeWindow();
                }
                setSceneID(GuildDef.SceneID.MISSION);
                break;
            case GuildDef.SceneID.RAID_BOSS_REWARD:
                // The "reward received" sprite is shown only when the window reports more than 0
                // rewards. The window is destroyed in the Hide callback, after its hide finishes.
                m_GetRaidRewardSpite.gameObject.SetActive(m_GuildRewardResultWindow.GetRewardNum() > 0);
                m_GuildRewardResultWindow.Hide(() => { Destroy(m_GuildRewardResultWindow.gameObject); });
                setSceneID(GuildDef.SceneID.TOP);
                break;
            case GuildDef.SceneID.RAID_BOSS_REWARD_MEMORY_DETAIL:
                // RaidMgr's detail window is destroyed outright, and the view drops back to
                // RAID_BOSS_DETAIL rather than TOP.
                Destroy(RaidMgr.m_DetailWindow.gameObject);
                header.collideEnableAll(false, false);//ギルド報酬ウインドウに戻るボタンを有効にする
                setSceneID(GuildDef.SceneID.RAID_BOSS_DETAIL);
                break;
            case GuildDef.SceneID.RAID_BOSS_DETAIL:
                // Hidden, not destroyed, so BossDetailBtn can show the same instance again.
                m_GuildRaidDetailWindow.Hide();
                setSceneID(GuildDef.SceneID.TOP);
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// ボタンタップイベント
    /// </summary>
    public void tapBtn() {
        
        // Routes on the tapped button's GameObject name, so renaming a button in the scene sends
        // it to the default branch, which only writes a debug log.
        switch(UIButton.current.name)
        {
            case "PresentBtn":
                //プレゼントボックスのへのボタン
                setSceneID(GuildDef.SceneID.PRESENT_BOX);
                // The present box uses a literal title instead of the BACKKEY_TITLE entry that
                // setSceneID just set.
                header.startBackKey("プレゼント");
                header.presentBox.openWindow();
                break;
            case "GuildMemberListBtn":
                //ギルドMemberListボタン
                setSceneID(GuildDef.SceneID.MEMBER_LIST);
                m_GuildMemberListWindow.openWindow();
                break;
            case "GuildSearchBtn":
                //ギルド検索ボタン
                setSceneID(GuildDef.SceneID.SEARCH);
                m_GuildSearchPanel.openWindow();
                break;
            case "GuildEstablishmentBtn":
                //ギルド設立ボタン
                setSceneID(GuildDef.SceneID.ESTABLISHMENT);
                m_GuildEstablishmentPanel.openWindow();
                break;
            case "GuildMissionBtn":
                //ギルドミッション進行ボタン
                setSceneID(GuildDef.SceneID.MISSION);
                m_GuildMissionWindow.open();
                break;
            case "BossEntryBtn":
                changeScene(SurfDef.Scene.SCENE_RAID);
                break;
            case "GuildRequestBtn":
                //ギルド名と一緒に設定する（簡易版
                tapGuildRequestBtn(m_OtherGuildID,m_GuildTop.m_GuildNameLabel.text);
                break;
            case "BossRewardBtn":
                setSceneID(GuildDef.SceneID.RAID_BOSS_REWARD);
                // The window is placed at panel depth 12 and slides in from x 1200 to x 0 at a
                // fixed y of -50.
                m_GuildRewardResultWindow = RaidGameResultList.Create(objNGUIRoot.transform, Vector3.one);
                m_GuildRewardResultWindow.GetComponent<UIPanel>().depth = 12;
                m_GuildRewardResultWindow.m_WindowTweenPosition.from = new Vector3(1200f,-50, 0);
                m_GuildRewardResultWindow.m_WindowTweenPosition.to = new Vector3(0, -50, 0);
                m_GuildRewardResultWindow.Show();
                break;
            case "BossDetailBtn":
                setSceneID(GuildDef.SceneID.RAID_BOSS_DETAIL);
                // The first tap creates the popup with null data; later taps only call Show on the
                // existing popup.
                if (m_GuildRaidDetailWindow == null) {
                    m_GuildRaidDetailWindow = RaidDetailsPopup.Create(objNGUIRoot.transform, Vector3.zero);
                    m_GuildRaidDetailWindow.setData(null);
                    m_GuildRaidDetailWindow.Show();

                } else {
                    m_GuildRaidDetailWindow.Show();
                }
                break;
            default:
                AppMgr.DebugLog(SurfDef.DebugLogType.INFO,this.name);
                break;
        }
    }

    //入部申請
    public void tapGuildRequestBtn(int guildID,string guildName) {
        // The target is stored in fields because the OK handler takes no arguments.
        m_RequestGuildID = guildID;
        m_RequestGuildName = guildName;

        // The popup is created once and keeps its OK and cancel handlers, so later calls only
        // reopen it with the newly stored target.
        if(m_RequestConfirmationPopUp == null) {
            m_RequestConfirmationPopUp = PopUpWindow.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform,30);
            m_RequestConfirmationPopUp.setText("確認", "入部申請しますか");
            m_RequestConfirmationPopUp.setBtnOkEvent(tapGuildRequestOKBtn);
            m_RequestConfirmationPopUp.setBtnCancelEvent(tabGuildRequestCancelBtn);
        }
        m_RequestConfirmationPopUp.open();
    }

    private void tapGuildRequestOKBtn() {
        // The overlay shown here is hidden by the result cases 0 and 1, or later by the
        // member-list callback after a join.
        openCircleLoading(0.502f);
        WWWForm form = new WWWForm();
        form.AddField("guild_id", m_RequestGuildID);
        webClient = WebClient.GetComponent();
        webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "guild/join", webCallBackRequest, form);
    }

    private void tabGuildRequestCancelBtn() {
        resetRequestInfo();
    }

    private void webCallBackRequest(string text) {
        // The result code decides the outcome: 0 only shows the server message, 1 marks the
        // request as pending in the search result window, and 2 means the player is now in the
        // guild and the screen reloads as their own guild.
        var ht = Json.Deserialize(text) as Dictionary<string, object>;

        switch (Convert.ToInt32(ht["result"])) {
            case 0:
                if(m_RequestResultPopUp == null) {
                    m_RequestResultPopUp = PopUpExplanatory.createPopUpExplanatory(objNGUIRoot.transform,15);
                    m_RequestResultPopUp.setCloseBtn(closeWindow);
                }
                m_RequestResultPopUp.setDataTextOnly("確認", (string)ht["result_message"]);
                m_RequestResultPopUp.openWindow();
                hideCircleLoading();
                break;
            case 1:
                // The background is sized to the label plus a 30 margin; for example, a label 200
                // wide gives a background 230 wide.
                m_GuildSearchResultWindow.m_RequestGuildNameLabel.text = string.Format(GuildDef.REQUEST_FORMAT, m_RequestGuildName);
                m_GuildSearchResultWindow.m_RequestBGSprite.width = m_GuildSearchResultWindow.m_RequestGuildNameLabel.width + 30;
                m_GuildSearchResultWindow.m_RequestObj.SetActive(true);

                // The same lazily created result popup is shared by cases 0 and 1, and its close
                // button calls closeWindow.
                if (m_RequestResultPopUp == null) {
                    m_RequestResultPopUp = PopUpExplanatory.createPopUpExplanatory(objNGUIRoot.transform,15);
                    m_RequestResultPopUp.setCloseBtn(closeWindow);
                }
                m_RequestResultPopUp.setDataTextOnly("確認", (string)ht["result_message"]);
                m_RequestResultPopUp.openWindow();
                hideCircleLoading();
                break;
            case 2:
                // The new guild ID is copied into user data before resetRequestInfo clears
                // m_RequestGuildID below, and m_OtherGuildID is cleared so the screen leaves
                // read-only mode.
                AppMgr.userData.m_GuildID = m_RequestGuildID;
                m_OtherGuildID = 0;
                
                WWWForm form = new WWWForm();
                form.AddField("guild_id", AppMgr.userData.m_GuildID);
                webClient = WebClient.GetComponent();
                webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "guild/top", webCallBackGuildInBtn, form);

                break;
            default:
                break;
        }
        // Runs for every result code, including codes not handled above.
        resetRequestInfo();
    }

    private void resetRequestInfo() {
        m_RequestGuildID = 0;
        m_RequestGuildName = string.Empty;
    }

    private void webCallBackGuildInBtn(string text)
    {
        // Handles the top response after an immediate join. It repeats the own-guild setup, closes
        // search windows, hides the join prompt and returns the view to TOP.
        var ht = Json.Deserialize(text) as Dictionary<string, object>;
        if (ht.ContainsKey("raid_end_date")) {
            AppMgr.m_RaidEndDate = Convert.ToDateTime(ht["raid_end_date"]);
        }
        if (ht.ContainsKey("raid_reward_limit_date")) {
            AppMgr.m_RaidRewardEndDate = Convert.ToDateTime(ht["raid_reward_limit_date"]);
        }
        if (ht.ContainsKey("raid_end_text")) {
            m_GuildTop.m_RaidTermLabel.text = Convert.ToString(ht["raid_end_text"]);
        }
        else {
            m_GuildTop.m_RaidTermLabel.gameObject.SetActive(false);
        }

        m_GuildSearchResultWindow.closeWindow();
        m_GuildSearchPanel.closeWindow();
        m_GuildFirstObj.SetActive(false);
        m_GuildData.setInfo(ht);
        m_GuildTop.setInfo(ht);
        m_GuildTop.setBossInfo(ht);

        m_GuildSearchResultWindow.closeWindow();
        setSceneID(GuildDef.SceneID.TOP);

        // Set to MEMBER until the member-list callback below overwrites it with the position from
        // the server.
        AppMgr.userData.guildPosition = GuildMemberData.GuildPosition.MEMBER;

        WWWForm form = new WWWForm();
        form.AddField("guild_id", AppMgr.userData.m_GuildID);
        webClient = WebClient.GetComponent();
        webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "guild/memberlist", webCallBackMemberList, form);

        // Turns back on every control that webCallBackOtherInit hid, because this screen may have
        // been showing another guild before the join.
        m_GuildRequestBtn.gameObject.SetActive(false);
        m_GuildTop.m_BossTopObj.gameObject.SetActive(true);

        m_GuildTop.m_GuildMenuBtn.gameObject.SetActive(true);          //ギルドメニュー機能を復活
        m_GuildTop.m_GuildNameChangeBtn.gameObject.SetActive(true);    //ギルド名変更ボタンを復活
        m_GuildTop.m_MessageChangeBtn.gameObject.SetActive(true);      //メッセージ変更ボタン機能を復活
        m_GuildTop.m_SendExpBtn.gameObject.SetActive(true);            //貢献度送信ボタンを復活
        m_GuildMissionBtn.gameObject.SetActive(true);                  //ミッションボタンを復活
        m_GuildMemberListWindow.m_MessageChangeBtnObj.SetActive(true); //メンバーメッセージ変更ボタンを復活
    }

    private void closeWindow() {
        // Close handler of the result popup, which exists by the time the button can be pressed.
        m_RequestResultPopUp.closeWindow();
    }

    private void webCallBackRaidDetail(string text) {

        var ht = Json.Deserialize(text) as Dictionary<string, object>;

        // Builds a new popup each time, filled with the response data, separate from the reused
        // instance in tapBtn.
        m_GuildRaidDetailWindow = RaidDetailsPopup.Create(objNGUIRoot.transform, Vector3.zero);
        m_GuildRaidDetailWindow.setData(ht);
        m_GuildRaidDetailWindow.Show();
        hideCircleLoading();
    }

    /// <summary>
    /// ギルドのシーンを書き換え
    /// </summary>
    /// <param name="_sceneID"></param>
    public void setSceneID(GuildDef.SceneID _sceneID) {
        // The current view becomes the previous one before the switch, so one back step from the
        // present box returns to it.
        m_PreSceneID = m_SceneID;
        m_SceneID = _sceneID;
        header.startBackKey(GuildDef.BACKKEY_TITLE[(int)_sceneID]);
        header.setExplanatory(GuildDef.EXPLANATORY_TEXT[(int)_sceneID]);
    }

    private void pushPresentBoxBtn() {
        // Records the previous view like setSceneID but with a literal header title and no
        // explanatory text change.
        m_PreSceneID = m_SceneID;
        m_SceneID = GuildDef.SceneID.PRESENT_BOX;
        header.startBackKey("プレゼント");
        header.presentBox.openWindow();
    }

    /// <summary>
    /// プレゼントボックス側でプレゼントが無ければ戻る
    /// </summary>
    private void presentNoPopupCloseEvent() {
        // After the next call, both fields hold the restored view, because setSceneID copies
        // m_SceneID into m_PreSceneID.
        m_SceneID = m_PreSceneID;
        setSceneID(m_SceneID);
        header.presentBox.updateBalloon();
        header.presentBox.closePresnetWindow();
    }

    public void eventlongTapCharaList(FriendIcon charaIcon) {
        //### プロフィール
        ProfileMgr.setUserData(charaIcon.getFriendId());
        this.objSound.PlaySE(SurfDef.SE.BUTTON_OK, true);
        this.changeScene(SurfDef.Scene.SCENE_PROFILE);
    }

    public void eventlongTapEnemyIcon(CharacterIcon charaIcon)
    {
        //### プロフィール
        ProfileMgr.setUserData(charaIcon.userId);
        this.objSound.PlaySE(SurfDef.SE.BUTTON_OK, true);
        this.changeScene(SurfDef.Scene.SCENE_PROFILE);
    }



	public void longTapCharaIcon(CharacterIcon charaIcon)
	{
    }
}

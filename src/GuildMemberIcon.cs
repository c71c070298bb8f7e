/*
 * Draws one guild member card from GuildMemberData and runs the member actions started from its
 * buttons. setInfo or setMemberData fills the data, then updateView or updateOtherView writes the
 * labels and sprites and chooses which buttons show for the given view type and the viewer's own
 * guild position. Each action (sub-leader appointment, forced leave, join approval, join
 * rejection) follows the same chain: the tap handler stores the target user ID read from the
 * button's name, a confirmation popup calls the sender, the sender posts a form to the web API,
 * and the callback updates the GuildMgr scene's member or request lists and shows a result popup.
 * Greeting skips the confirmation step, and a long tap opens the profile scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using MiniJSON;

/// <summary>
/// A card is created by createInstance, filled by setInfo or setMemberData, and drawn by updateView
/// or updateOtherView. The tap handlers read button names, so setInfo must run before any button
/// can be used.
/// </summary>
public class GuildMemberIcon : MonoBehaviour
{
    /// <summary>
    /// Its sprite name is the leader character ID written with at least three digits, set in
    /// updateView and updateOtherView.
    /// </summary>
    public ABSprite m_LeaderIconSprite;
    /// <summary>
    /// Shown only for leader and sub-leader positions; setPositionView hides it for every other
    /// position.
    /// </summary>
    public ABSprite m_PositionSprite;

    // テキスト
    public UILabel m_UserNameLabel;
    public UILabel m_UserTotalParamLabel;
    public UILabel m_UserLastLoginDateLabel;
    public UILabel m_UserBossWinCountLabel;
    public UILabel m_UserDonationValueLabel;
    public UILabel m_UserMessageLabel;

    /// <summary>
    /// Background behind the button row, switched on and off together with the buttons by
    /// setBtnActive.
    /// </summary>
    public ABSprite m_BtnObjBGSprite;
    public UIButton m_SubLeaderBtn;
    public UIButton m_ApprovalBtn;
    public UIButton m_GuildOutBtn;
    public UIButton m_RejectionBtn;
    public UIButton m_GreetingBtn;
    /// <summary>
    /// Its long-tap delegate is attached in Awake and opens the profile scene.
    /// </summary>
    public UIButtonLongTap m_LongTapBtn;

    /// <summary>
    /// The four popups are created on first tap and then reused, so each OK callback is bound only
    /// once per card.
    /// </summary>
    PopUpWindow     m_ConfirmationApprovalPopUp     = null;     // 承認の確認ポップアップ
    PopUpWindow     m_ConfirmationRejectionPopUp    = null;     // 却下の確認ポップアップ
    PopUpWindow     m_ConfirmationSubLeaderPopUp    = null;     // 副リーダー任命の確認ポップアップ
    PopUpWindow     m_ConfirmationGuildOutPopUp     = null;     // ギルド脱退の確認ポップアップ

    /// <summary>
    /// Each target ID is written by its tap handler before the popup opens and read later by the
    /// sender and callback, so a second tap on the same action before the reply arrives overwrites
    /// it.
    /// </summary>
    private int                     m_GuildOutUserID    = 0;        // 脱退予定のユーザーID
    private int                     m_SubLeaderUserID   = 0;        // 副リーダーにするユーザーのID
    private int                     m_ApprovalUserID    = 0;        // ギルド加入を承認するユーザーのID
    private int                     m_RejectionUserID   = 0;        // 加入却下するユーザーのID

    /// <summary>
    /// setMemberData replaces this with the caller's object, so changes to position made through
    /// one card can show in any other card holding the same object.
    /// </summary>
    private GuildMemberData         m_MemberData = new GuildMemberData();

    private void Awake()
    {
        // The delegate names its target by the string "eventLongTap", so renaming that method
        // breaks the long tap without a compile error.
        m_LongTapBtn.onLongTap = new EventDelegate(this, "eventLongTap");
    }

    /// <summary>
    /// Loads the prefab from Resources, puts the copy under _parent, and resets its local position
    /// to zero and its scale to one so it sits at the parent's origin at its designed size.
    /// </summary>
    static public GuildMemberIcon createInstance(Transform _parent)
    {
        string path = "Prefab/Guild/GuildMemberIcon";
        GuildMemberIcon guildMemberIcon = (GuildMemberIcon)Instantiate(Resources.Load<GuildMemberIcon>(path));

        guildMemberIcon.transform.parent = _parent;
        guildMemberIcon.transform.localPosition = Vector3.zero;
        guildMemberIcon.transform.localScale = Vector3.one;

        return guildMemberIcon;
    }

    public void setInfo(IDictionary _jsonData)
    {
        // The parsed data is stored first because the button names below read its user ID.
        m_MemberData.setInfo(_jsonData);
        
        // ClickされたButtonのIdentification判定に使用
        m_SubLeaderBtn.gameObject.name  = m_MemberData.m_UserID.ToString();
        // Every action button carries the same ID, and the tap handlers turn it back into an int
        // with int.Parse.
        m_ApprovalBtn.gameObject.name   = m_MemberData.m_UserID.ToString();
        m_GuildOutBtn.gameObject.name = m_MemberData.m_UserID.ToString();
        m_RejectionBtn.gameObject.name  = m_MemberData.m_UserID.ToString();
        m_GreetingBtn.gameObject.name   = m_MemberData.m_UserID.ToString();

        // 挨拶済みならボタンを押せなくする
        if (_jsonData.Contains("greeting_flag") && Convert.ToBoolean(_jsonData["greeting_flag"]))
        {
            // A greeting already sent (greeting_flag true) grays out and disables the button; if
            // the key is missing the button stays enabled.
            m_GreetingBtn.setBtnColorInChild(Color.gray);
            m_GreetingBtn.isEnabled = false;
        }
    }
    
    // -------------------------------------
    // 役職View設定

    private void setPositionView(GuildMemberData.GuildPosition _position)
    {
        // Any position other than leader or sub-leader hides the position sprite.
        switch (_position)
        {
            case GuildMemberData.GuildPosition.LEADER:
                m_PositionSprite.spriteName = "leader_01";
                m_PositionSprite.gameObject.SetActive(true);
                break;
            case GuildMemberData.GuildPosition.SUB_LEADER:
                m_PositionSprite.spriteName = "leader_02";
                m_PositionSprite.gameObject.SetActive(true);
                break;
            default:
                m_PositionSprite.gameObject.SetActive(false);
                break;
        }
    }

    // -------------------------------------
    // ボタンView設定

    private void setBtnView(GuildDef.MemberIconBtnViewType _viewType)
    {
        // Argument order for setBtnActive is sub-leader, leave, greeting, approval, rejection,
        // background. View types not listed here have no default case, so the buttons keep their
        // current state.
        switch (_viewType)
        {
            // 上部アイコン
            case GuildDef.MemberIconBtnViewType.TOP_ICON:
                setBtnActive(false, false, false, false, false, false);
                break;
            // リーダーアイコン
            case GuildDef.MemberIconBtnViewType.LEADER_ICON:
                // A leader card shows only the greeting button, and the leave button stays hidden
                // whatever the viewer's position.
                setBtnActive(false, false, true, false, false, true);
                break;
            // 副リーダーアイコン
            case GuildDef.MemberIconBtnViewType.SUB_LEADER_ICON:
                // リーダーなら脱退ボタンアクティブ
                if (AppMgr.userData.guildPosition == GuildMemberData.GuildPosition.LEADER)
                {
                    // A sub-leader card can be forced out only by the leader; other viewers see
                    // only greeting.
                    setBtnActive(false, true, true, false, false, true);
                }
                // リーダーでなければ脱退ボタン非アクティブ
                else
                {
                    setBtnActive(false, false, true, false, false, true);
                }
                break;
            // 一般メンバーアイコン
            case GuildDef.MemberIconBtnViewType.MEMBER_ICON:
                switch (AppMgr.userData.guildPosition)
                {
                    // リーダーなら脱退ボタンと副リーダー任命ボタンアクティブ
                    case GuildMemberData.GuildPosition.LEADER:
                        // A leader or sub-leader viewing a plain member gets (true, true, true,
                        // false, false, true): appoint, leave and greeting. Any other viewer gets
                        // greeting only.
                        setBtnActive(true, true, true, false, false, true);
                        break;
                    // 副リーダーなら脱退ボタンと副リーダー任命ボタンアクティブ
                    case GuildMemberData.GuildPosition.SUB_LEADER:
                        setBtnActive(true, true, true, false, false, true);
                        break;
                    // 上記以外は副リーダー任命ボタンと脱退ボタン非アクティブ
                    default:
                        setBtnActive(false, false, true, false, false, true);
                        break;
                }
                break;
            // 加入承認アイコン
            case GuildDef.MemberIconBtnViewType.REQUEST_ICON:
                // Join requests show only approve and reject, plus the background.
                setBtnActive(false, false, false, true, true, true);
                break;
            // 他ギルドアイコン
            case GuildDef.MemberIconBtnViewType.OTHER_ICON:
                setBtnActive(false, false, true, false, false, true);
                break;
        }
    }

    /// <summary>
    /// Sets each button's GameObject active flag to its argument; nothing else about the buttons
    /// changes.
    /// </summary>
    private void setBtnActive(bool _isSubLeader, bool _isOut, bool _isGreeting, bool _isApproval, bool _isRejection, bool _isBtnObj)
    {
        m_SubLeaderBtn.gameObject.SetActive(_isSubLeader);
        m_GuildOutBtn.gameObject.SetActive(_isOut);
        m_GreetingBtn.gameObject.SetActive(_isGreeting);
        m_ApprovalBtn.gameObject.SetActive(_isApproval);
        m_RejectionBtn.gameObject.SetActive(_isRejection);

        m_BtnObjBGSprite.gameObject.SetActive(_isBtnObj);
    }

    // -----------------------------------------
    // getter・setter
    
    public GuildMemberData memberData { get { return m_MemberData; } }

    // ---------------------------------------
    // アイコン機能

    // 更新処理
    public void updateView(GuildDef.MemberIconBtnViewType _iconViewType)
    {
        // 名前
        m_UserNameLabel.text = m_MemberData.m_UserName;

        // リーダーのキャラアイコンID
        m_LeaderIconSprite.spriteName = m_MemberData.m_LeaderCharaID.ToString("d3");

        // 合計戦力
        m_UserTotalParamLabel.text = m_MemberData.m_UserTotalPower.ToString();

        // メッセージ
        m_UserMessageLabel.text = m_MemberData.m_Message;

        // ボス討伐数
        m_UserBossWinCountLabel.text = m_MemberData.m_BossWinCount.ToString();

        // 貢献度
        m_UserDonationValueLabel.text = m_MemberData.m_DonationCount.ToString();
        // Values of 99999999 or more are capped for display, for example 123456789 shows as
        // "99999999+".
        if (m_MemberData.m_DonationCount >= 99999999)
        {
            m_UserDonationValueLabel.text = 99999999.ToString() + "+";
        }

        // ログイン経過時間
        TimeSpan diffTime = AppMgr.nowDateTime - m_MemberData.m_UserLastLoginDate;
        // The text depends on the gap between the app's current time and the last login; a login
        // later than now gives a negative span.
        m_UserLastLoginDateLabel.text = caluculationLoginDateText(diffTime);

        // 役職
        setPositionView(m_MemberData.m_Position);

        // ボタン情報
        setBtnView(_iconViewType);

        // 自分自身なら全てのボタンアクティブにしない
        if (AppMgr.userData.userID == memberData.m_ConvertUserID)
        {
            // This runs after setBtnView so that on the viewer's own card it overrides whatever
            // that table turned on; approval and rejection are not touched here.
            m_SubLeaderBtn.gameObject.SetActive(false);
            m_GuildOutBtn.gameObject.SetActive(false);
            m_GreetingBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Does the same as updateView, except that the appoint, leave and greeting buttons are also
    /// hidden when isMyGuild is false.
    /// </summary>
    public void updateOtherView(GuildDef.MemberIconBtnViewType _iconViewType, bool isMyGuild)
    {
        // 名前
        m_UserNameLabel.text = m_MemberData.m_UserName;

        // リーダーのキャラアイコンID
        m_LeaderIconSprite.spriteName = m_MemberData.m_LeaderCharaID.ToString("d3");

        // 合計戦力
        m_UserTotalParamLabel.text = m_MemberData.m_UserTotalPower.ToString();

        // メッセージ
        m_UserMessageLabel.text = m_MemberData.m_Message;

        // ボス討伐数
        m_UserBossWinCountLabel.text = m_MemberData.m_BossWinCount.ToString();

        // 貢献度
        m_UserDonationValueLabel.text = m_MemberData.m_DonationCount.ToString();
        // Values of 99999999 or more are capped for display in the same way as in updateView.
        if (m_MemberData.m_DonationCount >= 99999999)
        {
            m_UserDonationValueLabel.text = 99999999.ToString() + "+";
        }

        // ログイン経過時間
        TimeSpan diffTime = AppMgr.nowDateTime - m_MemberData.m_UserLastLoginDate;
        m_UserLastLoginDateLabel.text = caluculationLoginDateText(diffTime);

        // 役職
        setPositionView(m_MemberData.m_Position);

        // ボタン情報
        setBtnView(_iconViewType);

        // Either the viewer's own card or a card of another guild hides the three member action
        // buttons, after setBtnView has set them.
        if (AppMgr.userData.userID == memberData.m_ConvertUserID || !isMyGuild)
        {
            m_SubLeaderBtn.gameObject.SetActive(false);
            m_GuildOutBtn.gameObject.SetActive(false);
            m_GreetingBtn.gameObject.SetActive(false);
        }
    }

    // ------------------------------------
    // 挨拶

    public void tapGreetingBtn()
    {
        // 挨拶済として挨拶ボタンを押せなくする
        m_GreetingBtn.setBtnColorInChild(Color.gray);
        // The button is disabled before the request is sent, so repeated taps cannot send a second
        // greeting while the first is pending.
        m_GreetingBtn.isEnabled = false;

        GuildMgr scene = (GuildMgr)AppMgr.getSceneBaseManager();

        scene.openCircleLoading();

        WWWForm form = new WWWForm();
        // The greeting uses m_ConvertUserID, while the action buttons are named with m_UserID.
        form.AddField("friend_id", m_MemberData.m_ConvertUserID);

        scene.webClient.callWebApi(
            AppMgr.GetWebServerApiAddr() + "friend/greeting",
            new WebClient.CallBackMethod(webCallBackGreetingBtn),
            form);
    }

    /// <summary>
    /// Shows the server's result_message in a greeting result window; the value is read through a
    /// direct string cast whatever the result.
    /// </summary>
    private void webCallBackGreetingBtn(string text)
    {
        Dictionary<string, object> json = Json.Deserialize(text) as Dictionary<string, object>;

        GuildMgr scene = (GuildMgr)AppMgr.getSceneBaseManager();

        // 挨拶結果ウィンドウ
        GreetingResultWindow window = (GreetingResultWindow)Instantiate(Resources.Load<GreetingResultWindow>("Prefab/Friend/GreetingResultWindow"));
        window.transform.parent = scene.objNGUIRoot.transform;
        window.transform.localScale = Vector3.one;
        window.transform.localPosition = Vector3.zero;
        UIPanel panel = window.gameObject.AddComponent<UIPanel>();
        // The window panel gets depth 50 and its character icon panel depth 51, so the icon draws
        // above the window.
        panel.depth = 50;

        // プロフィールアイコン
        CharaData charaData = new CharaData();
        charaData.masterCharaId = m_MemberData.m_LeaderCharaID;

        // The icon parent is found by its path inside the prefab, so renaming any node in that
        // path makes this lookup fail.
        UIPanel iconPanel = window.transform.FindChild("Window/FriendIcon/CharacterIcon").gameObject.transform.GetComponent<UIPanel>();
        CharacterIcon icon = CharacterIcon.createCharacterIcon(iconPanel.transform);
        icon.changeCharaInfo(charaData);
        icon.updateView();
        iconPanel.depth = 51;

        //-------------------------
        // 挨拶するフレンド情報の作成(window.setInfoで使用)
        FriendDef.FriendData friendData = new FriendDef.FriendData();
        friendData.playerID = m_MemberData.m_ConvertUserID;
        friendData.playerName = m_MemberData.m_UserName;
        friendData.lastLogin = m_MemberData.m_UserLastLoginDate;
        friendData.rank = m_MemberData.m_UserRank;
        friendData.mainChara = icon;
        // The friend data built above feeds the window's setInfo along with the server message.
        window.setInfo(friendData, (string)json["result_message"]);

        scene.hideCircleLoading();
    }


    // ------------------------------------
    // メンバーデータ設定
    public void setMemberData(GuildMemberData _data)
    {
        // Only the reference is replaced; the view does not change until updateView or
        // updateOtherView runs.
        m_MemberData = _data;
    }

    // -----------------------------
    // 副リーダー任命

    public void tapSubLeaderBtn()
    {
        // The button was named with the member's user ID in setInfo, so a name that is not a
        // number makes int.Parse throw.
        m_SubLeaderUserID = int.Parse(UIButton.current.name);

        if (m_ConfirmationSubLeaderPopUp == null)
        {
            m_ConfirmationSubLeaderPopUp = PopUpWindow.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform);
            m_ConfirmationSubLeaderPopUp.setText("確認", GuildDef.TEXT[5]);
            m_ConfirmationSubLeaderPopUp.setBtnOkEvent(new EventDelegate.Callback(appointmentSubLeader));
        }
        m_ConfirmationSubLeaderPopUp.open();
    }

    /// <summary>
    /// Runs only from the popup's OK button. It posts the guild ID and the stored target ID to
    /// guild/setsubleader.
    /// </summary>
    private void appointmentSubLeader()
    {
        GuildMgr scene = (GuildMgr)AppMgr.getSceneBaseManager();

        scene.openCircleLoading();

        WWWForm form = new WWWForm();
        form.AddField("guild_id", AppMgr.userData.m_GuildID);
        form.AddField("target_user_id", m_SubLeaderUserID); // ターゲットとなるユーザーのIDを設定

        // The scene's web client is fetched again before each action request.
        scene.webClient = WebClient.GetComponent();

        scene.webClient.callWebApi(
            AppMgr.GetWebServerApiAddr() + "guild/setsubleader",
            new WebClient.CallBackMethod(webCallBackSubLeader), form);
    }

    /// <summary>
    /// On result 1 the whole member list is rewritten in place. The appointed member gets
    /// SUB_LEADER, every other non-leader is set to MEMBER (which demotes the old sub-leader), and
    /// each icon is redrawn.
    /// </summary>
    private void webCallBackSubLeader(string text)
    {
        Dictionary<string, object> json = Json.Deserialize(text) as Dictionary<string, object>;
        GuildMgr scene = (GuildMgr)AppMgr.getSceneBaseManager();
        PopUpExplanatory window = PopUpExplanatory.createPopUpExplanatory(scene.objNGUIRoot.transform);
        window.setCloseDestoryWindow();

        // 任命成功
        if (Convert.ToInt32(json["result"]) == 1)
        {
            // 現在のメンバー全てのユーザーデータを、任命後の役職に更新する
            foreach (GuildMemberIcon memberIcon in scene.m_GuildMemberListWindow.m_GuildMemberList.Values)
            {
                // 副リーダーに任命されたユーザーの場合は、現状の副リーダーに副リーダーを外させて、副リーダー挿入スペースにアイコンを挿入
                if (memberIcon.m_MemberData.m_UserID == m_MemberData.m_UserID)
                {
                    // The scene's top sub-leader slot is given the same data object and redrawn as
                    // TOP_ICON before the position field changes on the next lines.
                    scene.m_SubLeaderMemberIcon.m_MemberData = memberIcon.m_MemberData;
                    scene.m_SubLeaderMemberIcon.updateView(GuildDef.MemberIconBtnViewType.TOP_ICON);
                    scene.m_SubLeaderMemberIcon.gameObject.SetActive(true);

                    memberIcon.m_MemberData.m_Position = GuildMemberData.GuildPosition.SUB_LEADER;
                    memberIcon.updateView(GuildDef.MemberIconBtnViewType.SUB_LEADER_ICON);
                }
                // 副リーダーに任命されたユーザーでない場合かつリーダーでない場合は一般メンバーの役職に更新する
                else if (memberIcon.memberData.m_Position != GuildMemberData.GuildPosition.LEADER)
                {
                    memberIcon.m_MemberData.m_Position = GuildMemberData.GuildPosition.MEMBER;
                    memberIcon.updateView(GuildDef.MemberIconBtnViewType.MEMBER_ICON);
                }
            }
        }
        // Runs whether or not the appointment succeeded, as do the message and the end of the
        // loading indicator.
        scene.setMyGuildMemberInfo();

        window.setDataTextOnly("確認", Convert.ToString(json["result_message"]));
        window.openWindow();
        scene.hideCircleLoading();
    }


    // ------------------------------------------
    // ギルド脱退投票

    public void tapGuildOutBtn()
    {
        // The target ID comes from the tapped button's name and is read later by guildOut.
        m_GuildOutUserID = int.Parse(UIButton.current.name);

        if (m_ConfirmationGuildOutPopUp == null)
        {
            m_ConfirmationGuildOutPopUp = PopUpWindow.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform);
            m_ConfirmationGuildOutPopUp.setText("確認", GuildDef.TEXT[6]);
            m_ConfirmationGuildOutPopUp.setBtnOkEvent(new EventDelegate.Callback(guildOut));
        }
        m_ConfirmationGuildOutPopUp.open();
    }

    /// <summary>
    /// Posts the guild ID and stored target ID to guild/forceleave; webCallBackGuildOut handles the
    /// reply.
    /// </summary>
    private void guildOut()
    {
        GuildMgr scene = (GuildMgr)AppMgr.getSceneBaseManager();

        scene.openCircleLoading();

        WWWForm form = new WWWForm();
        form.AddField("guild_id", AppMgr.userData.m_GuildID);
        form.AddField("target_user_id", m_GuildOutUserID);  // 脱退ターゲットとなるユーザーのIDを設定

        scene.webClient = WebClient.GetComponent();
        
        scene.webClient.callWebApi(
            AppMgr.GetWebServerApiAddr() + "guild/forceleave",
            new WebClient.CallBackMethod(webCallBackGuildOut), form);
    }


    /// <summary>
    /// On result 1 a fixed guild text is shown and the member's icon is destroyed and removed from
    /// the member list, looked up by user ID. On any other result the server's message is shown
    /// instead.
    /// </summary>
    private void webCallBackGuildOut(string text)
    {
        Dictionary<string, object> json = Json.Deserialize(text) as Dictionary<string, object>;
        GuildMgr scene = (GuildMgr)AppMgr.getSceneBaseManager();
        PopUpExplanatory window = PopUpExplanatory.createPopUpExplanatory(scene.objNGUIRoot.transform);
        window.setCloseDestoryWindow();

        if (Convert.ToInt32(json["result"]) == 1)
        {
            // 脱退したユーザーの情報を、表示用DictionaryListとグリッドから削除する
            window.setDataTextOnly("確認", GuildDef.TEXT[7]);

            // If the ID is not in the list, only the success message appears and the grid is left
            // as it is.
            if (scene.m_GuildMemberListWindow.m_GuildMemberList.ContainsKey(m_GuildOutUserID))
            {
                Destroy(scene.m_GuildMemberListWindow.m_GuildMemberList[m_GuildOutUserID].gameObject);
                scene.m_GuildMemberListWindow.m_GuildMemberList.Remove(m_GuildOutUserID);
                // Setting repositionNow and calling Reposition closes the gap left by the
                // destroyed icon.
                scene.m_GuildMemberListWindow.m_MemberGrid.repositionNow = true;
                scene.m_GuildMemberListWindow.m_MemberGrid.Reposition();
            }
        }
        else
        {
            window.setDataTextOnly("確認", (string)json["result_message"]);
        }
        window.openWindow();
        // The guild member info is refreshed whatever the result.
        scene.setMyGuildMemberInfo();
        scene.hideCircleLoading();
    }


    // ------------------------------------
    // 承認

    public void tapApprovalBtn()
    {
        // The target ID comes from the tapped button's name and is read later by Approval.
        m_ApprovalUserID = int.Parse(UIButton.current.name);

        if (m_ConfirmationApprovalPopUp == null)
        {
            m_ConfirmationApprovalPopUp = PopUpWindow.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform);
            m_ConfirmationApprovalPopUp.setText("確認", GuildDef.TEXT[9]);
            m_ConfirmationApprovalPopUp.setBtnOkEvent(new EventDelegate.Callback(Approval));
        }
        m_ConfirmationApprovalPopUp.open();
    }

    /// <summary>
    /// Posts the guild ID and stored target ID to guild/joinok; webCallBackApproval handles the
    /// reply.
    /// </summary>
    private void Approval()
    {
        GuildMgr scene = (GuildMgr)AppMgr.getSceneBaseManager();

        scene.openCircleLoading();

        WWWForm form = new WWWForm();
        form.AddField("guild_id", AppMgr.userData.m_GuildID);
        form.AddField("target_user_id", m_ApprovalUserID);  // 参加リクエストをしたユーザーのIDを設定

        scene.webClient = WebClient.GetComponent();

        scene.webClient.callWebApi(
            AppMgr.GetWebServerApiAddr() + "guild/joinok",
            new WebClient.CallBackMethod(webCallBackApproval), form);
    }

    /// <summary>
    /// Result 1 shows one fixed text and any other result a different one. Only the success path
    /// destroys the request icon and sets m_IsRequestOK.
    /// </summary>
    private void webCallBackApproval(string text)
    {
        Dictionary<string, object> json = Json.Deserialize(text) as Dictionary<string, object>;
        GuildMgr scene = (GuildMgr)AppMgr.getSceneBaseManager();
        PopUpExplanatory window = PopUpExplanatory.createPopUpExplanatory(scene.objNGUIRoot.transform);
        window.setCloseDestoryWindow();

        if (Convert.ToInt32(json["result"]) == 1)
        {
            // 参加申請中のメンバーリストから対象者のアイコンを削除
            window.setDataTextOnly("確認", GuildDef.TEXT[10]);

            if (scene.m_GuildMemberListWindow.m_GuildRequestList.ContainsKey(m_ApprovalUserID))
            {
                GameObject.Destroy(scene.m_GuildMemberListWindow.m_GuildRequestList[m_ApprovalUserID].gameObject);
                scene.m_GuildMemberListWindow.m_GuildRequestList.Remove(m_ApprovalUserID);
                scene.m_GuildMemberListWindow.m_RequestGrid.repositionNow = true;
                scene.m_GuildMemberListWindow.m_RequestGrid.Reposition();
                // The list window keeps this flag to record that at least one request was
                // approved.
                scene.m_GuildMemberListWindow.m_IsRequestOK = true;
            }
        }
        else
        {
            window.setDataTextOnly("確認", GuildDef.TEXT[11]);
        }
        window.openWindow();

        //承認失敗時も申請リストから削除する
        scene.m_GuildMemberListWindow.m_GuildRequestList.Remove(m_ApprovalUserID);
        scene.m_GuildMemberListWindow.m_RequestGrid.repositionNow = true;
        scene.m_GuildMemberListWindow.m_RequestGrid.Reposition();
        scene.hideCircleLoading();
    }

    // -----------------------------
    // 却下

    public void tapRejectionBtnBtn()
    {
        // The target ID comes from the tapped button's name and is read later by RejectionBtn.
        m_RejectionUserID = int.Parse(UIButton.current.name);

        if (m_ConfirmationRejectionPopUp == null)
        {
            m_ConfirmationRejectionPopUp = PopUpWindow.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform);
            m_ConfirmationRejectionPopUp.setText("確認", GuildDef.TEXT[12]);
            m_ConfirmationRejectionPopUp.setBtnOkEvent(new EventDelegate.Callback(RejectionBtn));
        }
        m_ConfirmationRejectionPopUp.open();
    }

    /// <summary>
    /// Posts the guild ID and stored target ID to guild/joinng; webCallBackRejectionBtn handles the
    /// reply.
    /// </summary>
    private void RejectionBtn()
    {
        GuildMgr scene = (GuildMgr)AppMgr.getSceneBaseManager();

        scene.openCircleLoading();

        WWWForm form = new WWWForm();
        form.AddField("guild_id", AppMgr.userData.m_GuildID);
        form.AddField("target_user_id", m_RejectionUserID);  // 参加リクエストをしたユーザーのIDを設定

        scene.webClient = WebClient.GetComponent();

        scene.webClient.callWebApi(
            AppMgr.GetWebServerApiAddr() + "guild/joinng",
            new WebClient.CallBackMethod(webCallBackRejectionBtn), form);
    }

    /// <summary>
    /// Works like the approval callback, but removes the request only on result 1 and does not set
    /// m_IsRequestOK.
    /// </summary>
    private void webCallBackRejectionBtn(string text)
    {
        Dictionary<string, object> json = Json.Deserialize(text) as Dictionary<string, object>;
        GuildMgr scene = (GuildMgr)AppMgr.getSceneBaseManager();
        PopUpExplanatory window = PopUpExplanatory.createPopUpExplanatory(scene.objNGUIRoot.transform);
        window.setCloseDestoryWindow();

        if (Convert.ToInt32(json["result"]) == 1)
        {
            // 参加申請中のメンバーリストから対象者のアイコンを削除
            window.setDataTextOnly("確認", GuildDef.TEXT[13]);

            if (scene.m_GuildMemberListWindow.m_GuildRequestList.ContainsKey(m_RejectionUserID))
            {
                GameObject.Destroy(scene.m_GuildMemberListWindow.m_GuildRequestList[m_RejectionUserID].gameObject);
                scene.m_GuildMemberListWindow.m_GuildRequestList.Remove(m_RejectionUserID);
                scene.m_GuildMemberListWindow.m_RequestGrid.repositionNow = true;
                scene.m_GuildMemberListWindow.m_RequestGrid.Reposition();
            }
        }
        else
        {
            window.setDataTextOnly("確認", GuildDef.TEXT[14]);
        }
        window.openWindow();
        scene.hideCircleLoading();
    }


    /// <summary>
    /// If the card belongs to the viewer, the viewer's own profile is loaded; otherwise the
    /// member's profile is loaded by ID. Then the OK sound plays and the scene changes to the
    /// profile scene.
    /// </summary>
    private void eventLongTap()
    {
        if (m_MemberData.m_ConvertUserID == AppMgr.userData.userID)
        {
            ProfileMgr.setMyData();
        }
        else
        {
            ProfileMgr.setUserData(m_MemberData.m_ConvertUserID);
        }

        GuildMgr scene = (GuildMgr)AppMgr.getSceneBaseManager();
        scene.objSound.PlaySE(SurfDef.SE.BUTTON_OK);
        scene.changeScene(SurfDef.Scene.SCENE_PROFILE);
    }

    // 最終ログイン日で表示する文字を計算するメソッド
    private string caluculationLoginDateText(TimeSpan _span)
    {
        // Checks run in order: tutorial not cleared, over the day cap, whole days, whole hours,
        // then minutes. For example, 3 days 5 hours gives "3日前", 4 hours 10 minutes gives "4時間前",
        // and 25 minutes gives "25分前".
        string loginDateText = string.Empty;

        //チュートリアルが終わっていないなら「1分前」表示
        if (!TutorialMgr.Instance.isCleared())
        {
            // Until the tutorial is cleared, every card shows this fixed text whatever the real
            // login time.
            return "1分前";
        }

        if (_span.Days > FriendDef.FRIEND_MAX_LAST_LOGIN)
        {
            // Spans longer than FRIEND_MAX_LAST_LOGIN days are all shown as that cap followed by
            // the "or more days ago" text.
            loginDateText = FriendDef.FRIEND_MAX_LAST_LOGIN + "日以上前";
        }
        else if (_span.Days > 0)
        {
            loginDateText = _span.Days.ToString() + "日前";
        }
        else if (_span.Hours > 0)
        {
            loginDateText = _span.Hours.ToString() + "時間前";
        }
        else
        {
            loginDateText = _span.Minutes.ToString() + "分前";
            if (_span.Minutes < 0)
            {
                // Only a span of at least one whole negative minute (a login later than now)
                // reaches this text; a span of minus 30 seconds has Minutes equal to 0 and shows
                // "0分前".
                loginDateText = "1分以内";
            }
        }
        return loginDateText;
    }
}

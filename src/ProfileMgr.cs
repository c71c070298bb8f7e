/*
 * Drives a profile screen that shows either the local player's data or another player's data
 * fetched from the server, chosen by static state set before the scene loads. The static setters
 * record the profile type and target id. Start looks up the NGUI widgets, binds the left and right
 * buttons for that type, and fills the labels either from AppMgr or from a "profile/search" reply;
 * both paths end in setAssetBundleData, which loads the main memory texture and a Live2D leader
 * model. A sceneType/preSceneType pair tracks overlays such as friend battle preparation, team
 * selection, memory detail and the present box, so the back key and header can step out one level
 * at a time. Other handlers edit the name and message through an input popup, send greetings and
 * friend requests, and move to other scenes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene manager for the profile screen; many handlers here are bound to NGUI buttons by
/// method-name strings, so renaming such a method also means updating the string that names it.
/// </summary>
public class ProfileMgr : SceneMgr {
    /// <summary>
    /// One level of history only: most back transitions in eventReturnBeforeScene go to a fixed
    /// state, and only the present box case restores this value.
    /// </summary>
    private ProfileDef.SceneType preSceneType;			// 遷移元シーンタイプ
    /// <summary>
    /// Not static, so it starts at the enum's default value when the scene is created; it indexes
    /// ProfileDef.PROFILE_TITLE_TXT and PROFILE_EXPLANATORY_TXT, so those arrays need an entry for
    /// every state assigned here.
    /// </summary>
    private ProfileDef.SceneType sceneType;			// シーンタイプ

    private GameObject profileUserDataObj;		// ユーザーデータオブジェクト
    private ProfileDef.ProfileUI UI;

    private ProfileUserInput userInput;

    private GameObject resultWindowObj;
    /// <summary>
    /// Static so that it survives a scene reload: setUserData stores the target before changeScene,
    /// and the new instance reads it in Start. It is also sent as the "session_id" field in the
    /// name and message edit requests.
    /// </summary>
    private static int friendId = 0;
    /// <summary>
    /// Filled only by webCallBackOtherUI and later copied into the battle character level in
    /// tapBattleBtn.
    /// </summary>
    private static int friendLeaderCharaLv;

    private ProfileDef.MenuButton pushButtonType;

    /// <summary>
    /// Static and defaulting to MY; callers set it through setMyData or setUserData before loading
    /// this scene, and Start, setAssetBundleData and several tap handlers branch on it.
    /// </summary>
    private static ProfileDef.ProfileType profileType = ProfileDef.ProfileType.MY;			// プロフィールタイプ
    private WindowTweenScale CopyCompleateWindow;
    private UILabel emptyLabel;			// メインメモリが未設定の時のラベル

    public UIButton rightBtn;
    public UIButton leftBtn;
    public UIButton corkBtn;

    private GameObject searchResultPopUpObj;		// 生成した確認用ポップアップ
    private PopUpExplanatory resultPopUp;		// 申請完了ポップアップ
    private GreetingResultWindow greetingPopUp;		// 挨拶結果ポップアップ
    /// <summary>
    /// Stays at DateTime.MinValue until an other-user reply arrives; the greeting and
    /// friend-request popups display it.
    /// </summary>
    private DateTime friendLastloginDate = DateTime.MinValue;	// 最終ログイン日時
    public UIButton mainMemoryButton = null;
    public MemoryListDetail mainMemoryDetail = null;		// メインメモリー
    /// <summary>
    /// Starts as an empty instance so setAssetBundleData and createFullScreenPanel always have an
    /// object, even when no main memory was loaded.
    /// </summary>
    private MemoryData mainMemory = new MemoryData();
    /// <summary>
    /// Holds the message text the server rejected so that createPopUpInput can reopen the editor
    /// with it; cleared after an accepted change.
    /// </summary>
    private string messageTemp = string.Empty;        //  プロフィールメッセージ一時保存用(ステータス確認の為)
    private GameObject camera3D;

    public ABSprite SpecialIcon;        // 特別効果アイコン

    /// <summary>
    /// Read from the other-user reply and passed on as courtMemberPower when a friend battle is
    /// opened.
    /// </summary>
    private int courtMemberStatus = 0;  // 法廷員合計パワー数
    private MemoryRarityIconS rewardMemoryRarityIcon;

    public UIButton m_GuildBtn;        // ギルドボタン
    /// <summary>
    /// Zero means no guild; webCallBackOtherUI sets it and tapGuildBtn passes it to GuildMgr.
    /// </summary>
    private int m_GuildID = 0;      // ギルドID

    /// <summary>
    /// Plays the profile sub-tutorial only on the player's own profile and only when
    /// TutorialMgr.SetPass accepts it, then runs the base fade-in end to completion.
    /// </summary>
    protected override IEnumerator exeFadeInEnd()
    {
        // チュートリアル：マイプロフィール
		if(profileType == ProfileDef.ProfileType.MY && TutorialMgr.Instance.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.PROFILE))
        {
            // 婦警
            SubTutorial.Play(TutorialDef.SERIF_CAT.PROFILE, this, 20);
        }

        yield return StartCoroutine(base.exeFadeInEnd());
        yield return 0;
    }

	/// <summary>
	/// Runs the base Start first, then looks up every widget before initProfileDataLabel, because
	/// both fill paths write to these widgets. The loading indicator opened here is hidden by the
	/// CreateLive2D callback once the model is loaded.
	/// </summary>
	protected override void Start () {
        base.Start();

        LAppLive2DManager.Instance.SetTouchMode2D(true);

        openCircleLoading();
        // Every lookup below uses a fixed child path under the NGUI root, so renaming or moving a
        // child in the prefab breaks the matching line.
        profileUserDataObj = objNGUIRoot.transform.FindChild("Profile/UserData").gameObject;
        UI.id = profileUserDataObj.transform.FindChild("UserID/ValueLabel").GetComponent<UILabel>();
        UI.name = profileUserDataObj.transform.FindChild("UserName/NameLabel").GetComponent<UILabel>();
        UI.rank = profileUserDataObj.transform.FindChild("UserRank/RankLabel").GetComponent<UILabel>();
        UI.friendNum = profileUserDataObj.transform.FindChild("UserFriendCount/FriendLabel").GetComponent<UILabel>();
        UI.leagueRank = profileUserDataObj.transform.FindChild("LeagueClass/UserLeagueClass/RankingLabel").GetComponent<UILabel>();
        UI.leagueClass = profileUserDataObj.transform.FindChild("LeagueClass/UserLeagueClass/RankingSprite").GetComponent<UISprite>();
        UI.teamPower = profileUserDataObj.transform.FindChild("UserTeamPower/TeamPowerLabel").GetComponent<UILabel>();
        UI.teamBonds = profileUserDataObj.transform.FindChild("UserTeamLv/TeamLvLabel").GetComponent<UILabel>();
        UI.guildName = profileUserDataObj.transform.FindChild("GuildName/GuildLabel").GetComponent<UILabel>();
        UI.guildRank = profileUserDataObj.transform.FindChild("GuildRank/GuildRankLabel").GetComponent<UILabel>();
        UI.message = objNGUIRoot.transform.FindChild("Profile/UserMessage/MessageLabel").GetComponent<UILabel>();
        UI.mainMemoryTexture = objNGUIRoot.transform.FindChild("Profile/UserMainMemory/MemorySize/MemoryTexture").GetComponent<UITexture>();
        UI.mainMemorySkill = objNGUIRoot.transform.FindChild("Profile/UserMemorySkill/SkillLabel").GetComponent<UILabel>();
        UI.mainMemorySkillName = objNGUIRoot.transform.FindChild("Profile/UserMemorySkill/SkillTitleLabel").GetComponent<UILabel>();
        emptyLabel = objNGUIRoot.transform.FindChild("Profile/UserMainMemory/EmptyLabel").GetComponent<UILabel>();
        // The addition effect is created as a child of the memory texture; setMemoryData fills it,
        // and setAssetBundleData resizes it to match the texture.
        UI.additionEffect = AdditionEffect.createInstance(UI.mainMemoryTexture.transform);
		
        // Title and explanatory text are picked by casting sceneType to an int index, the same
        // pattern every header update in this class uses.
        header.setExplanatory(ProfileDef.PROFILE_EXPLANATORY_TXT[(int)sceneType]);
        header.setBackKey(eventReturnBeforeScene, ProfileDef.PROFILE_TITLE_TXT[(int)sceneType]);

        // ボタンラベル設定
        leftBtn.transform.FindChild("Label").GetComponent<UILabel>().text = ProfileDef.LEFT_BUTTON_LABEL[(int)profileType];
        // Button labels come from arrays indexed by profileType; for another user who is already a
        // friend, webCallBackOtherUI later replaces the right button's label and handler.
        rightBtn.transform.FindChild("Label").GetComponent<UILabel>().text = ProfileDef.RIGHT_BUTTON_LABEL[(int)profileType];
        leftBtn.transform.FindChild("ExplanatoryLabel").GetComponent<UILabel>().text = ProfileDef.LEFT_EXPLANATORY_BUTTON_LABEL[(int)profileType];

        CopyCompleateWindow = objNGUIRoot.transform.FindChild("CopyCompleteWindow").GetComponent<WindowTweenScale>();
        // Found by object name; Update, the present box handlers and eventReturnBeforeScene toggle
        // it.
        camera3D = GameObject.Find("3DCamera");

        // Set replaces any earlier click handlers on the present button, so only pushPresentBoxBtn
        // runs.
        EventDelegate.Set(header.presentBtn.onClick, pushPresentBoxBtn);    // プレゼント箱ボタン初期化
        header.presentBox.NoPresentPopUpCloseEvent = presentNoPopupCloseEvent;  // プレゼント箱が閉じる時のイベント登録
        // メインメモリーレアリティ初期化
        if (rewardMemoryRarityIcon == null)
        {
            // Created only if not yet present, so both fill paths can show or hide the same rarity
            // icon.
            rewardMemoryRarityIcon = MemoryRarityIconS.createInstance(transform, new Vector3(102, -265, 0));
        }

        // Called last because it writes to the widgets and the rarity icon set up above.
        initProfileDataLabel();
	}

    /// <summary>
    /// Checked every frame: once a scene change starts, the 3D camera is turned off, at most once,
    /// since later frames see it inactive.
    /// </summary>
    void Update()
    {
        if(isNextScene == true)
        {
            if(camera3D.activeSelf)
            {
                camera3D.SetActive(false);
            }
        }
    }

    /// <summary>
    /// プロフィールデータ初期化
    /// </summary>
    private void initProfileDataLabel()
    {
        // MY fills the labels straight away from local data; OTHER binds its handlers and waits
        // for the server reply in webCallBackOtherUI.
        switch (profileType)
        {
            // マイプロフィール
            case ProfileDef.ProfileType.MY:
                {
                    EventDelegate ed1 = new EventDelegate(this, "eventMyNameChange");
                    leftBtn.onClick.Add(ed1);
                    EventDelegate ed2 = new EventDelegate(this, "eventMyMessageChange");
                    // Add appends to whatever handlers the buttons already carry rather than
                    // replacing them.
                    rightBtn.onClick.Add(ed2);

                    setMyUIData();
                }
                break;
            // 他人プロフィール
            case ProfileDef.ProfileType.OTHER:
                {
                    EventDelegate ed1 = new EventDelegate(this, "eventFriendHello");
                    leftBtn.onClick.Add(ed1);
                    EventDelegate ed2 = new EventDelegate(this, "eventFriendConnect");
                    rightBtn.onClick.Add(ed2);

                    WWWForm form = new WWWForm();
                    form.AddField("search_id", friendId);
                    // The reply is handled by webCallBackOtherUI, which fills every label and then
                    // starts the asset loading.
                    webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "profile/search", webCallBackOtherUI, form);
                }
                break;
        }
    }

    /// <summary>
    /// 自プロフィールかどうか
    /// </summary>
    /// <returns>設定されているタイプ</returns>
    public static ProfileDef.ProfileType getNowProfType()
    {
        return profileType;
    }

    /// <summary>
    /// プロフィールに表示するユーザーIDを取得
    /// </summary>
    /// <returns>設定されているユーザーID</returns>
    public static int getfriendCharacterID()
    {
        return friendId;
    }

    /// <summary>
    /// 自プロフィール設定
    /// </summary>
    public static void setMyData()
    {
        profileType = ProfileDef.ProfileType.MY;
    }

    /// <summary>
    /// 指定プロフィール設定
    /// </summary>
    /// <param name="_userId">ユーザーID</param>
    public static void setUserData(int _userId)
    {
        // Passing the player's own id switches to MY and leaves friendId unchanged, so opening
        // one's own profile through this path shows local data instead of a server lookup.
        if (_userId == AppMgr.userData.userID)
        {
            setMyData();
            return;
        }

        profileType = ProfileDef.ProfileType.OTHER;
        friendId = _userId;
    }

    /// <summary>
    /// プロフィール画面(自分)設定
    /// </summary>
    private void setMyUIData()
    {
        // The id is zero-padded to nine digits, e.g. 42 becomes "000000042"; later code calls
        // int.Parse on this label text to get the number back.
        UI.id.text = AppMgr.userData.userID.ToString("000000000");
        UI.name.text = AppMgr.userData.userName;
        UI.rank.text = AppMgr.userData.rank.ToString();
        UI.friendNum.text = AppMgr.userData.nowFriend.ToString() + "/" + AppMgr.userData.maxFriend.ToString();
        // The rank is formatted first and then compared with the formatted zero, so the test works
        // whatever LEAGUE_RANK_FORMAT contains; on a match the same format is filled with "-".
        UI.leagueRank.text = string.Format(LeagueDef.LEAGUE_RANK_FORMAT, AppMgr.userData.leagueRank);
        // 順位が0の時、"-"表記にする
        if (UI.leagueRank.text == string.Format(LeagueDef.LEAGUE_RANK_FORMAT, 0))
        {
            UI.leagueRank.text = string.Format(LeagueDef.LEAGUE_RANK_FORMAT, "-");
        }

        // 区分
        UI.leagueClass.spriteName = getRankingSpriteName(AppMgr.userData.leagueClass);

        // リーダー表示する法令娘を取得
        UI.leaderChara = AppMgr.charaDataList[AppMgr.userData.leaderCharaID];
        // leaderMasterID is the value the greeting and friend popups use; for the own profile the
        // Live2D asset name comes from leaderChara instead.
        UI.leaderMasterID = UI.leaderChara.masterCharaId;

        // ギルド参加ステータス未取得状態
        m_GuildID = 0;
        // The guild button is hidden on the own profile, and tapGuildBtn ignores that profile type
        // as well.
        m_GuildBtn.gameObject.SetActive(false);
        
        // 現在設定されているチームの結絆(最大HP + 攻撃力 + 防御力)を出す
        foreach (TeamData teamData in AppMgr.teamDataList)
        {
            // メインチームから求めるよ
            if (teamData.teamNo == AppMgr.userData.mainTeamNo)
            {
                // calcTotalStatus must run before teamStatus is read; only the main team is used,
                // and if no team matches mainTeamNo the two labels keep their prefab text.
                teamData.calcTotalStatus();

                UI.teamPower.text = teamData.teamStatus.totalPower.ToString();  // チーム総合力
                UI.teamBonds.text = teamData.teamStatus.totalBonds.ToString();  // チーム結絆値

                break;
            }
        }

        // マイメモリー
        CharaData leaderChara = null;
        // -1 marks that there is no memory; setAssetBundleData only loads a texture when this is
        // above zero, so when there is no memory it shows the empty label.
        UI.mainMemoryMasterID = -1;
        if (AppMgr.charaDataList.TryGetValue(AppMgr.userData.leaderCharaID, out leaderChara))
        {
            MemoryData memoryData = null;

            if (leaderChara.MemoryIDList.Count >= 1)
            {
                // 見た目は1つ目を使用する
                memoryData = AppMgr.memoryDataList[leaderChara.MemoryIDList[0]];
                setMemoryData(memoryData);
                // From here mainMemory refers to the entry held in AppMgr.memoryDataList, which
                // updateMainMemory later looks up again by userMemoryID.
                mainMemory = memoryData;
            }
            else
            {
                // メインメモリー未初期化
                rewardMemoryRarityIcon.gameObject.SetActive(false);
                // Disabling the UIButton component stops taps on the main memory, so the detail
                // window cannot open without data.
                mainMemoryButton.enabled = false;
            }
        }

        UI.message.text = AppMgr.userData.profileMessage;
        // The message passes through Utility.checkMessageText before the empty check below, so a
        // message that the check reduces to nothing also triggers the server call.
        UI.message.text = Utility.checkMessageText(UI.message.text);

		// メッセージ未設定の場合は、サーバーで禁止ワードのチェックを行う
		if (UI.message.text == string.Empty)
		{
			openCircleLoading();
			// The web client is fetched again before this request; the reply goes to
			// webCallBackcheckDefultMessage, which hides the loading indicator.
			webClient = WebClient.GetComponent();

			WWWForm form = new WWWForm();
			form.AddField("session_id", friendId);
			form.AddField("free_word", UI.message.text);
			webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "profile/wordedit", webCallBackcheckDefultMessage, form);
		}
      
        // ギルド情報(名称と順位)
        setGuildInfo(AppMgr.userData.m_GuildID);

        // Started right away, without waiting for the word check or the guild request, which
        // finish on their own.
        StartCoroutine(setAssetBundleData());
    }

    /// <summary>
    /// A null "check_info" means the server accepted the text; its "after_free_word" then replaces
    /// both the label and the stored profile message. Any other reply leaves the label as it was,
    /// and the loading indicator is hidden in every case.
    /// </summary>
    void webCallBackcheckDefultMessage(string text)
    {
        Dictionary<string, object> Dict = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;

        if (Dict["check_info"] == null)
        {
            UI.message.text = (string)Dict["after_free_word"];
            AppMgr.userData.profileMessage = UI.message.text;
        }

        hideCircleLoading();
    }

    /// <summary>
    /// プロフィール画面(他人)
    /// </summary>
    public void webCallBackOtherUI(string text)
    {
        // MiniJSON gives integers as long, so every number goes through Convert.ToInt32; a missing
        // key among those read here without a check throws from the dictionary indexer.
        Dictionary<string, object> Dict = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;

        UI.id.text = Convert.ToInt32(Dict["user_id"]).ToString("000000000");
        UI.name.text = (string)Dict["name"];
        UI.rank.text = Convert.ToInt32(Dict["lv"]).ToString();
        UI.leagueRank.text = string.Format(LeagueDef.LEAGUE_RANK_FORMAT, Convert.ToInt32(Dict["league_rank"]));

        // 順位が0の時、"-"表記にする
        if (UI.leagueRank.text == string.Format(LeagueDef.LEAGUE_RANK_FORMAT, 0))
        {
            UI.leagueRank.text = string.Format(LeagueDef.LEAGUE_RANK_FORMAT, "-");
        }

        // 区分
        UI.leagueClass.spriteName = getRankingSpriteName(Convert.ToInt32(Dict["league_class"]));

        UI.teamPower.text = Convert.ToInt32(Dict["total_param"]).ToString();
        UI.teamBonds.text = Convert.ToInt32(Dict["total_bonds"]).ToString();
        UI.friendNum.text = Convert.ToInt32(Dict["friend_now"]).ToString() + "/" + Convert.ToInt32(Dict["friend_max"]).ToString();
        UI.leaderMasterID = Convert.ToInt32(Dict["master_chara_id"]);
        UI.leaderDressID = Convert.ToInt32(Dict["dress_id"]);
        UI.message.text = (string)Dict["free_word"];
        // Convert.ToDateTime parses the server's string with the current culture.
        friendLastloginDate = Convert.ToDateTime(Dict["last_login_date"]);
        friendLeaderCharaLv = Convert.ToInt32(Dict["leader_chara_lv"]);
        courtMemberStatus = Convert.ToInt32(Dict["court_member_total_param"]);

        m_GuildID = 0;
        // "guild_id" is optional: without it the id stays 0, the guild button is hidden and
        // setGuildInfo shows "未所属" and "-".
        if (Dict.ContainsKey("guild_id"))
        {
            m_GuildID = Convert.ToInt32(Dict["guild_id"]);
        }

        bool guildButtonActive = m_GuildID > 0 ? true : false;
        m_GuildBtn.gameObject.SetActive(guildButtonActive);
        setGuildInfo(m_GuildID);

        // ユーザー毎の法令娘メモリー
        UI.mainMemoryMasterID = -1;
        if (Dict["main_memory_data"] != null)
        {
            IDictionary memoryData = (IDictionary)Dict["main_memory_data"];
            // setRewardJsonData fills the base memory fields first; the assignments below then set
            // level, experience and addition values from the same object.
            mainMemory.setRewardJsonData(memoryData);
            mainMemory.memoryStatus.lv = Convert.ToInt32(memoryData["lv"]);
            mainMemory.memoryStatus.lvMax = Convert.ToInt32(memoryData["max_lv"]);
            mainMemory.evolCount = Convert.ToInt32(memoryData["evol_count"]);                 // 進化素材
            mainMemory.exp = Convert.ToInt32(memoryData["exp"]);
            mainMemory.nextExp = Convert.ToInt32(memoryData["next_exp"]);

            // メモリーデータ追加効果
            mainMemory.addition = Convert.ToInt32(memoryData["addition"]);        // どの効果なのか
            mainMemory.additionLV = Convert.ToInt32(memoryData["addition_lv"]);                        // 子供と孫で解放レベルが違うため

            setMemoryData(mainMemory);

            // setMemoryData has already run, but a non-positive master id also left
            // mainMemoryMasterID at or below zero, so setAssetBundleData shows the empty label
            // instead of a texture.
            if(mainMemory.masterMemoryID <= 0)
            {
                // メインメモリー未初期化
                rewardMemoryRarityIcon.gameObject.SetActive(false);
                mainMemoryButton.enabled = false;
            }
        }
         else
         {
             // メインメモリー未初期化
             rewardMemoryRarityIcon.gameObject.SetActive(false);
             mainMemoryButton.enabled = false;
         }

         // フレンド
         if (Convert.ToBoolean(Dict["friend_flag"]))
         {
             // Clear drops the eventFriendConnect handler added in initProfileDataLabel, so for an
             // existing friend the right button opens a friend battle instead of a friend request.
             rightBtn.onClick.Clear();
             rightBtn.transform.FindChild("Label").GetComponent<UILabel>().text = "対戦";
             rightBtn.transform.FindChild("ExplanatoryLabel").GetComponent<UILabel>().text = ProfileDef.RIGHT_EXPLANATORY_BUTTON_LABEL;
             EventDelegate.Add(rightBtn.onClick, new EventDelegate(this, "tapBattleBtn"));
         }

        // 挨拶済み
        if (Convert.ToBoolean(Dict["greeted_flag"]))
        {
            // Only the look changes here: the button turns gray and loses its explanatory text,
            // and the same handling follows a greeting sent from this screen.
            leftBtn.setBtnColorInChild(Color.gray);
            leftBtn.transform.FindChild("ExplanatoryLabel").GetComponent<UILabel>().text = string.Empty;
        }

        // Started only after all fields are set, because it reads the master and dress ids and the
        // main memory filled above.
        StartCoroutine(setAssetBundleData());
    }

    /// <summary>
    /// ギルド情報設定
    /// </summary>
    private void setGuildInfo(int guildID)
    {
        // A positive id sends a "guild/top" request handled by webCallBackGuildTop; zero or below
        // fills fixed text without a request.
        if(guildID > 0)
        {
            WWWForm form = new WWWForm();
            form.AddField("guild_id", guildID);
            webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "guild/top", webCallBackGuildTop, form);
        }
        else
        {
            UI.guildName.text = "未所属";
            UI.guildRank.text = "-";
        }
    }

    /// <summary>
    /// ギルド情報受信
    /// </summary>
    private void webCallBackGuildTop(string text)
    {
        // Each key is optional; a missing name or rank leaves that label empty.
        Dictionary<string, object> Dict = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;

        // ギルド名称
        string wkGuildName = string.Empty;
        if(Dict.ContainsKey("name"))
        {
            wkGuildName = (string)Dict["name"];
        }
        UI.guildName.text = wkGuildName;

        // ギルド順位
        string wkGuildRank = string.Empty;
        if(Dict.ContainsKey("rank"))
        {
            wkGuildRank = (string)Dict["rank"];
        }
        UI.guildRank.text = wkGuildRank;
    }

    /// <summary>
    /// メモリデータ設定
    /// </summary>
    /// <param name="memoryData">メモリデータ</param>
    private void setMemoryData(MemoryData memoryData)
    {
        // Fills the rarity icon, skill name, skill text with BBCode removed, and the addition
        // effect at the S size from one memory record.
        rewardMemoryRarityIcon.setRarity(memoryData.rarity, true);
        UI.mainMemorySkillName.text = memoryData.skillData.skillName;
        UI.mainMemorySkill.text = LabelNumberLimit.RemoveBBCode(memoryData.skillData.skillExplnatory);
        // This id decides in setAssetBundleData whether a texture is loaded or the empty label is
        // shown.
        UI.mainMemoryMasterID = memoryData.masterMemoryID;

        UI.additionEffect.setData(memoryData,AdditionEffect.MemorySizeType.S,true);
    }

    /// <summary>
    /// アセットバンドルからデータのセット
    /// </summary>
    private IEnumerator setAssetBundleData()
    {
        // The special-effect icon starts hidden and is shown only when a memory texture loads and
        // its specialEffectText is not empty.
        SpecialIcon.gameObject.SetActive(false);

        // メインメモリー
        if (UI.mainMemoryMasterID > 0)
        {
            ASSET memoryAsset = new ASSET();
            // The instance created on the line above is replaced by the packaged asset for the
            // S-size memory icon.
            memoryAsset = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_S, mainMemory);

            // ロードする前にアセスト確認
            yield return StartCoroutine(Utility.texture2DSetUITexture(UI.mainMemoryTexture, memoryAsset,true,true));

            // Runs after the texture coroutine has finished, so the effect takes the size of the
            // loaded texture.
            UI.additionEffect.changeTexSize(UI.mainMemoryTexture);
            emptyLabel.gameObject.SetActive(false);

            // 特別効果
            if(mainMemory.specialEffectText != string.Empty)
            {
                SpecialIcon.MakePixelPerfect();
                SpecialIcon.gameObject.SetActive(true);
            }
        }
        else
        {
            emptyLabel.gameObject.SetActive(true);
        }

        // 法令娘
        if (profileType == ProfileDef.ProfileType.MY)
        {
            // The own profile takes its asset name from the leader CharaData; another user's name
            // is built from ids sent by the server.
            UI.live2dAsset = Utility.packageAssetData(
                AssetBundleDef.BundleNameType.LIVE_2D,
                UI.leaderChara.GetLive2DAssetName()); 
        }
        else
        {
            string assetName;
            if (UI.leaderDressID != 0)
            {
                // Both ids are padded to three digits: master 7 with dress 12 gives "007_012",
                // while dress 0 gives just "007".
                assetName = UI.leaderMasterID.ToString("000") + "_" + UI.leaderDressID.ToString("000");
            }
            else
            {
                assetName = UI.leaderMasterID.ToString("000");
            }

            UI.live2dAsset = Utility.packageAssetData(AssetBundleDef.BundleNameType.LIVE_2D, assetName);
        }

        // Started without yielding, so this coroutine ends while the model is still downloading;
        // the CreateLive2D callback hides the loading indicator.
        StartCoroutine(CreateLive2D(UI.live2dAsset, "live2D000"));
    }

    /// <summary>
    /// プロフィールのランキング区分アイコン変更
    /// </summary>
    private string getRankingSpriteName(int _rank)
    {
        // 未データ
        if (AppMgr.userData.leagueStatus == LeagueDef.JoinStatus.NONE)
        {
            // The join status checked is the local player's, even when the class being formatted
            // belongs to another user.
            return "rank_00";
        }

        // Valid classes are 0 to 5: class 3 gives "rank_03", while 6 or -1 is logged as an error
        // and shown as "rank_00".
        if ((5 < _rank)
            || (_rank < 0)
            )
        {
            // 不正なデータはノーマルにしてエラー出力
            AppMgr.DebugLog(SurfDef.DebugLogType.ERROR,
                            "Unknown Server Data：[league_class] = " + _rank.ToString());
            return "rank_00";
        }

        return "rank_0" + _rank.ToString();
    }

    /// <summary>
    /// 自分のユーザー名変更
    /// </summary>
    private void eventMyNameChange()
    {
        // pushButtonType records which field the popup edits; createPopUpInput and
        // eventCheckInputText both switch on it.
        pushButtonType = ProfileDef.MenuButton.LEFT;
        createPopUpInput();
    }

    /// <summary>
    /// 自分のメッセージ変更
    /// </summary>
    private void eventMyMessageChange()
    {
        pushButtonType = ProfileDef.MenuButton.RIGHT;
        createPopUpInput();
    }
    /// <summary>
    /// プロフィールID コピー
    /// </summary>
    public void eventMyIDCopyBtn()
    {
        // Copies the zero-padded id string exactly as displayed.
        Utility.setClipBoard(UI.id.text);
        CopyCompleateWindow.openWindow();
    }

    /// <summary>
    /// プロフィールID コピー閉じる
    /// </summary>
    public void eventCloseBtn()
    {
        CopyCompleateWindow.closeWindow();
    }

    /// <summary>
    /// 入力ポップアップ生成
    /// </summary>
    private void createPopUpInput()
    {
        EventDelegate okEvent = new EventDelegate(this, "eventCheckInputText");
        EventDelegate cancelEvent = new EventDelegate(this, "eventMyPopUpCancel");
        // A new input popup is created on every tap, with OK and cancel bound by method name.
        userInput = ProfileUserInput.createInstance(objNGUIRoot.transform, okEvent, cancelEvent);

        switch (pushButtonType)
        {
            // 名前
            case ProfileDef.MenuButton.LEFT:
                userInput.setInfoInputType(ProfileDef.InputPopUpType.INPUT_RENAME);
                userInput.setInfoLabel(ProfileDef.InputPopUpType.INPUT_RENAME, UI.name.text);
                break;
            // メッセージ
            case ProfileDef.MenuButton.RIGHT:
                userInput.setInfoInputType(ProfileDef.InputPopUpType.INPUT_MESSAGE_4_LINES);
                userInput.setInfoLabel(ProfileDef.InputPopUpType.INPUT_MESSAGE_4_LINES, UI.message.text);
                // After a rejected message, the editor reopens with the rejected text instead of
                // the current message.
                if (messageTemp != string.Empty)
                {
                    userInput.setInputText(messageTemp);
                }
                break;
        }
    }

    /// <summary>
    /// ステータス取得＆変更（入力内容にエラーがないか）
    /// </summary>
    private void eventCheckInputText()
    {
        // Input equal to the current label closes the popup without a request; otherwise the
        // filtered text is sent and the matching callback closes the popup.
        switch (pushButtonType)
        {
            // 名前
            case ProfileDef.MenuButton.LEFT:
                if (UI.name.text != userInput.getInputText())
                {
                    openCircleLoading();
                    string sendText = userInput.getInputText();
                    sendText = Utility.checkMessageText(sendText);     //無視する禁止記号を削除
                    webClient = WebClient.GetComponent();
                    WWWForm form = new WWWForm();
                    form.AddField("session_id", friendId);
                    form.AddField("name", sendText);
                    // The reply goes to webCallBackChangeNameResult, which hides the loading
                    // indicator.
                    webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "profile/nameedit", webCallBackChangeNameResult, form);
                }
                else
                {
                    userInput.popUpClose();

                }
                break;
            // メッセージ
            case ProfileDef.MenuButton.RIGHT:
                if (UI.message.text != userInput.getInputText())
                {
                    openCircleLoading();
                    // Called on the popup before its text is read and sent.
                    userInput.caluculationMessageLabel();
                    string sendText = userInput.getInputText();
                    sendText = Utility.checkMessageText(sendText);     //無視する禁止記号を削除
                    webClient = WebClient.GetComponent();
                    WWWForm form = new WWWForm();
                    form.AddField("session_id", friendId);
                    form.AddField("free_word", sendText);
                    webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "profile/wordedit", webCallBackChangeMessageResult, form);
                }
                else
                {
                    userInput.popUpClose();
                }
                break;
        }
    }

    /// <summary>
    /// A non-null "check_info" is the server's rejection text, shown in a one-button popup;
    /// otherwise the label and header name are set from the popup's input. The input popup is
    /// closed either way.
    /// </summary>
    public void webCallBackChangeNameResult(string text)
    {
        Dictionary<string, object> Dict = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;

        hideCircleLoading();

        if (Dict["check_info"] != null)
        {
            // 変更失敗ポップアップ
            resultWindowObj = Instantiate(Resources.Load("Prefab/Common/PopUpWindow")) as GameObject;
            resultWindowObj.transform.parent = objNGUIRoot.transform;
            resultWindowObj.transform.localScale = Vector3.one;
            resultWindowObj.transform.FindChild("Window/OKBtn").gameObject.transform.localPosition = new Vector3(0f, -184.7f, 0f);
            resultWindowObj.transform.FindChild("Window/OKBtn").gameObject.AddComponent<BackButton>();
            resultWindowObj.transform.FindChild("Window/CancelBtn").gameObject.SetActive(false);
            resultWindowObj.transform.FindChild("Window/ExplanatoryLabel").GetComponent<UILabel>().text = (string)Dict["check_info"];
            resultWindowObj.transform.FindChild("Window/TitleLabel").gameObject.SetActive(true);
            resultWindowObj.transform.FindChild("Window/TitleLabel").GetComponent<UILabel>().text = "確認";
            // OK runs eventNoChangeOk, which plays the window's closing tween and then destroys
            // it.
            EventDelegate.Set(resultWindowObj.transform.FindChild("Window/OKBtn").GetComponent<UIButton>().onClick, eventNoChangeOk);
        }
        else
        {
            UI.name.text = userInput.getInputText();
            header.setUserName(UI.name.text);
        }

        // ウィンドウを閉じる
        userInput.popUpClose();
    }

    /// <summary>
    /// メッセージ変更結果
    /// </summary>
    /// <param name="text">変更結果返答</param>
    public void webCallBackChangeMessageResult(string text)
    {
        Dictionary<string, object> Dict = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;

        hideCircleLoading();

        if (Dict["check_info"] != null)
        {
            // 変更失敗ポップアップ
            resultWindowObj = Instantiate(Resources.Load("Prefab/Common/PopUpWindow")) as GameObject;
            resultWindowObj.transform.parent = objNGUIRoot.transform;
            resultWindowObj.transform.localScale = Vector3.one;
            resultWindowObj.transform.FindChild("Window/OKBtn").gameObject.transform.localPosition = new Vector3(0, -184.7f, 0);
            resultWindowObj.transform.FindChild("Window/OKBtn").gameObject.AddComponent<BackButton>();
            resultWindowObj.transform.FindChild("Window/CancelBtn").gameObject.SetActive(false);
            resultWindowObj.transform.FindChild("Window/ExplanatoryLabel").GetComponent<UILabel>().text = (string)Dict["check_info"];
            resultWindowObj.transform.FindChild("Window/TitleLabel").gameObject.SetActive(true);
            resultWindowObj.transform.FindChild("Window/TitleLabel").GetComponent<UILabel>().text = "確認";


            // The rejected text is kept so the next message edit starts from it.
            messageTemp = userInput.getInputText();

            EventDelegate.Set(resultWindowObj.transform.FindChild("Window/OKBtn").GetComponent<UIButton>().onClick, eventNoChangeOk);
        }
        else
        {
            // The label shows the server's "after_free_word", which may differ from what was
            // typed, and the stored profile message is updated to match.
            UI.message.text = (string)Dict["after_free_word"];
            AppMgr.userData.profileMessage = UI.message.text;

            messageTemp = string.Empty;
        }

        // ウィンドウを閉じる
        userInput.popUpClose();
    }

    /// <summary>
    /// 入力ウィンドウを消す
    /// </summary>
    private void eventMyPopUpCancel()
    {
        userInput.popUpClose();
    }

    /// <summary>
    /// 変更なしポップアップＯＫボタン
    /// </summary>
    private void eventNoChangeOk()
    {
        // The finish handler is set before the reverse tween starts, so the popup is destroyed
        // only after the closing animation; Set replaces any earlier finish handler.
        EventDelegate.Set(resultWindowObj.transform.FindChild("Window").GetComponent<TweenScale>().onFinished, eventResultWindowDelete);
        resultWindowObj.transform.FindChild("Window").GetComponent<TweenScale>().PlayReverse();
    }


    /// <summary>
    /// 挨拶ボタン押下時
    /// </summary>
    private void eventFriendHello()
    {
        WWWForm form = new WWWForm();
        form.AddField("friend_id", friendId);
        // The reply goes to webCallBackGreeting, which also hides the loading indicator opened
        // below.
        webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "friend/greeting", webCallBackGreeting, form);

        // ロック
        openCircleLoading();
    }

    /// <summary>
    /// Builds a greeting result popup from the server's "result_message" and the labels already
    /// shown, then grays the greet button.
    /// </summary>
    public void webCallBackGreeting(string text)
    {
        Dictionary<string, object> Dict = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
        // ポップアップ
        greetingPopUp = Instantiate(Resources.Load<GreetingResultWindow>("Prefab/Friend/GreetingResultWindow"));
        greetingPopUp.transform.parent = objNGUIRoot.transform;
        greetingPopUp.transform.localScale = Vector3.one;
        greetingPopUp.transform.localPosition = Vector3.zero;
        UIPanel objPanel = greetingPopUp.gameObject.AddComponent<UIPanel>();
        // The popup panel gets depth 50 and the character icon panel below gets 51, so the icon
        // draws above the popup.
        objPanel.depth = 50;

        // データ解析
        // LvとBattleIDの変更
        CharaData workChara = new CharaData();

        // Only the master id is set on this temporary CharaData; it exists just to drive the icon.
        workChara.masterCharaId = UI.leaderMasterID;

        UIPanel friendIconPanel = greetingPopUp.transform.FindChild("Window/FriendIcon/CharacterIcon").gameObject.transform.GetComponent<UIPanel>();
        CharacterIcon charaIcon = CharacterIcon.createCharacterIcon(friendIconPanel.transform);
        charaIcon.changeCharaInfo(workChara);
        charaIcon.updateView();
        friendIconPanel.depth = 51;

        FriendDef.FriendData friendData = new FriendDef.FriendData();
        // The labels are parsed back to numbers: "000000042" gives 42.
        friendData.playerID = int.Parse(UI.id.text);
        friendData.playerName = UI.name.text;
        friendData.rank = int.Parse(UI.rank.text);
        friendData.lastLogin = friendLastloginDate;
        friendData.mainChara = charaIcon;

        greetingPopUp.setInfo(friendData, (string)Dict["result_message"]);

        // 色替え
        leftBtn.setBtnColorInChild(Color.gray);
        leftBtn.transform.FindChild("ExplanatoryLabel").GetComponent<UILabel>().text = string.Empty;

        hideCircleLoading();
    }

    /// <summary>
    /// フレンド申請ボタン押下時のイベント
    /// </summary>
    private void eventFriendConnect()
    {
        // The popup must exist before its buttons can be bound, and binding after creation
        // replaces whatever handlers the prefab held.
        createFriendApplyPopUp();
        EventDelegate.Set(searchResultPopUpObj.transform.FindChild("Hit/HitAppBtn").GetComponent<UIButton>().onClick, eventFriendConnectSend);
        EventDelegate.Set(searchResultPopUpObj.transform.FindChild("Hit/HitCloseBtn").GetComponent<UIButton>().onClick, closeFriendSearchPopUp);
    }

    private void eventFriendConnectSend()
    {
        // The confirm popup starts closing before the request goes out; the reply is handled by
        // webCallBackApply.
        closeFriendSearchPopUp();

        // フレンド申請送信
        openCircleLoading();
        WWWForm form = new WWWForm();
        form.AddField("friend_id", friendId);
        webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "friend/search/approach", webCallBackApply, form);
    }

    /// <summary>
    /// ポップアップ結果発行
    /// </summary>
    /// <param name="text">結果内容</param>
    public void webCallBackApply(string text)
    {
        Dictionary<string, object> Dict = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;

        hideCircleLoading();

        // Shows the server's result message; its close button calls closeResultPopUp by name.
        resultPopUp = PopUpExplanatory.createPopUpExplanatory(objNGUIRoot.transform);
        resultPopUp.setDataTextOnly("確認",
            (string)Dict["result_message"]);
        resultPopUp.setCloseBtn(this, "closeResultPopUp");
    }

    /// <summary>
    /// フレンド申請のポップアップ生成
    /// </summary>
    private void createFriendApplyPopUp()
    {
        // Any earlier popup is destroyed first, so at most one confirm popup is tracked in
        // searchResultPopUpObj.
        deleteFriendSearchPopUp();

        searchResultPopUpObj = Instantiate(Resources.Load("Prefab/Friend/SearchResult")) as GameObject;
        searchResultPopUpObj.transform.parent = objNGUIRoot.transform;
        // Sets the world position, not the local one, after parenting to the NGUI root.
        searchResultPopUpObj.transform.position = new Vector3(0f, 0f, 0f);
        searchResultPopUpObj.transform.localScale = new Vector3(1f, 1f, 1f);
        searchResultPopUpObj.transform.FindChild("Filter").gameObject.SetActive(true);
        UIPanel objPanel = searchResultPopUpObj.AddComponent<UIPanel>();
        objPanel.depth = 50;

        FriendIcon friend = searchResultPopUpObj.transform.FindChild("Hit/FriendIcon").GetComponent<FriendIcon>();
        // The popup's friend card is filled from the labels already on screen, parsed back to
        // numbers.
        friend.SetProfileData(int.Parse(UI.id.text), int.Parse(UI.rank.text), UI.name.text);
        friend.updateData();
        friend.setCharaFaceIcon(UI.leaderMasterID);
        friend.setDateTimeView(friendLastloginDate);
    }

    /// <summary>
    /// 確認用ポップアップを消す
    /// </summary>
    private void closeFriendSearchPopUp()
    {
        TweenScale objTs = searchResultPopUpObj.GetComponent<TweenScale>();
        // The popup is destroyed by deleteFriendSearchPopUp when the reverse tween ends.
        EventDelegate.Set(objTs.onFinished, deleteFriendSearchPopUp);
        objTs.PlayReverse();
    }

    /// <summary>
    /// 確認用ポップアップを削除
    /// </summary>
    private void deleteFriendSearchPopUp()
    {
        // Uses Unity's null check, so an object that was already destroyed is skipped.
        if (searchResultPopUpObj != null)
        {
            Destroy(searchResultPopUpObj);
        }
    }

    /// <summary>
    /// ポップアップ結果ポップアップを削除
    /// </summary>
    private void eventResultWindowDelete()
    {
		Destroy(resultWindowObj);
    }

    /// <summary>
    /// Reply to "battle/supportlist": fills the friend window from "chara_list", hides the loading
    /// indicator and runs battlePrep.activeCollider.
    /// </summary>
    public void openBattlePrep(string text)
    {
        Dictionary<string, object> Dict = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;

        battlePrep.createFriendWindow((IList)Dict["chara_list"]);
        hideCircleLoading();
        StartCoroutine(battlePrep.activeCollider());
    }

    /// <summary>
    /// プロフィールから編成画面へのイベント
    /// </summary>
    /// <param name="obj">選ばれたフレンドアイコン</param>
    public void tapBattlePrepFriend(FriendIcon obj)
    {
        // Ignored while battlePrep is switching, for example after eventlongTapCharaList marked
        // it.
        if (!battlePrep.isChanging)
        {
            preSceneType = sceneType;
            sceneType = ProfileDef.SceneType.BATTLE_PREP_TEAM;
            battlePrep.openTeam();

            // これから出される編成の選択チームを現在選んでいるチームに選ぶ
            int pageCount = 0;

            // pageCount ends as the index of the main team in teamDataList, e.g. the third entry
            // gives page 2; if no team matches, setPage is not called.
            foreach (TeamData team in AppMgr.teamDataList)
            {
                if (team.teamNo == AppMgr.userData.mainTeamNo)
                {
                    battlePrep.setPage(pageCount);
                    break;
                }

                pageCount++;
            }

            // Only the icon and the player id parsed from the label carry data; the other
            // arguments are zero.
            battlePrep.setBattleData(obj, 0, 0, 0, int.Parse(UI.id.text), 0, 0);

            header.startBackKey(ProfileDef.PROFILE_TITLE_TXT[(int)sceneType]);
            header.setExplanatory(ProfileDef.PROFILE_EXPLANATORY_TXT[(int)sceneType]);
        }
    }

    /// <summary>
    /// １つ前のシーン遷移時のイベント
    /// </summary>
    private void eventReturnBeforeScene()
    {
        // Steps back one overlay: TOP leaves the scene, the battle and memory detail states move
        // down one fixed level, and the present box restores the saved state and header text.
        // Every case but TOP and the present box falls through to the header update below.
        switch (sceneType)
        {
            // ２の戦闘準備から遷移
            case ProfileDef.SceneType.TOP:
                backScene();
                return;
            // ３のチーム編成から遷移
            case ProfileDef.SceneType.BATTLE_PREP_FRIEND:
                preSceneType = sceneType;
                sceneType = ProfileDef.SceneType.TOP;
                battlePrep.closeWindow();
                break;
            case ProfileDef.SceneType.BATTLE_PREP_TEAM:
                preSceneType = sceneType;
                sceneType = ProfileDef.SceneType.BATTLE_PREP_FRIEND;
                battlePrep.backTeam();
                break;
            // メインメモリー詳細
            case ProfileDef.SceneType.MAIN_MEMORY_DETAIL:
                preSceneType = sceneType;
                sceneType = ProfileDef.SceneType.TOP;
                if (mainMemoryDetail != null)
                {
                    mainMemoryDetail.closeWindow();
                }
                break;
            // プレゼントボックス
            case ProfileDef.SceneType.PRESENT_BOX:
                // Restores whatever state the present box was opened from, turns the camera back
                // on and refreshes the main memory.
                sceneType = preSceneType;
                camera3D.SetActive(true);
                updateMainMemory();
                header.startBackKey(ProfileDef.PROFILE_TITLE_TXT[(int)sceneType]);
                header.setExplanatory(header.preExplanatoryText);
                return;     // ヘッダー更新行かない 
        }

        header.startBackKey(ProfileDef.PROFILE_TITLE_TXT[(int)sceneType]);
        header.setExplanatory(ProfileDef.PROFILE_EXPLANATORY_TXT[(int)sceneType]);
    }

    /// <summary>
    /// The hardware back key follows the same path as the header's back button.
    /// </summary>
    public override void tapBackKeyMgr()
    {
        eventReturnBeforeScene();
    }

    /// <summary>
    /// フレンドリストのイベント
    /// </summary>
    /// <param name="charaIcon">選ばれたアイコン</param>
    public void eventlongTapCharaList(FriendIcon charaIcon)
    {
        // Marks battlePrep as switching so tapBattlePrepFriend ignores taps, then stores the
        // target and reloads this scene, whose new instance reads the static target in Start.
        if (battlePrep != null)
        {
            battlePrep.isChanging = true;
        }
        setUserData(charaIcon.getFriendId());
        objSound.PlaySE(SurfDef.SE.BUTTON_OK);
        changeScene(SurfDef.Scene.SCENE_PROFILE);
    }
    /// <summary>
    /// 戦闘敵リストのイベント
    /// </summary>
     /// <param name="charaIcon">選ばれたアイコン</param>
    public void eventlongTapEnemyIcon(CharacterIcon charaIcon)
    {
        // Same flow as the friend list, taking the id from the enemy icon.
        setUserData(charaIcon.userId);
        objSound.PlaySE(SurfDef.SE.BUTTON_OK);
        changeScene(SurfDef.Scene.SCENE_PROFILE);
    }


    /// <summary>
    /// 2Dを生成する
    /// </summary>
    /// <returns>The live2D.</returns>
    /// <param name="_assetData">Asset data.</param>
    /// <param name="_objName">Object name.</param>
    public IEnumerator CreateLive2D(ASSET _assetData, string _objName)
    {
        // Downloads the model and parents an instance to the NGUI root at the fixed Live2D
        // position. A null result unloads the bundle and starts the same coroutine again on
        // AssetLoader, repeating until an object arrives.
        yield return AssetLoader.Instance.DownloadCoroutine<GameObject>(_assetData.bundleName, _assetData.name,
        (obj) =>
        {
            GameObject _default = obj;
            if (_default != null)
            {
                GameObject _createObject = GameObject.Instantiate<GameObject>(_default);
                _createObject.transform.parent = objNGUIRoot.transform;
                _createObject.transform.localPosition = ProfileDef.LIVE2D_POSITION;
                _createObject.name = _objName;
                // The renderer's material is switched to the "UI/Default" shader.
                _createObject.GetComponent<Renderer>().material.shader = Shader.Find("UI/Default");
            }
            else
            {
                AssetBundleManager.UnloadAssetBundle(_assetData.bundleName);
                AssetLoader.Instance.StartCoroutine(CreateLive2D(_assetData, _objName));
            }
            // Both branches hide the loading indicator and clear isNextLoading, including the
            // retry branch.
            hideCircleLoading();
            isNextLoading = false;
        }
        );
    }
    private void closeResultPopUp()
    {
        if (resultPopUp.gameObject != null)
        {
            Destroy(resultPopUp.gameObject);
        }
    }

    /// <summary>
    /// バトルボタンを押したとき
    /// </summary>
    public void tapBattleBtn()
    {
        // Enters the friend battle state; battlePrep is created on first use and reactivated
        // afterwards, and the header follows the new state.
        preSceneType = sceneType;
        sceneType = ProfileDef.SceneType.BATTLE_PREP_FRIEND;

        if (battlePrep == null)
        {
            // フレンド対戦用ウィンドウ初期化
            battlePrep = BattlePreparation.createInstance(objNGUIRoot.transform);
        }
        else
        {
            battlePrep.gameObject.SetActive(true);
        }

        FriendDef.FriendData friendData = new FriendDef.FriendData();
        // The opponent data is rebuilt from the labels, e.g. a power label of "12345" gives 12345.
        friendData.totalPower = int.Parse(UI.teamPower.text);
        friendData.lastLogin = friendLastloginDate;
        friendData.rank = int.Parse(UI.rank.text);
        friendData.playerName = UI.name.text;
        friendData.playerID = int.Parse(UI.id.text);
        friendData.courtMemberPower = courtMemberStatus;
        CharaData battleChara = new CharaData();
        battleChara.masterCharaId = UI.leaderMasterID;
        battleChara.totalStatus.lv = friendLeaderCharaLv;

        battlePrep.openWindowFriendBattle(friendData, battleChara);

        // The support list is requested only when battlePrep has no friend list yet;
        // openBattlePrep handles the reply.
        if (!battlePrep.getFriendListExist())
        {
            // フレンドリストを取得
            WWWForm form = new WWWForm();
            // The flag is sent as 1.
            form.AddField("friend_battle_flag", 1/*TRUE*/);
            openCircleLoading();
            webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "battle/supportlist", openBattlePrep, form);
        }

        header.startBackKey(ProfileDef.PROFILE_TITLE_TXT[(int)sceneType]);
        header.setExplanatory(ProfileDef.PROFILE_EXPLANATORY_TXT[(int)sceneType]);
    }

    /// <summary>
    /// 画像の表示のためにクラスを指定
    /// </summary>
    public void tapMemoryBoradBtn()
    {
        // 他人表示
        if (getNowProfType() != ProfileDef.ProfileType.MY)
        {
            // Set only for another user's profile; the own profile leaves
            // MemoryBoardMgr.atherUserId untouched before the scene change.
            MemoryBoardMgr.atherUserId = long.Parse(UI.id.text);
        }
        changeScene(SurfDef.Scene.SCENE_MEMORY_BOARD);
    }
    /// <summary>
    /// Enters the memory detail state, destroys any earlier detail window and opens a new one on
    /// mainMemory; the addition list is expanded only on the own profile.
    /// </summary>
    public void createFullScreenPanel()
    {
        preSceneType = sceneType;
        sceneType = ProfileDef.SceneType.MAIN_MEMORY_DETAIL;
        header.startBackKey(ProfileDef.PROFILE_TITLE_TXT[(int)sceneType]);
        // Add attaches tapMenuBtn to the header's menu button on each call of this method.
        EventDelegate.Add(header.menuBtn.onClick, tapMenuBtn);

        if (mainMemoryDetail != null)
        {
            Destroy(mainMemoryDetail.gameObject);
        }

        // フレンドから見たときはAdditionを展開しない
        bool activeExAdditionList = getNowProfType() == ProfileDef.ProfileType.MY ? true : false;

        mainMemoryDetail = MemoryListDetail.createInstance(objNGUIRoot.transform, MemoryDef.DETAIL_WINDOW_CREATE_POSITION, activeExAdditionList);
        mainMemoryDetail.gameObject.SetActive(true);
        mainMemoryDetail.setDetailData(mainMemory, false/*使用できないモードに*/, false/*募集画面選択モードに*/,true);

        mainMemoryDetail.openWindow();
    }

    /// <summary>
    /// Points the header's chart reference at the current detail window's chart and hides that
    /// chart.
    /// </summary>
    private void tapMenuBtn()
    {
        if (header.memoryDetailChart != null)
        {
            header.memoryDetailChart = null;
        }

        header.memoryDetailChart = mainMemoryDetail.memoryStatus.getChart();
        header.memoryDetailChart.gameObject.SetActive(false);
    }

    /// <summary>
    /// プレゼントボックスを開く
    /// </summary>
    private void pushPresentBoxBtn()
    {
        // シーンタイプの変更
        header.preExplanatoryText = header.explanatoryLabel.text;
        // The current explanatory text is saved before the box opens, so both ways back can
        // restore it.
        header.presentBox.openWindow();
        preSceneType = sceneType;
        sceneType = ProfileDef.SceneType.PRESENT_BOX;

        // カメラの非表示
        camera3D.SetActive(false);
    }

    /// <summary>
    /// プレゼントボックス　中身が空だった時のイベント
    /// </summary>
    private void presentNoPopupCloseEvent()
    {
        // Runs when the present box closes with nothing in it: it updates the balloon, closes the
        // window, restores the previous state and header text, and shows the camera again.
        header.presentBox.updateBalloon();  // プレゼントボタンにバルーンを付けるか

        // プレゼントボックスを閉じる
        header.presentBox.closePresnetWindow();
        // シーンタイプの変更
        sceneType = preSceneType;
        // テキスト変更
        header.startBackKey(ProfileDef.PROFILE_TITLE_TXT[(int)sceneType]);
        header.setExplanatory(header.preExplanatoryText);
        //カメラの表示
        camera3D.SetActive(true);
        // Same refresh as leaving the present box by the back key.
        updateMainMemory();
    }

    /// <summary>
    /// メインメモリーの更新
    /// </summary>
    private void updateMainMemory()
    {
        // Does nothing until a detail window has been created.
        if (mainMemoryDetail == null)
        {
            return;
        }

        MemoryData memoryData;
        // Looks up mainMemory by userMemoryID; when found, the stored entry replaces it and an
        // active detail window is refilled with it.
        if (AppMgr.memoryDataList.TryGetValue(mainMemory.userMemoryID, out memoryData))
        {
            mainMemory = memoryData;

            if (mainMemoryDetail.gameObject.activeSelf)
            {
                mainMemoryDetail.setDetailData(mainMemory, false/*使用できないモードに*/, false/*募集画面選択モードに*/,true);
            }
        }
    }

    /// <summary>
    /// ギルドボタンをタップされたとき　ユーザーの所属ギルド詳細へ遷移
    /// </summary>
    public void tapGuildBtn()
    {
        // Only another user's profile moves to the guild scene, with that user's guild id.
        if (getNowProfType() != ProfileDef.ProfileType.MY)
        {
            // 表示ギルドをセットして遷移
            GuildMgr.m_OtherGuildID = m_GuildID;
            changeScene(SurfDef.Scene.SCENE_GUILD);
        }
    }
}

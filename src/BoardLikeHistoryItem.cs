/*
 * Builds and drives one row of a like-history list. Create instantiates the prefab under a parent
 * and copies the server values into public fields. It greys out the friend button when the row is
 * the signed-in user or an existing friend, then calls OnValidate to push the fields into the
 * labels and sprite. Tap handlers either open the profile or memory board scene for the row's
 * user, or send greeting and friend requests whose web callbacks show the server's message. After
 * a greeting, the callback asks parentWindow to set greetingFlag on every row with the same user
 * id, so each matching row refreshes through OnValidate.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoardLikeHistoryItem : MonoBehaviour
{

    private const string RANK_SUFFIX = "位"; // ランク表記用サフィックス
    /// <summary>
    /// Assigned by BoardLikeHistoryWindow after Create; when it is null, webCallBackGreeting
    /// updates only this row's button.
    /// </summary>
    public BoardLikeHistoryWindow parentWindow;
    public UILabel nameLabel;
    public UILabel playerRankLabel;
    public UILabel likeCountLabel;
    public UILabel dateLabel;
    public ABSprite charaSprite;
    public UISprite friendIcon;
    public UIButton friendButton;
    /// <summary>
    /// Tinted gray by Create when the friend button is disabled; nothing here sets them back to
    /// white.
    /// </summary>
    public UIWidget[] friendColors;
    public UIButton greetingButton;
    /// <summary>
    /// Recoloured on every OnValidate: gray while greetingFlag is set, white otherwise.
    /// </summary>
    public UIWidget[] greetingColors;
    [Space]
    public string playerName;
    public int playerRank;
    public int likeCount;
    public System.DateTime date;
    public System.DateTime lastDate;
    public int masterCharaId;
    public long userId;
    public bool friendFlag;
    /// <summary>
    /// True when the greeting was already sent or the row is the signed-in user; OnValidate turns
    /// the greeting button off while it is set.
    /// </summary>
    public bool greetingFlag;

    //--------------------------------
    // 生成
    //--------------------------------
    public static BoardLikeHistoryItem Create(Transform Parent, string userId, string userName,
        int userRank, int likeCount, int masterCharaId, bool greetingFlag, bool isFriend, System.DateTime createDate, System.DateTime lastDate)
    {
        // 生成&親設定
        BoardLikeHistoryItem instance =
            Instantiate(Resources.Load<BoardLikeHistoryItem>("Prefab/Board/Dynamic/BoardLikeHistoryItem"));
        // Scale, position and rotation are reset after parenting, so the row sits at the parent's
        // local origin at unit size until the grid lays it out.
        instance.transform.parent = Parent;
        instance.transform.localScale = Vector3.one;
        
        // TDの初期化
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localRotation = Quaternion.identity;

        // データの設定
        instance.userId = long.Parse(userId);
        instance.playerName = userName;
        instance.playerRank = userRank;
        instance.likeCount = likeCount;
        instance.masterCharaId = masterCharaId;
        instance.friendFlag = isFriend;
        // The signed-in user's own row counts as already greeted, so its greeting button starts
        // disabled.
        instance.greetingFlag = greetingFlag || (AppMgr.userData.userID == int.Parse(userId));
        instance.date = createDate;
        instance.lastDate = lastDate;

        // Turning off both the UIButton and its BoxCollider stops taps and press feedback; the
        // gray tint shows that state.
        if(AppMgr.userData.userID == instance.userId || instance.friendFlag)
        {
            instance.friendButton.enabled = false;
            instance.friendButton.GetComponent<BoxCollider>().enabled = false;
            foreach(UIWidget widget in instance.friendColors)
            {
                widget.color = Color.gray;
            }
        }

        // OnValidate is also Unity's inspector callback; calling it here pushes the fields just
        // set into the labels and sprite.
        instance.OnValidate();

        return instance;
    }
    //--------------------------------
    // 変更
    //--------------------------------
    public void OnValidate()
    {
        // 表示の更新
        nameLabel.text = playerName;
        // Rank and like count are shown as plain numbers, with no suffix or cap.
        playerRankLabel.text = playerRank.ToString();
        likeCountLabel.text = likeCount.ToString();
        dateLabel.text = date.ToString("yyyy/MM/dd HH:mm:ss");

        // The sprite name is the character id zero-padded to three digits, e.g. 7 becomes "007"
        // and 123 stays "123"; MakePixelPerfect then resizes the sprite to that image's native
        // size.
        charaSprite.spriteName = masterCharaId.ToString("d3");
        charaSprite.MakePixelPerfect();

        this.friendIcon.gameObject.SetActive(friendFlag);

        // Both branches set the button state explicitly, so the row can switch either way whenever
        // the flag changes and OnValidate runs again.
        if (greetingFlag)
        {
            this.greetingButton.enabled = false;
            this.greetingButton.GetComponent<BoxCollider>().enabled = false;
            foreach (UIWidget widget in greetingColors)
            {
                widget.color = Color.gray;
            }
        }
        else
        {
            this.greetingButton.enabled = true;
            this.greetingButton.GetComponent<BoxCollider>().enabled = true;
            foreach (UIWidget widget in greetingColors)
            {
                widget.color = Color.white;
            }
        }
    }

    //--------------------------------
    // アイテム長押し 
    //--------------------------------
    public void longTapItem()
    {
        // Picks which profile data to load before the scene change; another user's id is cast to
        // int for ProfileMgr.
        if (this.userId == AppMgr.userData.userID)
        {
            ProfileMgr.setMyData();
        }
        else
        {
            ProfileMgr.setUserData((int)this.userId);
        }
        
        SceneMgr mgr = AppMgr.getSceneBaseManager();
        mgr.objSound.PlaySE(SurfDef.SE.BUTTON_OK, true);
        mgr.changeScene(SurfDef.Scene.SCENE_PROFILE);
    }

    public void tapBoardButton()
    {
        // Pushes the board owner currently shown, tagged HISTORY, before atherUserId is
        // overwritten, so that earlier state stays on the stack.
        MemoryBoardMgr.sceneHistory.Push(new MemoryBoardMgr.HistoryData(MemoryBoardMgr.atherUserId, MemoryBoardMgr.SCENE_TYPE.HISTORY));
        if (this.userId != AppMgr.userData.userID)
        {
            MemoryBoardMgr.atherUserId = this.userId;
        }
        else
        {
            // -1 is stored in place of the id when the row belongs to the signed-in user.
            MemoryBoardMgr.atherUserId = -1;
        }

        AppMgr.getSceneBaseManager().changeScene(SurfDef.Scene.SCENE_MEMORY_BOARD);
    }

    public void tapGreeting()
    {
        WWWForm form = new WWWForm();
        form.AddField("friend_id", userId.ToString());
        // The loading indicator opens once the call is issued and closes in webCallBackGreeting.
        AppMgr.getSceneBaseManager().webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "friend/greeting", webCallBackGreeting, form);
        AppMgr.getSceneBaseManager().openCircleLoading();
    }

    public void webCallBackGreeting(string text)
    {
        var dic = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
        // Shows result_message from the response in an OK box whose button only hides the box.
        var msg = MessageBox.Create(AppMgr.getSceneBaseManager().objNGUIRoot.transform, MessageBoxDef.MessageBoxType.OK, (string)dic["result_message"], "確認", true);
        msg.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, new EventDelegate.Callback(() => { msg.hideAnimation(); }));
        // The button is greyed and disabled whatever the message says; the parent window's refresh
        // below also turns off the collider.
        this.greetingButton.setBtnColorInChild(Color.gray, true);
        this.greetingButton.enabled = false;

        // どこから呼ばれたかを判断（今ウィンドウで操作したか）
        if(this.parentWindow)
            this.parentWindow.setGreetingFlag(this.userId);

        AppMgr.getSceneBaseManager().hideCircleLoading();
    }

    //--------------------------------
    // フレンド
    //--------------------------------

    private void createFriendApplyPopUp()
    {
        // Builds a confirm popup from the friend search prefab under the NGUI root. The apply
        // button sends the request, and both buttons play the scale tween in reverse and destroy
        // the popup when it ends.
        GameObject sceneResPopUpObj = Instantiate(Resources.Load("Prefab/Friend/SearchResult")) as GameObject;

        // 親設定
        sceneResPopUpObj.transform.parent = AppMgr.getSceneBaseManager().objNGUIRoot.transform;
        // This sets the world position, not localPosition, so the popup is placed at the world
        // origin.
        sceneResPopUpObj.transform.position = Vector3.zero;
        sceneResPopUpObj.transform.localScale = Vector3.one;

        // ボタンイベント
        sceneResPopUpObj.transform.FindChild("Filter").gameObject.SetActive(true);

        // 申請ボタン処理
        EventDelegate.Set(sceneResPopUpObj.transform.FindChild("Hit/HitAppBtn").GetComponent<UIButton>().onClick,
            new EventDelegate.Callback(() => {
                eventFriendConnectSend();

                TweenScale ts = sceneResPopUpObj.GetComponent<TweenScale>();

                // TweenScale終了時コールバック
                EventDelegate.Set(ts.onFinished, new EventDelegate.Callback(() => { Destroy(sceneResPopUpObj.gameObject); }));
                ts.PlayReverse();
            }));

        // 閉じるボタン処理
        EventDelegate.Set(sceneResPopUpObj.transform.FindChild("Hit/HitCloseBtn").GetComponent<UIButton>().onClick,
            new EventDelegate.Callback(() => {
                TweenScale ts = sceneResPopUpObj.GetComponent<TweenScale>();

                // TweenScale終了時コールバック
                EventDelegate.Set(ts.onFinished, new EventDelegate.Callback(() => { Destroy(sceneResPopUpObj.gameObject); }));
                ts.PlayReverse();
            }));

        // The popup gets its own UIPanel at depth 50, added at runtime.
        UIPanel panel = sceneResPopUpObj.AddComponent<UIPanel>();
        panel.depth = 50;

        FriendIcon friendIcon = sceneResPopUpObj.transform.FindChild("Hit/FriendIcon").GetComponent<FriendIcon>();
        // Fills the popup's icon from this row's fields; userId is cast to int here.
        friendIcon.SetProfileData((int)userId, playerRank, playerName);
        friendIcon.updateData();
        friendIcon.setCharaFaceIcon(masterCharaId);
        friendIcon.setDateTimeView(this.lastDate);
    }

    //--------------------------------
    // フレンドボタンタップ
    //--------------------------------
    public void tapFriendButton()
    {
        createFriendApplyPopUp();
    }

    private void eventFriendConnectSend()
    {
        AppMgr.getSceneBaseManager().openCircleLoading();

        // タッチしたユーザのidを送信
        WWWForm form = new WWWForm();
        form.AddField("friend_id", userId.ToString());
        // This request goes through WebClient.GetComponent(), not the scene manager's webClient
        // used by tapGreeting.
        WebClient.GetComponent().callWebApi(AppMgr.GetWebServerApiAddr() + "friend/search/approach", webCallBackApply, form);
    }

    public void webCallBackApply(string text)
    {
        var dic = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;

        AppMgr.getSceneBaseManager().hideCircleLoading();
        // The loading indicator is already hidden when the result box appears.
        var mb = MessageBox.Create(AppMgr.getSceneBaseManager().objNGUIRoot.transform, MessageBoxDef.MessageBoxType.OK, (string)dic["result_message"], "確認", true);
        mb.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, new EventDelegate.Callback(() => { mb.hideAnimation(); }));
    }
}

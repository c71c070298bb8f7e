/*
 * Drives a screen for moving an account to another device, in two modes chosen in Start by whether
 * a header exists. With a header, the user confirms and asks the server for a code, then sees it
 * beside their nine-digit user ID and can mail or copy both. Without one, the user types a user ID
 * and code, which changeSubmit posts to changedevice/input; a hit opens a confirmation, and
 * confirming (after an extra prompt when moving between Android and iOS) posts getChangeForm to
 * changedevice/change, whose callback hands the returned IDs to TitleMgr and leads back to the
 * title. sceneType and preSceneType track the open overlay so backBtn and the header back key know
 * what to close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChangeDeviceMgr : SceneMgr
{
    /// <summary>
    /// Which field the shared text-input popup edits; set by openInputWindow, read by NameOKBtn,
    /// and its int value indexes INPUT_TYPE_LIMIT and CODE_TEXT.
    /// </summary>
    private ChangeDeviceDef.InputType inputType;

    // ----------------------選択シーン----------------------
    // ヘルプ
    private TweenPosition helpWindow;
    // ユーザーID確認
    private TweenPosition issueStartConfirm;
    // ユーザーID発行ウィンドウ
    private EventWindow issueWindow;
    // 機種変更情報入力ウィンドウ
    private EventWindow changeWindow;

    /// <summary>
    /// Only one earlier state is remembered, so each transition that sets it overwrites the last;
    /// the present-box paths restore from it, while the other back steps go straight to DEFAULT.
    /// </summary>
    private ChangeDeviceDef.SceneType preSceneType;
    /// <summary>
    /// Current overlay; its int value indexes BACK_KEY_NAME whenever the header back key is reset,
    /// so each enum value needs an entry there.
    /// </summary>
    private ChangeDeviceDef.SceneType sceneType;

    // ユーザーID発行ウィンドウ
    private UILabel codeCheckUserIDLabel;
    private UILabel codeCheckCodeLabel;
    // ユーザーID発行ウィンドウ

    // 機種変更情報入力ウィンドウ
    private UILabel inputUserIDLabel;
    private UILabel inputCodeLabel;
    // 機種変更情報入力ウィンドウ

    // 入力可能ウィンドウ
    private PopUpExplanatory inputWebResultWindow;
    private WindowTweenScale inputWindow;
    private UILabel inputWindowTitleLabel;
    private UILabel inputWindowTextLabel;
    private UIInput input;
    /// <summary>
    /// Live text of the input popup, kept by inputChange and copied to a label only by NameOKBtn,
    /// so cancelling leaves the label untouched.
    /// </summary>
    private String selectName;
    /// <summary>
    /// Created on the first copy and reused afterwards.
    /// </summary>
    private PopUpExplanatory copyOkWindow;

    // ----------------------選択シーン----------------------

    // ----------------------統合シーン----------------------
    // 最終確認
    private EventWindow changeStatusConfWindow;
    private UILabel changeStatusConfLabel;
    /// <summary>
    /// os_type of the account found by webCallBackCodeChange, compared with the running platform
    /// before the change request is sent.
    /// </summary>
    private SurfDef.PlatformType changeDataPlatform;
    // OS違いウィンドウ
    private EventWindow osChangeWindow;

    // 背景
    private UITexture BGWindowTexture;
    private UIPanel BGTitlePanel;
    private ABSprite commonBGSprite;
    /// <summary>
    /// user_id returned on a hit and later sent by getChangeForm; it stays 0 until a hit arrives.
    /// </summary>
    private int changeDataUserID;

    // ----------------------統合シーン----------------------

    protected override void Start()
    {
        base.Start();
       
        // These lookups rely on exact hierarchy paths; a renamed object makes FindChild return
        // null and the GetComponent call then throws.
        helpWindow = objNGUIRoot.transform.FindChild("ChangeDeviceObj/Window/Help").GetComponent<TweenPosition>();
        issueStartConfirm = objNGUIRoot.transform.FindChild("ChangeDeviceObj/Window/Issue/StartConfirmWindow").GetComponent<TweenPosition>();
        issueWindow = objNGUIRoot.transform.FindChild("ChangeDeviceObj/Window/Issue/IssueWindow").GetComponent<EventWindow>();

        codeCheckUserIDLabel = objNGUIRoot.transform.FindChild("ChangeDeviceObj/Window/Issue/IssueWindow/Window/UserIDBase/UserIDLabel").GetComponent<UILabel>();
        codeCheckCodeLabel = objNGUIRoot.transform.FindChild("ChangeDeviceObj/Window/Issue/IssueWindow/Window/CodeBase/CodeLabel").GetComponent<UILabel>();

        BGWindowTexture = objNGUIRoot.transform.FindChild("WindowTexture").GetComponent<UITexture>();

        commonBGSprite = objNGUIRoot.transform.FindChild("BGSprite").GetComponent<ABSprite>();
        BGTitlePanel = objNGUIRoot.transform.FindChild("BGTitlePanel").GetComponent<UIPanel>();

        // The header decides the mode: with it the code-issuing side is set up, without it the
        // code-entry side, and the fields each side assigns (changeWindow, the input labels,
        // inputWindow, the popups) stay null in the other mode.
        if (header != null)
        {
            // sceneType still holds its default value here, so this labels the back key for the
            // top level.
            header.setBackKey(new EventDelegate.Callback(this.backBtn), ChangeDeviceDef.BACK_KEY_NAME[(int)sceneType]);

            objNGUIRoot.transform.FindChild("ChangeDeviceObj/Window/Help/HelpMenu").gameObject.SetActive(true);

            // Help items are stacked top-down: each is placed at prePos, then prePos.y drops by
            // its height, so with a 60-high title and a 200-high label the second title lands at y
            // = -260.
            Vector3 prePos = new Vector3();
            UISprite element1 = objNGUIRoot.transform.FindChild("ChangeDeviceObj/Window/Help/HelpMenu/ScrollView/TitleProcess").GetComponent<UISprite>();
            element1.transform.localPosition = prePos;
            prePos.y += -element1.localSize.y;

            UILabel element2 = objNGUIRoot.transform.FindChild("ChangeDeviceObj/Window/Help/HelpMenu/ScrollView/ProcessLabel").GetComponent<UILabel>();
            element2.text = ChangeDeviceDef.HELP_PROCESS;
            element2.transform.localPosition = prePos;
            prePos.y += -element2.localSize.y;

            UISprite element3 = objNGUIRoot.transform.FindChild("ChangeDeviceObj/Window/Help/HelpMenu/ScrollView/TitlePoint").GetComponent<UISprite>();
            element3.transform.localPosition = prePos;
            prePos.y += -element3.localSize.y;

            UILabel element4 = objNGUIRoot.transform.FindChild("ChangeDeviceObj/Window/Help/HelpMenu/ScrollView/PointLabel").GetComponent<UILabel>();
            element4.text = ChangeDeviceDef.HELP_POINT;
            element4.transform.localPosition = prePos;
            objNGUIRoot.transform.FindChild("ChangeDeviceObj/CodeBtn/Label").GetComponent<UILabel>().text = ChangeDeviceDef.CODE_BTN_NAME[1];

            // d9 pads the ID to nine digits, e.g. 12345 becomes 000012345.
            codeCheckUserIDLabel.text = AppMgr.userData.userID.ToString("d9");
        }
        else
        {
            changeWindow = objNGUIRoot.transform.FindChild("ChangeDeviceObj/Window/Change/ChangeWindow").GetComponent<EventWindow>();
            inputUserIDLabel = changeWindow.transform.FindChild("Window/UserIDInputBtn/UserIDLabel").GetComponent<UILabel>();
            inputCodeLabel = changeWindow.transform.FindChild("Window/CodeInputBtn/CodeLabel").GetComponent<UILabel>();

            objNGUIRoot.transform.FindChild("ChangeDeviceObj/SceneBackBtn").gameObject.SetActive(true);

            objNGUIRoot.transform.FindChild("ChangeDeviceObj/CodeBtn/Label").GetComponent<UILabel>().text = ChangeDeviceDef.CODE_BTN_NAME[0];

            objNGUIRoot.transform.FindChild("ChangeDeviceObj/Window/Help/HelpTitle").gameObject.SetActive(true);

            Vector3 prePos = new Vector3();
            UISprite element1 = objNGUIRoot.transform.FindChild("ChangeDeviceObj/Window/Help/HelpTitle/ScrollView/TitleProcess").GetComponent<UISprite>();
            element1.transform.localPosition = prePos;
            prePos.y += -element1.localSize.y;

            UILabel element2 = objNGUIRoot.transform.FindChild("ChangeDeviceObj/Window/Help/HelpTitle/ScrollView/ProcessLabel").GetComponent<UILabel>();
            element2.text = ChangeDeviceDef.HELP_PROCESS;
            element2.transform.localPosition = prePos;
            prePos.y += -element2.localSize.y;

            UISprite element3 = objNGUIRoot.transform.FindChild("ChangeDeviceObj/Window/Help/HelpTitle/ScrollView/TitlePoint").GetComponent<UISprite>();
            element3.transform.localPosition = prePos;
            prePos.y += -element3.localSize.y;

            UILabel element4 = objNGUIRoot.transform.FindChild("ChangeDeviceObj/Window/Help/HelpTitle/ScrollView/PointLabel").GetComponent<UILabel>();
            element4.text = ChangeDeviceDef.HELP_POINT;
            element4.transform.localPosition = prePos;

            inputWindow = objNGUIRoot.transform.FindChild("ChangeDeviceObj/NameInput/PopUpUserInput").GetComponent<WindowTweenScale>();
            inputWindowTitleLabel = inputWindow.transform.FindChild("Window/TitleLabel").GetComponent<UILabel>();
            inputWindowTextLabel = inputWindow.transform.FindChild("Window/ExplanatoryLabel").GetComponent<UILabel>();
            input = objNGUIRoot.transform.FindChild("ChangeDeviceObj/NameInput/PopUpUserInput/Window/Input").GetComponent<UIInput>();

            // The result popup is built at runtime, wired to inputResultOkBtn by method name, then
            // hidden until a result needs showing.
            inputWebResultWindow = PopUpExplanatory.createPopUpExplanatory(objNGUIRoot.transform);
            inputWebResultWindow.setCloseBtn(this, "inputResultOkBtn");
            inputWebResultWindow.gameObject.SetActive(false);

            osChangeWindow = objNGUIRoot.transform.FindChild("ChangeDeviceObj/Window/OSChangeWindow").GetComponent<EventWindow>();

            changeStatusConfWindow = objNGUIRoot.transform.FindChild("ChangeDeviceObj/Window/ChangeFinalConfWindow").GetComponent<EventWindow>();
            changeStatusConfLabel = changeStatusConfWindow.transform.FindChild("Window/ExplanatoryLabel").GetComponent<UILabel>();

        }

        // Coming from the title, the title background is used and loading ends at once; otherwise
        // loading ends only when loadBGWindowTexture finishes.
        if (AppMgr.preScene == SurfDef.Scene.SCENE_TITLE)
        {
            commonBGSprite.gameObject.SetActive(false);
            BGTitlePanel.gameObject.SetActive(true);
            isNextLoading = false;
        }
        else
        {
            StartCoroutine(loadBGWindowTexture());
            BGTitlePanel.gameObject.SetActive(false);
        }
    }

    // 背景、ウィンドウテクスチャ
    private IEnumerator loadBGWindowTexture()
    {
        int bgTextureNo = 5;
        ASSET assetData = new ASSET();
        // bgTextureNo becomes the two-digit asset name 05 inside the BG bundle.
        assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.BG, bgTextureNo.ToString("d2"));
        yield return StartCoroutine(Utility.texture2DSetUITexture(BGWindowTexture, assetData, false));

        // The present-box hooks are attached only after the texture is set, and isNextLoading is
        // cleared last so the scene counts as loaded only then.
        EventDelegate.Set(header.presentBtn.onClick, pushPresentBoxBtn);
        header.presentBox.NoPresentPopUpCloseEvent = presentNoPopupCloseEvent;
        isNextLoading = false;
        yield return 0;
    }


    #region API_callBackMethod
    /**
     *  @brief  機種変更用のコード発行API
     *  @param  text HTTPアクセス結果 
     *  @return None
     */
    public void webCallBackCodeIssue(string text)
    {
        // Response from changedevice/issue; the code fills the label that MailBtn and CopyBtn read
        // later, and the window activated by IssueConfirmOKBtn is opened only now.
        Dictionary<string, object> json = (Dictionary<string, object>)MiniJSON.Json.Deserialize(text);
        codeCheckCodeLabel.text = (string)json["code"];
        issueWindow.openWindow();
        hideCircleLoading();
    }

    /**
    *  @brief  機種変更用のコード入力API
    *  @param  text HTTPアクセス結果 
    *  @return None
    */
    public void webCallBackCodeChange(string text)
    {
        // Response from changedevice/input, requested by changeSubmit.
        Dictionary<string, object> json = (Dictionary<string, object>)MiniJSON.Json.Deserialize(text);
        bool inspectFlg = Convert.ToBoolean(json["inspect_flag"]);
        // When inspect_flag is set, the other branch records serverUrlInspect and resends through
        // changeSubmit without hiding the loading indicator, which the resend opens again.
        if (!inspectFlg)
        {
            bool isresult = Convert.ToBoolean(json["hit_flag"]);
            if (isresult)
            {
                // These fields outlive the callback: ChangeStatusOKBtn checks the platform and
                // getChangeForm sends the user ID.
                changeDataUserID = Convert.ToInt32(json["user_id"]);
                String name = (string)json["name"];
                Int32 userLevel = Convert.ToInt32(json["rank"]);
                changeDataPlatform = (SurfDef.PlatformType)Convert.ToInt32(json["os_type"]);

                changeStatusConfWindow.gameObject.SetActive(true);
                // Shows the found account as nine-digit ID, name and rank so the user can check it
                // before committing.
                changeStatusConfLabel.text = String.Format(ChangeDeviceDef.CHANGE_CONF_STATUS_TXT, changeDataUserID.ToString("d9"), name, userLevel);
                changeWindow.closeWindow();
                changeStatusConfWindow.openWindow();
            }
            else
            {
                // No matching account: result message 0 in the reusable popup.
                inputWebResultWindow.gameObject.SetActive(true);
                inputWebResultWindow.setDataTextOnly(ChangeDeviceDef.RESULT_TITLE_TXT[0],
                    ChangeDeviceDef.RESULT_EXPLANATORY_TXT[0]);
                inputWebResultWindow.openWindow();
            }

            hideCircleLoading();

        }
        else
        {
            AppMgr.serverUrlInspect = (string)json["serverUrlInspect"];
            changeSubmit();
        }
    }

    /**
    *  @brief  機種変更実行API
    *  @param  text HTTPアクセス結果 
    *  @return None
    */
    public void webCallBackChangeResult(string text)
    {
        // Response from changedevice/change; the returned normal_id and user_id go to TitleMgr
        // before the completion popup is shown.
        Dictionary<string, object> json = (Dictionary<string, object>)MiniJSON.Json.Deserialize(text);

   
        TitleMgr.setNoramlIdAndUserId((String)json["normal_id"], Convert.ToInt32(json["user_id"]));

        PopUpExplanatory popWindow = PopUpExplanatory.createPopUpExplanatory(objNGUIRoot.transform);
        popWindow.setDataTextOnly(ChangeDeviceDef.RESULT_TITLE_TXT[1],
            ChangeDeviceDef.RESULT_EXPLANATORY_TXT[1]);
        // Closing this popup changes to the title scene, so the flow ends there.
        popWindow.setCloseBtn(this, "backTitleScene");
        popWindow.openWindow();

        // Both windows are closed because the request can come from either the confirmation or the
        // OS-change prompt.
        osChangeWindow.closeWindow();
        changeStatusConfWindow.closeWindow();

        hideCircleLoading();
    }

    #endregion

    /**
     *  @brief  戻るボタン（共通）
     *  @param  None
     *  @return None
     */
    public void backBtn()
    {
        // Each overlay unwinds one step: help and code screens go back to DEFAULT, the present box
        // returns to the saved state, and DEFAULT itself leaves the scene.
        switch (sceneType)
        {
            case ChangeDeviceDef.SceneType.DEFAULT:
            tapBackKeyMgr();
                break;
            case ChangeDeviceDef.SceneType.HELP:
                preSceneType = sceneType;
                sceneType = ChangeDeviceDef.SceneType.DEFAULT;
                helpWindow.PlayReverse();
                break;
            // CODE_CONF and CODE_CHECK unwind the same way, closing the issue window even when it
            // has not been opened yet.
            case ChangeDeviceDef.SceneType.CODE_CONF:
                preSceneType = sceneType;
                sceneType = ChangeDeviceDef.SceneType.DEFAULT;
                issueStartConfirm.PlayReverse();
                issueWindow.closeWindow();
                break;
            case ChangeDeviceDef.SceneType.CODE_CHECK:
                preSceneType = sceneType;
                sceneType = ChangeDeviceDef.SceneType.DEFAULT;
                issueStartConfirm.PlayReverse();
                issueWindow.closeWindow();
                break;
            case ChangeDeviceDef.SceneType.PRESENT_BOX:
                sceneType = preSceneType;
                header.hideExplanatory();
                break;
            default:
                break;
        }

        // After every step the back key is relabelled for the new state and restarted.
        if (header != null)
        {
            header.setBackKey(new EventDelegate.Callback(this.backBtn), ChangeDeviceDef.BACK_KEY_NAME[(int)sceneType]);
            header.startBackKey(ChangeDeviceDef.BACK_KEY_NAME[(int)sceneType]);
        }
    }

    public override void tapBackKeyMgr(){
        // Entered from the title, the scene goes back there; from anywhere else it goes to home.
        if (previousScene == SurfDef.Scene.SCENE_TITLE)
        {
            backScene(false);
        }
        else
        {
            changeScene(SurfDef.Scene.SCENE_HOME);
        }
    }


    /**
     *  @brief  webAPI登録結果ポップアップ - OKボタン
     *  @param  None
     *  @return None
     */
    public void inputResultOkBtn()
    {
        // The popup exists only in the code-entry mode, so calls without it are ignored.
        if (inputWebResultWindow == null)
        {
            return;
        }
        inputWebResultWindow.closeWindow();
    }

    /**
     *  @brief  コピーボタンのポップアップ - OKボタン
     *  @param  None
     *  @return None
     */
    public void copyOkBtn()
    {
        // copyOkWindow is created by CopyBtn before its close button can call this.
        copyOkWindow.closeWindow();
    }


    /**
     *  @brief  タイトルへ戻るボタン
     *  @param  None
     *  @return None
     */
    public void backTitleScene()
    {
        changeScene(SurfDef.Scene.SCENE_TITLE);
    }


    /**
     *  @brief  機種変更実行用フォーム作成
     *  @param  None
     *  @return 送信用フォーム（端末情報取得失敗時はnull）
     */
    public WWWForm getChangeForm()
    {
        // Builds the body for changedevice/change from this device's stored ID and device ID plus
        // the account and code chosen earlier.
        WWWForm loginform = new WWWForm();   // パラメータ送信用のフォームを生成

        //デバイスID取得
        String deviceId = TitleMgr.getDeviceId();

        // An empty device ID raises an error and returns null instead of a form.
        if (deviceId.Length <= 0)
        {
            StartCoroutine(AppMgr.SetError("端末情報取得失敗"));
            return null;
        }

        //デバイス種別
        SurfDef.PlatformType platformType = SurfDef.PlatformType.OTHER;
        // Platforms other than Android and iOS, such as the editor, report OTHER.
        if (Application.platform == RuntimePlatform.Android)
        {
            platformType = SurfDef.PlatformType.ANDROID;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            platformType = SurfDef.PlatformType.IOS;
        }

        loginform.AddField("normal_id_old", EncryptPlayerPrefs.GetString(SurfDef.PLAYER_PREFS_NAME[1])); //暗号化
        loginform.AddField("device_id_old", deviceId);
        loginform.AddField("os_type", (int)platformType);
        // changeDataUserID comes from the last hit in webCallBackCodeChange; the code is read back
        // from the input label.
        loginform.AddField("user_id", changeDataUserID);    // ※型指定注意
        loginform.AddField("code", inputCodeLabel.text);
        return loginform;
    }

    #region ボタンコールバックメソッド

    /**
      *  @brief 　ボタン押下
      *  @param  None
      *  @return None
      */
    public void tapBtn()
    {

        // Buttons are told apart by their GameObject name, so a renamed button falls to the
        // default case and does nothing.
        switch (UIButton.current.name)
        {
            // システムボタン
            case "SceneBackBtn":
                backBtn();
                break;
            case "MailBtn":
                // The recipient is empty; each part is escaped with EscapeDataString, so the
                // newline in the body is sent as %0A.
                string address = string.Empty;
                string body = string.Empty;
                body += "ユーザーID:" + AppMgr.userData.userID.ToString("d9");
                body += "\n機種変更コード：" + codeCheckCodeLabel.text;
                
                Application.OpenURL(
                    "mailto:" + System.Uri.EscapeDataString(address)
                    + "?subject=" + System.Uri.EscapeDataString(ChangeDeviceDef.MAIL_SUBJECT)
                    + "&body=" + System.Uri.EscapeDataString(body));
                break;
            // Copies the ID, a newline and the code both to the Unity clipboard and through
            // Utility.setClipBoard, then shows a notice popup built once and reused.
            case "CopyBtn":
                // PC   
                GUIUtility.systemCopyBuffer = AppMgr.userData.userID.ToString("d9") + "\n" + codeCheckCodeLabel.text;
                // Android
                Utility.setClipBoard(AppMgr.userData.userID.ToString("d9") + "\n" + codeCheckCodeLabel.text);
                if (copyOkWindow == null)
                {
                    copyOkWindow = PopUpExplanatory.createPopUpExplanatory(objNGUIRoot.transform);
                    copyOkWindow.setCloseBtn(this, "copyOkBtn");
                    copyOkWindow.setDataTextOnly(ChangeDeviceDef.RESULT_TITLE_TXT[2],
                        ChangeDeviceDef.RESULT_EXPLANATORY_TXT[2]);
                }
                copyOkWindow.gameObject.SetActive(true);
                copyOkWindow.openWindow();
                break;
            case "HelpBtn":
                // Saves the current state and relabels the back key before the help tween starts,
                // so back closes help.
                preSceneType = sceneType;
                sceneType = ChangeDeviceDef.SceneType.HELP;
                if (header != null)
                {
                    header.setBackKey(new EventDelegate.Callback(this.backBtn), ChangeDeviceDef.BACK_KEY_NAME[(int)sceneType]);
                }
                helpWindow.PlayForward();

                break;
            case "CodeBtn":
                // From the title, the code-entry window opens with the input and both labels
                // cleared; otherwise the issue confirmation opens.
                if (previousScene == SurfDef.Scene.SCENE_TITLE)
                {
                    changeWindow.gameObject.SetActive(true);
                    changeWindow.openWindow();
                    input.value = string.Empty;
                    inputUserIDLabel.text = string.Empty;
                    inputCodeLabel.text = string.Empty;
                }
                else
                {
                    preSceneType = sceneType;
                    sceneType = ChangeDeviceDef.SceneType.CODE_CONF;
                    if (header != null)
                    {
                        header.setBackKey(new EventDelegate.Callback(this.backBtn), ChangeDeviceDef.BACK_KEY_NAME[(int)sceneType]);
                    }
                    issueStartConfirm.gameObject.SetActive(true);
                    issueStartConfirm.PlayForward();                    
                }
                break;
            case "IssueConfirmOKBtn":
                preSceneType = sceneType;
                sceneType = ChangeDeviceDef.SceneType.CODE_CHECK;
                if (header != null)
                {
                    header.setBackKey(new EventDelegate.Callback(this.backBtn), ChangeDeviceDef.BACK_KEY_NAME[(int)sceneType]);
                }
                // The issue window is only activated here; webCallBackCodeIssue opens it once the
                // code arrives.
                issueWindow.gameObject.SetActive(true);

                // The issue request carries no fields of its own.
                WWWForm form = new WWWForm();
                webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "changedevice/issue", webCallBackCodeIssue, form);
                openCircleLoading(0.502f);
                break;
            case "ChangeCancelBtn":
                changeWindow.closeWindow();
                break;

            // 入力可能ウィンドウ
            case "NameOKBtn":
                // Copies the typed text to the label chosen by openInputWindow; other input types
                // are ignored.
                switch (inputType)
                {
                    case ChangeDeviceDef.InputType.USER_ID:
                        inputUserIDLabel.text = selectName;
                        break;
                    case ChangeDeviceDef.InputType.CODE:
                        inputCodeLabel.text = selectName;
                        break;
                    default:
                        break;
                }
                input.value = string.Empty;
                inputWindow.closeWindow();
                break;
            case "NameCancelBtn":
                inputWindow.closeWindow();
                break;

            case "ChangeStatusOKBtn":
                // Moving between Android and iOS needs the extra OS-change prompt, whose OK button
                // sends the same request; the same platform or OTHER posts at once.
                if ((Application.platform == RuntimePlatform.Android &&
                    changeDataPlatform == SurfDef.PlatformType.IOS)
                    || (Application.platform == RuntimePlatform.IPhonePlayer &&
                            changeDataPlatform == SurfDef.PlatformType.ANDROID))
                {
                    osChangeWindow.gameObject.SetActive(true);
                    osChangeWindow.openWindow();
                    break;
                }
                WWWForm form2 = getChangeForm();
                webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "changedevice/change", webCallBackChangeResult, form2);
                openCircleLoading(0.502f);
                break;
            case "ChangeStatusCancelBtn":
                changeStatusConfWindow.closeWindow();
                break;
            case "ChangeOSOKBtn":
                WWWForm form3 = getChangeForm();
                webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "changedevice/change", webCallBackChangeResult, form3);
                openCircleLoading(0.502f);
                break;
            case "ChangeOSCancelBtn":
                osChangeWindow.closeWindow();
                break;

            default:
                break;
        }
    }

    public void inputChange()
    {
        // Keeps selectName in step with the field while typing.
        selectName = UIInput.current.value;
    }

    public void openInputWindow()
    {
        // Seeding selectName from the current label means OK without edits keeps the old value; an
        // unknown button leaves inputType as it was.
        switch (UIButton.current.name)
        {
            case "UserIDInputBtn":
                inputType = ChangeDeviceDef.InputType.USER_ID;
                // User IDs accept only integers, codes any text.
                input.validation = UIInput.Validation.Integer;
                inputWindowTitleLabel.text = "ユーザーID入力";
                selectName = inputUserIDLabel.text;
                break;
            case "CodeInputBtn":
                inputType = ChangeDeviceDef.InputType.CODE;
                input.validation = UIInput.Validation.None;
                inputWindowTitleLabel.text = "機種変更コード入力";
                selectName = inputCodeLabel.text;
                break;
            default:
                break;
        }

        input.value = selectName;
        // inputType's int value picks the character limit and explanation, so both arrays need an
        // entry per type.
        input.characterLimit = ChangeDeviceDef.INPUT_TYPE_LIMIT[(int)inputType];
        inputWindowTextLabel.text = ChangeDeviceDef.CODE_TEXT[(int)inputType];
        inputWindow.openWindow();
    }

    public void changeSubmit()
    {
        int result;

        // A failed parse leaves 0, so empty, non-numeric or out-of-int-range text and 0 itself all
        // get result message 3, e.g. 12a gives 0 and is rejected.
        int.TryParse(inputUserIDLabel.text, out result);

        if (result == 0)
        {
            inputWebResultWindow.gameObject.SetActive(true);
            inputWebResultWindow.setDataTextOnly(ChangeDeviceDef.RESULT_TITLE_TXT[3],
                ChangeDeviceDef.RESULT_EXPLANATORY_TXT[3]);
            inputWebResultWindow.openWindow();
            return;
        }

        // An empty code gets result message 4.
        if (inputCodeLabel.text.Length <= 0)
        {
            inputWebResultWindow.gameObject.SetActive(true);
            inputWebResultWindow.setDataTextOnly(ChangeDeviceDef.RESULT_TITLE_TXT[4],
                ChangeDeviceDef.RESULT_EXPLANATORY_TXT[4]);
            inputWebResultWindow.openWindow();
            return;
        }


        //ユーザーIDが一緒
        if (EncryptPlayerPrefs.GetInt(SurfDef.PLAYER_PREFS_NAME[2]) > 0)
        {
            // A stored user ID above 0 that equals the entered one is rejected with message 5, so
            // the ID already saved in this device's prefs can't be entered.
            int playerPrefUserID = EncryptPlayerPrefs.GetInt(SurfDef.PLAYER_PREFS_NAME[2]) ;
            if (playerPrefUserID == result)
            {
                inputWebResultWindow.gameObject.SetActive(true);
                inputWebResultWindow.setDataTextOnly(ChangeDeviceDef.RESULT_TITLE_TXT[5],
                    ChangeDeviceDef.RESULT_EXPLANATORY_TXT[5]);
                inputWebResultWindow.openWindow();
                return;
            }
        }


        // Validated input goes to changedevice/input; webCallBackCodeChange handles the reply.
        WWWForm form = new WWWForm();
        form.AddField("app_ver", "1.5.0");                          // App Version
        form.AddField("user_id", result);                           //ユーザーID
        form.AddField("code", inputCodeLabel.text);                   //機種変更コード

        webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "changedevice/input", webCallBackCodeChange, form);
        openCircleLoading(0.502f);
    }
    #endregion

    /// <summary>
    /// Wired to the header's present button by loadBGWindowTexture; setting PRESENT_BOX lets
    /// backBtn close the box and return to the saved state.
    /// </summary>
    private void pushPresentBoxBtn()
    {
        header.presentBox.openWindow();
        preSceneType = sceneType;
        sceneType = ChangeDeviceDef.SceneType.PRESENT_BOX;
    }

    /// <summary>
    /// Restores the state saved by pushPresentBoxBtn and relabels the back key for it.
    /// </summary>
    private void presentNoPopupCloseEvent()
    {
        header.presentBox.updateBalloon();
        header.presentBox.closePresnetWindow();
        sceneType = preSceneType;
        header.startBackKey(ChangeDeviceDef.BACK_KEY_NAME[(int)sceneType]);
        header.hideExplanatory();
    }
}

/*
 * Runs the title scene from the first frame to the moment the player leaves it. Start sends a
 * prelogin request, and its callback prepares the title UI, clears the global data lists and
 * starts the coroutines that enable input. A tap on start then calls login, and webCallBackLogin
 * copies the server's master data, definitions and flags into static holders before handing off to
 * setLoginData. That coroutine reads the local script and asset lists, then runs the terms-consent
 * and account-choice prompts, and these reach setUserData. setUserData fills the player's data and
 * moves on to the asset download, tutorial or home scene. The fields initFlg and
 * titleAnimationFlag decide when taps are accepted. assetLoadFlg and assetLoadFlg_Tutorial carry
 * the asset-list results from setLoginData into setUserData, so those list checks must finish
 * first.
 */
using System.Collections;
using System.Collections.Generic;

using MiniJSON;

using UnityEngine;

/// <summary>
/// The title scene manager. It relies on the base SceneMgr for the NGUI root, fade, sound, the two
/// web clients, the loading circle and changeScene. Most parsers here are public static so other
/// scenes can feed them raw server JSON and refill the same AppMgr holders.
/// </summary>
public class TitleMgr : SceneMgr
{
  // 選択テキスト.
  TxtLoader scriptTxtLoader;

  GUIStyle dbgGuiStyle;

  /// <summary>
  /// The caution prefab instance. It is created only when no scene came before this one, and
  /// cautionCoroutine destroys it.
  /// </summary>
  GameObject firstCaution;
  /// <summary>
  /// A child of the caution. Every caution method null-checks this field to decide whether the
  /// caution is still showing, and Unity reports it as null once its parent is destroyed.
  /// </summary>
  GameObject firstCautionContents;

  /// <summary>
  /// These three popups are looked up in webCallBackPrelogin. tapBtn and tapBackKeyMgr therefore
  /// expect prelogin to have answered before they are used.
  /// </summary>
  WindowTweenScale chacheClearWindow;
  WindowTweenScale inquiryWindow;
  WindowTweenScale CopyCompleateWindow;
  /// <summary>
  /// The nine-digit, zero-padded user id that the CopyID button puts on the clipboard. It stays
  /// unset when no positive user id is stored.
  /// </summary>
  string MyID;

  /// <summary>
  /// When true, Start logs in with no tap, and setUserData goes straight to the asset download
  /// scene without asking first.
  /// </summary>
  public bool AutoNextSceneFlag;

  // アセットバンドル.
  private bool assetLoadFlg;

  // アセットバンドル.
  private bool assetLoadFlg_Tutorial;

  /// <summary>
  /// Blocks onStart and tapBtn while true. It starts true, titleUpdate clears it, onStart sets it
  /// again when a login begins, and webCallBackLogin and the important-announce path in setUserData
  /// clear it once more.
  /// </summary>
  private bool initFlg = true;

  /// <summary>
  /// True from the caution tap until the logo fade-out ends. onStart ignores taps during that time.
  /// </summary>
  private bool titleAnimationFlag;

  /// <summary>
  /// Set in login. The three account requests (select normal or device, device id change, new or
  /// old) post this value, so they depend on login having run first.
  /// </summary>
  private string deviceId;

  /// <summary>
  /// Decided in login. webSelectNewOrOld sends it again as os_type.
  /// </summary>
  private SurfDef.PlatformType osType;

  /// <summary>
  /// The account-choice modal for login results 2 to 4. setLoginData builds it hidden, RuleOKBtn
  /// shows it, and the Btn_ handlers in tapBtn close it.
  /// </summary>
  private GameObject messageModal;

  /// <summary>
  /// The quit confirmation created in webCallBackPrelogin. tapBackKeyMgr opens it.
  /// </summary>
  private GameQuitPopUpWindow gameQuitPopUp;

  /// <summary>
  /// When set, cautionCoroutine plays one random clip from this list after a delay, as the title
  /// logo appears.
  /// </summary>
  public VoiceList titleCall;

  public UIWidget colorChangeWidget;

  /// <summary>
  /// The rules panel created by PushRuleBtn. createMessageModal and tapBackKeyMgr destroy it when
  /// it exists.
  /// </summary>
  private RulePanel rule;
  /// <summary>
  /// The consent popup. setLoginData creates it on each run and routes its OK, CANCEL and RULE
  /// buttons to tapBtn.
  /// </summary>
  private RuleConfPopUp ruleConfPopUp;
  /// <summary>
  /// The normal-id user data saved by setLoginData. RuleOKBtn passes it to setUserData after
  /// consent for results 1 and 5.
  /// </summary>
  private IDictionary ruleConfNormalIdUserData;
  /// <summary>
  /// The login result type saved by setLoginData. RuleOKBtn uses it to choose between showing the
  /// account modal and continuing with setUserData.
  /// </summary>
  private int RuleConfLoginResultType;
  /// <summary>
  /// PushRuleBtn builds a new panel only while this is null.
  /// </summary>
  private GameObject ruleWindow;
  /// <summary>
  /// The rules web view. It is created on the first RuleBtn tap and reused on later taps.
  /// </summary>
  private RuleWebViewPanel m_RuleWebViewPanel;

  /// <summary>
  /// Shows the first-launch caution when needed, then sends the prelogin request. All remaining
  /// title setup waits in webCallBackPrelogin, so the title does nothing more until the server
  /// answers.
  /// </summary>
  protected override void Start()
  {
    base.Start();

    if (colorChangeWidget != null)
    {
    }

    // エラーウインドウの表示＆通信をしない.
    AppMgr.error_msg_enable = false;

    // シナリオData格納オブジェクトの作成.
    scriptTxtLoader = GameObject.Find("AppMgr").GetComponent<TxtLoader>();

    // デバッグ用GUIStyleの作成
    dbgGuiStyle = new GUIStyle();
    dbgGuiStyle.fontSize = 34;
    dbgGuiStyle.normal.textColor = Color.white;
    dbgGuiStyle.fontStyle = FontStyle.Bold;

    // The caution screen appears only on the first scene after launch. Returning to the title
    // skips it.
    if (AppMgr.preScene == SurfDef.Scene.SCENE_NULL)
    {
      // Setting the parent keeps the world transform, so the local position and scale are reset
      // afterwards. This puts the caution at the root's origin at prefab size.
      firstCaution = Instantiate(Resources.Load<GameObject>("Prefab/Title/FirstCaution")) as GameObject;
      firstCaution.transform.parent = objNGUIRoot.transform;
      firstCaution.transform.localPosition = Vector3.zero;
      firstCaution.transform.localScale = Vector3.one;
      // A tap anywhere on the Filter button dismisses the caution through tapCautionScene. The
      // 15-second timer started later can do the same.
      UIButton firstCautionBtn = firstCaution.transform.FindChild("Filter").GetComponent<UIButton>();
      EventDelegate.Add(firstCautionBtn.onClick, tapCautionScene);
      // Only this label is hidden when the caution is dismissed. Its reference also serves as the
      // "caution still showing" test.
      firstCautionContents = firstCaution.transform.FindChild("Window/ExplanatoryLabel_01").gameObject;
    }

    //プレログインを呼ぶ.
    WWWForm preloginForm = new WWWForm();
    // Prelogin identifies the player by the stored normal id and by the device id that getDeviceId
    // builds.
    preloginForm.AddField("normal_id", EncryptPlayerPrefs.GetString(SurfDef.PLAYER_PREFS_NAME[(int)SurfDef.PLAYER_PREFS_TYPE.NORMAL_ID]));
    preloginForm.AddField("device_id", getDeviceId());

    // The API path is the server base address plus the endpoint. login, the account requests and
    // this call share the same base.
    string path = AppMgr.GetWebServerApiAddr() + "title/prelogin";
    string webViewPath = "https://api.example/webServer/api/public/index.php/title/prelogin";

    // WEB通信を始めましょう.
    webClientPre.callWebApi(path, webCallBackPrelogin, preloginForm, webViewPath);
  }

  /// <summary>
  /// Applies the service state reported by prelogin and then prepares the rest of the title. It
  /// caches the popups, fills the ID and version labels, empties the global data holders, starts
  /// the fade and the timer and init coroutines, and finally either logs in at once or starts the
  /// title BGM.
  /// </summary>
  private void webCallBackPrelogin(string text)
  {
    Dictionary<string, object> jsonData = Json.Deserialize(text) as Dictionary<string, object>;

    // The server value is cast straight to GameEndingState. A value the switch below does not list
    // leaves the title UI unchanged, just like ON_SERVICE.
    AppMgr.gameEndingState = (TitleDef.GameEndingState)System.Convert.ToInt32(jsonData["game_ending_state"]);

    UnityEngine.Debug.Log("prelogin result:" + AppMgr.gameEndingState);

    // Refund shutdown hides the menu buttons and shows the server's last message. Shutdown without
    // refund also hides touch-to-start and the extra button, so login cannot begin.
    switch (AppMgr.gameEndingState)
    {
      //通常時.
      case TitleDef.GameEndingState.ON_SERVICE:
        //課金停止.
        break;
      case TitleDef.GameEndingState.ON_REFUND:
        //ゲーム終了(返金あり)
        objNGUIRoot.transform.FindChild("ViewItem").FindChild("Btns").gameObject.SetActive(false);
        objNGUIRoot.transform.FindChild("LastMessageBG").gameObject.SetActive(true);
        objNGUIRoot.transform.FindChild("LastMessageBG").FindChild("LastMessageLabel").GetComponent<UILabel>().text = (string)jsonData["last_message"];
        break;
      //ゲーム終了(返金なし）
      case TitleDef.GameEndingState.END_REFUND:
        objNGUIRoot.transform.FindChild("ViewItem").FindChild("Btns").gameObject.SetActive(false);
        objNGUIRoot.transform.FindChild("LastMessageBG").gameObject.SetActive(true);
        objNGUIRoot.transform.FindChild("LastMessageBG").FindChild("LastMessageLabel").GetComponent<UILabel>().text = (string)jsonData["last_message"];
        objNGUIRoot.transform.FindChild("TouchToStart").gameObject.SetActive(false);
        objNGUIRoot.transform.FindChild("Button").gameObject.SetActive(false);
        break;
    }

    // リセット用ウインドウ取得.
    chacheClearWindow = objNGUIRoot.transform.FindChild("CacheClearWindow").GetComponent<WindowTweenScale>();
    inquiryWindow = objNGUIRoot.transform.FindChild("InquiryWindow").GetComponent<WindowTweenScale>();
    CopyCompleateWindow = objNGUIRoot.transform.FindChild("CopyCompleteWindow").GetComponent<WindowTweenScale>();

    // ユーザー情報
    Transform inputField = objNGUIRoot.transform.FindChild("InquiryWindow/Window/InputField/Label");
    UILabel inputFieldLabel = null;

    if (inputField != null)
    {
      inputFieldLabel = inputField.GetComponent<UILabel>();
    }

    // A stored user id of 0 or less means no account yet, so the ID label and the inquiry field
    // stay unchanged.
    if (EncryptPlayerPrefs.GetInt(SurfDef.PLAYER_PREFS_NAME[(int)SurfDef.PLAYER_PREFS_TYPE.USER_ID]) > 0)
    {
      // The id is zero-padded to nine digits. For example, 1234 becomes "000001234".
      string userId = EncryptPlayerPrefs.GetInt(SurfDef.PLAYER_PREFS_NAME[(int)SurfDef.PLAYER_PREFS_TYPE.USER_ID]).ToString("000000000");

      // The ID label shows the same nine-digit form behind the "ID：" prefix, for example
      // "ID：000001234".
      objNGUIRoot.transform.FindChild("ViewItem/UserIDLabel").GetComponent<UILabel>().text = "ID：" + EncryptPlayerPrefs.GetInt(SurfDef.PLAYER_PREFS_NAME[(int)SurfDef.PLAYER_PREFS_TYPE.USER_ID]).ToString("000000000");
      if (inputFieldLabel != null)
      {
        inputFieldLabel.text = userId;
      }
      // The padded id is kept for CopyID, so the clipboard gets the same text the player sees.
      MyID = userId;
    }

    // The version label is built from the app version string kept in AppMgr.
    objNGUIRoot.transform.FindChild("ViewItem/VerLabel").GetComponent<UILabel>().text = "Version" + AppMgr.app_ver_str.ToString();

    // The quit popup is built once per title scene and stays closed until the back key opens it.
    gameQuitPopUp = GameQuitPopUpWindow.createInstance(objNGUIRoot.transform);

    // ゲーム内になるUIを表示するフラグをoffにしておく.
    isNextLoading = false;

    // 各リストをクリア.
    AppMgr.charaDataList.Clear();
    AppMgr.memoryDataList.Clear();
    AppMgr.teamDataList.Clear();
    AppMgr.userData.recoveryItemList.Clear();
    // These are set to null rather than cleared because the parsers below create them anew.
    AppMgr.trainingDataList = null;
    // inputTraining appends to this team's id list, so this new instance is the point where that
    // list starts empty again.
    AppMgr.trainingTeamData = new TeamData();
    AppMgr.paymentProductDataList.Clear();
    AppMgr.paymentHistoryDataList.Clear();
    AppMgr.gashaDataList = null;
    AppMgr.userData.itemValueList.Clear();
    AppMgr.schoolMasterDataList.Clear();
    AppMgr.itemMasterDataDictionary.Clear();
    AppMgr.deckBonusList.Clear();
    AppMgr.deckBonusSpecialUPList.Clear();
    AppMgr.ruleData = null;
    AppMgr.battleData = null;
    // Background textures, the payment init flag, gacha paging, missions and skill colours also go
    // back to their defaults before the next login refills them.
    AppMgr.initBgTextureList();
    AppMgr.paymentInitEnable = false;
    CharaGetProduction.getCharaData.Clear();
    GashaAnimData.gashaPage = -1;
    MissionMgr.missionList.Clear();
    CharacterDetailDef.SkillColorList.Clear();

    // 画面暗転オープン
    StartCoroutine(objFade.FadeInCoroutine(0.5f));

    // プレロード
    StartCoroutine(waitTitleCautionScene());
    // Started by name, so the coroutine can also be stopped by name.
    StartCoroutine("titleUpdate");

    // 自動ログイン.
    if (AutoNextSceneFlag)
    {
      onStart();
    }
    else
    {
      // BGM再生.
      objSound.PlayBGM((int)SurfDef.BGM.BGM_TITLE);
    }
  }

  void Update()
  {
  }

  /// <summary>
  /// If the player has not tapped within 15 seconds, the caution is dismissed automatically. This
  /// is skipped while a fade runs or once the caution is gone.
  /// </summary>
  private IEnumerator waitTitleCautionScene()
  {
    // The caution stays up for 15 seconds of game time before the automatic dismissal is tried.
    yield return new WaitForSeconds(15f);

    if (objFade.isFading == false && firstCautionContents != null)
    {
      tapCautionScene();
    }

    yield return 0;
  }

  /// <summary>
  /// Clears initFlg within the StartCoroutine call itself, since the coroutine runs up to its
  /// yield. From then on onStart and tapBtn accept input, and the two log lines bracket that
  /// moment.
  /// </summary>
  public IEnumerator titleUpdate()
  {
    AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "init start");

    initFlg = false;

    AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "init end");

    yield return 0;
  }

  /// <summary>
  /// Starts the dismissal coroutine only while the caution label exists. Once the caution is
  /// destroyed, a tap and the timer both return here doing nothing.
  /// </summary>
  public void tapCautionScene()
  {
    if (firstCautionContents == null)
    {
      return;
    }

    StartCoroutine(cautionCoroutine());
  }

  /// <summary>
  /// Fades out, swaps the caution for the title animation, plays the title call, hooks the end of
  /// the logo animation, destroys the caution and fades back in. Because the swap happens while the
  /// screen is dark, the player never sees the caution change.
  /// </summary>
  public IEnumerator cautionCoroutine()
  {
    yield return StartCoroutine(objFade.FadeOutCoroutine(0.5f));

    // This is checked again after the fade because another tap may already have destroyed the
    // caution. Unity then compares the destroyed object as null.
    if (firstCautionContents == null)
    {
      yield break;
    }

    // The label is hidden at once, but Destroy below removes the whole caution only at the end of
    // the frame.
    firstCautionContents.SetActive(false);
    // The title animation object is switched on here and off again in onTitleAnimationEnd.
    objNGUIRoot.transform.FindChild("TitleAnimation").gameObject.SetActive(true);

    if (titleCall != null)
    {
      // The clip comes from GetRandClip, so a different call may play each time. It is delayed by
      // TITLE_CALL_DELAY.
      objSound.DelayPlaySE(titleCall.GetRandClip(), TitleDef.TITLE_CALL_DELAY, true);
    }

    // The end of the logo's fade-out tween is the signal that the title animation has finished.
    TweenAlpha logoOut = objNGUIRoot.transform.FindChild("TitleAnimation/Window/TitleLogoOut").gameObject.GetComponent<TweenAlpha>();
    // The delegate names its method as a string, so renaming onTitleAnimationEnd would break the
    // link without a compile error.
    EventDelegate onFinish = new EventDelegate(this, "onTitleAnimationEnd");
    logoOut.onFinished.Add(onFinish);

    // While the logo animation plays, onStart ignores taps. onTitleAnimationEnd clears the flag
    // when the logo fade-out finishes.
    titleAnimationFlag = true;
    // After the destroy, the child label compares equal to null. The timer, later taps and any
    // second cautionCoroutine then stop at their null checks.
    Destroy(firstCaution);

    // Fades back in over 0.5 seconds to show the title animation.
    yield return StartCoroutine(objFade.FadeInCoroutine(0.5f));
  }

  /// <summary>
  /// Called by the logo tween when it finishes. It lets onStart accept taps again and hides the
  /// title animation.
  /// </summary>
  public void onTitleAnimationEnd()
  {
    titleAnimationFlag = false;
    objNGUIRoot.transform.FindChild("TitleAnimation").gameObject.SetActive(false);
  }

  /// <summary>
  /// Begins login at most once per accepted tap. The initFlg and titleAnimationFlag checks drop
  /// taps that arrive before initialisation, during the logo animation, or while a login request is
  /// in flight.
  /// </summary>
  public void onStart()
  {
    AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "start tap");
    // 初期化が終わったらゲームを始める.
    if (initFlg == false && titleAnimationFlag == false)
    {
      // login runs before initFlg is set true, so a second tap that arrives while the request is
      // in flight finds the flag already raised and is ignored.
      login();

      initFlg = true;

      // The start sound plays only when login was actually triggered.
      objSound.PlaySE(SurfDef.SE.START, true);
    }
  }

  /// <summary>
  /// Sends the login request. It shows the loading circle, records whether permissions are missing,
  /// builds the device id and platform type, and posts them with the app version and stored normal
  /// id. The reply arrives in webCallBackLogin.
  /// </summary>
  private void login()
  {
    openCircleLoading(0.502f);

    // WEB通信を始めましょう.
    AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "login webClientStart");

    // The permission error window is enabled when any permission check fails.
    AppMgr.SetPermissionErrorWindow(!Utility.PermissionCheckAll());

    // The device id is kept in a field because the account-choice requests later send the same
    // value.
    deviceId = getDeviceId();

    // webAPIにて取得
    if (string.IsNullOrEmpty(deviceId))
    {
      //端末情報がない時は端末情報取得失敗を出す
      StartCoroutine(AppMgr.SetError("端末情報取得失敗", SurfDef.ErrorType.NULL));

      return;
    }

    // The stored normal id is sent as is, together with the device id. The server uses both to
    // decide the login result type.
    string normalId = EncryptPlayerPrefs.GetString(SurfDef.PLAYER_PREFS_NAME[(int)SurfDef.PLAYER_PREFS_TYPE.NORMAL_ID]);

    // Every platform except Android reports iOS, the editor included.
    osType = SurfDef.PlatformType.IOS;
    // Only Android changes the default, so the os_type sent for any other platform is the iOS
    // value.
    if (Application.platform == RuntimePlatform.Android)
    {
      osType = SurfDef.PlatformType.ANDROID;
    }

    AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "loadCoroutine osType=" + osType);

    // The login form carries appVer, normal_id, device_id and os_type. os_type is sent as the
    // integer value of PlatformType.
    WWWForm loginForm = new WWWForm();
    loginForm.AddField("appVer", AppMgr.app_ver_str);
    loginForm.AddField("normal_id", normalId);
    loginForm.AddField("device_id", deviceId);
    loginForm.AddField("os_type", (int)osType);

    string path = AppMgr.GetWebServerApiAddr() + "title/login";

    // The request goes through webClient and the response text is passed to webCallBackLogin.
    webClient.callWebApi(path, webCallBackLogin, loginForm);
  }

  /// <summary>
  /// Parses the login response. It reads connection URLs, help, backgrounds, server time and the
  /// version check, then server definitions, memory-mix tuning, payment and gacha stop flags, voice
  /// levels, products, purchase history, events, campaigns, announce ids and support slot levels.
  /// Finally it starts setLoginData. Because jsonData is a Dictionary, every key read with the
  /// indexer must be present or the indexer throws, and the keys guarded by ContainsKey are
  /// optional.
  /// </summary>
  public void webCallBackLogin(string text)
  {
    Dictionary<string, object> jsonData = Json.Deserialize(text) as Dictionary<string, object>;

    // Both user-data objects are passed on to setLoginData. The normal-id one feeds setUserData,
    // while the account modal shows both side by side.
    IDictionary normalIdUserData = (IDictionary)jsonData["normalIdUserData"];
    IDictionary deviceIdUserData = (IDictionary)jsonData["deviceIdUserData"];
    // loginResultType decides the branch in setLoginData: 1 OK, 2 to 4 account choice, 5 new user,
    // anything else an error.
    int loginResultType = System.Convert.ToInt32(jsonData["loginResultType"]);
    string loginResultTxt = (string)jsonData["loginResultTxt"];
    // appVerResultType is checked in the switch below, before any master data is parsed.
    int appVerResultType = System.Convert.ToInt32(jsonData["appVerResultType"]);
    string appVerResultTxt = (string)jsonData["appVerResultTxt"];
    // These server and store URLs are kept in AppMgr. storeSiteOpen opens serverUrlGooglePlay when
    // a version update is required.
    AppMgr.serverUrlAsset = (string)jsonData["serverUrlAsset"];
    AppMgr.serverUrlAppStore = (string)jsonData["serverUrlAppStore"];
    AppMgr.serverUrlGooglePlay = (string)jsonData["serverUrlGooglePlay"];
    AppMgr.googlePlayLicensKey = (string)jsonData["googlePlayLicensKey"];
    // The number of stones needed for an AP recovery comes from the server at each login.
    AppMgr.apNeedRecoveryValue = System.Convert.ToInt32(jsonData["need_stone_ap"]);

    // ヘルプデータ.
    HelpMgr.m_HelpData = jsonData["help_list"] as IList;

    // コネクトマスターデータ.
    IDictionary memoryMixJsonData = (IDictionary)jsonData["memory_mix"];

    // バナー情報.
    IList bannerList = jsonData["banner_list"] as IList;

    // 背景とキャライラストを背景ORキャラを取得.
    //キャラorゲームに変わる背景画像情報テーブル.
    //【取得しない時がある】キャライラスト,背景イラスト,背景カラオプション,出かける系背景カラオプション(分かれている理由は、背景がなくても差し替えイラストを差し込む可能性があるから)
    IList bgImageList = null;
    // The background master is optional. When it is absent, null is passed on.
    if (jsonData.ContainsKey("bg_image_master"))
    {
      bgImageList = (IList)jsonData["bg_image_master"];
    }
    // setMasterBgImage receives either the background list or null.
    AppMgr.setMasterBgImage(bgImageList);


    // サーバー時間取得.
    AppMgr.nowDateTime = System.Convert.ToDateTime(jsonData["now_date"]);

    // Result 1 continues. Results 2 and 3 return early. A value with no case also falls out of the
    // switch and continues exactly like 1.
    switch (appVerResultType)
    {
      //アプリ起動OK.
      case 1:
        break;
      //アプリバージョンアップ.
      case 2:
        // A required version update ends the login here. The OK button opens the store page, and
        // no master data is loaded.
        MessageBox mb = MessageBox.Create(objNGUIRoot.transform, MessageBoxDef.MessageBoxType.OK, appVerResultTxt, "", true);
        // The OK button opens the store through storeSiteOpen. The player cannot continue from
        // this message.
        mb.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, storeSiteOpen);
        hideCircleLoading();
        return;
      // ルールの同意
      case 3:
        // The inspection server URL is kept only in this branch.
        AppMgr.serverUrlInspect = (string)jsonData["serverUrlInspect"];
        // Result 3 stores the inspection server URL and logs in again without parsing the rest.
        // The second login decides the real outcome.
        login();
        return;
    }

    // サーバー定義データセット
    if (jsonData.ContainsKey("define_list"))
    {
      setServerDefineData((IDictionary)jsonData["define_list"]);
    }


    // Every memory_mix key below is required, since the indexer is read directly. The six
    // get_exp_rarity values map to rarities 1 to 6 in order.
    MemoryMixDef.mixAdjustedList.getExpRarity.rarity1 = System.Convert.ToInt32(memoryMixJsonData["get_exp_rarity1"]);
    MemoryMixDef.mixAdjustedList.getExpRarity.rarity2 = System.Convert.ToInt32(memoryMixJsonData["get_exp_rarity2"]);
    MemoryMixDef.mixAdjustedList.getExpRarity.rarity3 = System.Convert.ToInt32(memoryMixJsonData["get_exp_rarity3"]);
    MemoryMixDef.mixAdjustedList.getExpRarity.rarity4 = System.Convert.ToInt32(memoryMixJsonData["get_exp_rarity4"]);
    MemoryMixDef.mixAdjustedList.getExpRarity.rarity5 = System.Convert.ToInt32(memoryMixJsonData["get_exp_rarity5"]);
    MemoryMixDef.mixAdjustedList.getExpRarity.rarity6 = System.Convert.ToInt32(memoryMixJsonData["get_exp_rarity6"]);
    // The two get-exp rates are read as integers, but the need-exp rates below are read as floats.
    MemoryMixDef.mixAdjustedList.getExpRate1 = System.Convert.ToInt32(memoryMixJsonData["get_exp_rate1"]);
    MemoryMixDef.mixAdjustedList.getExpRate2 = System.Convert.ToInt32(memoryMixJsonData["get_exp_rate2"]);
    MemoryMixDef.mixAdjustedList.needExpRate1 = System.Convert.ToSingle(memoryMixJsonData["need_exp_rate1"]);
    MemoryMixDef.mixAdjustedList.needExpRate2 = System.Convert.ToSingle(memoryMixJsonData["need_exp_rate2"]);
    // The item point list is rebuilt each login with exactly five entries for rarities 1 to 5.
    // Index 0 therefore holds rarity 1, and index 4 holds rarity 5.
    MemoryMixDef.mixAdjustedList.mixUseItemPointList = new List<int>();
    MemoryMixDef.mixAdjustedList.mixUseItemPointList.Add(System.Convert.ToInt32(memoryMixJsonData["item_exp_rarity1"]));
    MemoryMixDef.mixAdjustedList.mixUseItemPointList.Add(System.Convert.ToInt32(memoryMixJsonData["item_exp_rarity2"]));
    MemoryMixDef.mixAdjustedList.mixUseItemPointList.Add(System.Convert.ToInt32(memoryMixJsonData["item_exp_rarity3"]));
    MemoryMixDef.mixAdjustedList.mixUseItemPointList.Add(System.Convert.ToInt32(memoryMixJsonData["item_exp_rarity4"]));
    MemoryMixDef.mixAdjustedList.mixUseItemPointList.Add(System.Convert.ToInt32(memoryMixJsonData["item_exp_rarity5"]));
    // param_up_rarity values for rarities 1 to 5 are copied one for one. param_up_rate1 is an
    // integer, while param_up_rate2 and event_exp are floats.
    MemoryMixDef.mixAdjustedList.paramUpRarity.rarity1 = System.Convert.ToInt32(memoryMixJsonData["param_up_rarity1"]);
    MemoryMixDef.mixAdjustedList.paramUpRarity.rarity2 = System.Convert.ToInt32(memoryMixJsonData["param_up_rarity2"]);
    MemoryMixDef.mixAdjustedList.paramUpRarity.rarity3 = System.Convert.ToInt32(memoryMixJsonData["param_up_rarity3"]);
    MemoryMixDef.mixAdjustedList.paramUpRarity.rarity4 = System.Convert.ToInt32(memoryMixJsonData["param_up_rarity4"]);
    MemoryMixDef.mixAdjustedList.paramUpRarity.rarity5 = System.Convert.ToInt32(memoryMixJsonData["param_up_rarity5"]);
    MemoryMixDef.mixAdjustedList.paramUpRate1 = System.Convert.ToInt32(memoryMixJsonData["param_up_rate1"]);
    MemoryMixDef.mixAdjustedList.paramUpRate2 = System.Convert.ToSingle(memoryMixJsonData["param_up_rate2"]);
    MemoryMixDef.mixAdjustedList.minRate = System.Convert.ToInt32(memoryMixJsonData["param_min"]);
    MemoryMixDef.mixAdjustedList.eventExp = System.Convert.ToSingle(memoryMixJsonData["event_exp"]);

    // When main_memory_bonus is absent, the value from an earlier login is kept.
    if (jsonData.ContainsKey("main_memory_bonus"))
    {
      AppMgr.mainMemoyBonus = (float)System.Convert.ToDouble(jsonData["main_memory_bonus"]);
    }

    if (jsonData.ContainsKey("payment_stop_flag"))
    {
      // A present flag must arrive as a JSON string holding an integer, and any non-zero value
      // stops payments. A missing key also counts as stopped.
      AppMgr.paymentStopFlag = (int.Parse((string)jsonData["payment_stop_flag"]) == 0) ? false : true;
    }
    else
    {
      AppMgr.paymentStopFlag = true;
    }

    if (jsonData.ContainsKey("gasha_stop_flag"))
    {
      // The same rules apply to gacha: a non-zero string stops it, and an absent key counts as
      // stopped.
      AppMgr.gashaStopFlag = (int.Parse((string)jsonData["gasha_stop_flag"]) == 0) ? false : true;
    }
    else
    {
      AppMgr.gashaStopFlag = true;
    }

    // When voice_release_level is absent, the earlier array is kept. When present, the array is
    // sized to the list, so a list of four gives four levels.
    if (jsonData.ContainsKey("voice_release_level"))
    {
      IList voice_release_level = (IList)jsonData["voice_release_level"];
      AppMgr.voiceReleaseLevel = new int[voice_release_level.Count];
      for (int i = 0; i < voice_release_level.Count; i++)
      {
        // The (int)(long) cast relies on MiniJSON returning whole numbers as long. A fractional
        // value in the list would make the cast throw.
        AppMgr.voiceReleaseLevel[i] = (int)(long)voice_release_level[i];
      }
    }

    //課金商品リストを取得.
    IList paymentProductList = null;
    // The editors use the Android product list, so editor runs match Android pricing.
    switch (Application.platform)
    {
      case RuntimePlatform.IPhonePlayer:
        paymentProductList = (IList)jsonData["paymentProductIosList"];
        break;
      case RuntimePlatform.Android:
      case RuntimePlatform.OSXEditor:
      case RuntimePlatform.WindowsEditor:
        paymentProductList = (IList)jsonData["paymentProductAndroidList"];
        break;
      default:
        StartCoroutine(AppMgr.SetError("webCallBackLogin error unknown platform=" + Application.platform, SurfDef.ErrorType.NULL));
        break;
    }
    // Products are cleared again just before filling, so this method can refill the list without
    // relying on prelogin.
    AppMgr.paymentProductDataList.Clear();
    foreach (IDictionary paymentProduct in paymentProductList)
    {
      paymentProductData data = new paymentProductData();

      // All six product fields are required in every entry. id, real_money, item_id and
      // display_price are read as integers.
      data.id = System.Convert.ToInt32(paymentProduct["id"]);
      data.product_id = (string)paymentProduct["product_id"];
      data.name = (string)paymentProduct["name"];
      data.real_money = System.Convert.ToInt32(paymentProduct["real_money"]);
      data.item_id = System.Convert.ToInt32(paymentProduct["item_id"]);
      data.display_price = System.Convert.ToInt32(paymentProduct["display_price"]);

      // Products are keyed by id, so a repeated id throws.
      AppMgr.paymentProductDataList.Add(data.id, data);
    }



    // 課金履歴リスト
    // 課金商品リストから課金商品名を取得
    if (jsonData.ContainsKey("payment_product_history_list"))
    {
      AppMgr.paymentHistoryDataList.Clear();
      foreach (IDictionary paymentProductHistoryJson in (IList)jsonData["payment_product_history_list"])
      {
        // A quantity of 0 marks a purchase that was returned, and it is left out of the history.
        if (System.Convert.ToInt32(paymentProductHistoryJson["quantity"]) == 0)
        {
          //Apple返品対応を受けての返品処理が行われた。
          continue;
        }
        PaymentHistoryData paymentHistoryData = new PaymentHistoryData();
        // The verify date of each purchase becomes its buy date.
        paymentHistoryData.buyDate = System.Convert.ToDateTime(paymentProductHistoryJson["verify_date"]);
        paymentHistoryData.price = System.Convert.ToInt32(paymentProductHistoryJson["price"]);
        paymentHistoryData.product_id = (string)paymentProductHistoryJson["product_id"];

        // The display name comes from the product list by product_id. When nothing matches, the
        // name stays unset. When several products match, the last one wins.
        foreach (paymentProductData paymentProduct in AppMgr.paymentProductDataList.Values)
        {
          if (paymentProduct.product_id == paymentHistoryData.product_id)
          {
            paymentHistoryData.name = paymentProduct.name;
          }
        }

        AppMgr.paymentHistoryDataList.Add(paymentHistoryData);
      }
    }

    // イベント情報
    if (jsonData.ContainsKey("event_list"))
    {
      // When event_list is absent, ParseWebCallBackEvent is not called at all, so the event maps
      // keep their previous contents. The two range lists are read from jsonData with the indexer,
      // so they must exist whenever event_list does.
      ParseWebCallBackEvent((IList)jsonData["event_list"], (IList)jsonData["event_power_range_list"], (IList)jsonData["excite_mode_result_point_range"]);
    }
    // The campaign list is a new empty list on every login, and it stays empty when campaign_list
    // is absent.
    AppMgr.campaignData = new List<SurfDef.CampaignData>();
    if (jsonData.ContainsKey("campaign_list"))
    {
      IList campaignList = (IList)jsonData["campaign_list"];
      
      foreach (IDictionary campaignData in campaignList)
      {
        SurfDef.CampaignData data = new SurfDef.CampaignData ();
        // The start and end dates of each campaign become the campaign's time window. limit_hours
        // and the three texts are copied as given.
        data.startDate = System.Convert.ToDateTime (campaignData["start_date"]);
        data.endDate = System.Convert.ToDateTime (campaignData["end_date"]);
        data.campaignType = (SurfDef.CampaignData.CampaignType)System.Convert.ToInt32 (campaignData["canpaign_type"]);
        data.normalTrainingApRate = System.Convert.ToSingle (campaignData["normal_training_ap_rate"]);
        data.mixExpRate = System.Convert.ToSingle (campaignData["mix_exp_rate"]);
        data.footerTeamText = System.Convert.ToString (campaignData["footer_team_text"]);
        data.mixButtonText = System.Convert.ToString (campaignData["mix_button_text"]);
        data.normalTrainingText = System.Convert.ToString (campaignData["normal_training_text"]);
        data.limitHours = System.Convert.ToInt32 (campaignData["limit_hours"]);

        AppMgr.campaignData.Add (data);
      }
    }

    AppMgr.announceIDList.Clear();
    string tmpList = EncryptPlayerPrefs.GetString(SurfDef.PLAYER_PREFS_NAME[(int)SurfDef.PLAYER_PREFS_TYPE.ANNOUNCE_ID_LIST]);
    // Announce ids are stored as one comma-separated string. An empty string means none, and every
    // part must parse as an integer.
    if (tmpList != string.Empty)
    {
      // For example, "3,7,12" gives announce ids 3, 7 and 12. StringSplitOptions.None keeps empty
      // parts, so "3,,7" yields an empty part, which int.Parse rejects.
      string[] announceIDList = tmpList.Split(new string[] { "," }, System.StringSplitOptions.None);
      foreach (string strID in announceIDList)
      {
        AppMgr.announceIDList.Add(int.Parse(strID));
      }
    }

    AppMgr.userData.supportUnLockLvList.Clear();
    // The leading 0 makes index n hold the unlock level of the n-th support slot. For example,
    // support_open_lv [5, 10] becomes [0, 5, 10].
    AppMgr.userData.supportUnLockLvList.Add(0);
    // support_open_lv is required and may be empty. An empty list leaves only the leading 0.
    foreach (object lv in (IList)jsonData["support_open_lv"])
    {
      AppMgr.userData.supportUnLockLvList.Add(System.Convert.ToInt32(lv));
    }



    // Login data loading continues in a coroutine. Everything below it runs before that
    // coroutine's first step completes.
    StartCoroutine(setLoginData(loginResultType, loginResultTxt, normalIdUserData, deviceIdUserData));

    //initFlgを下げると、ユーザが二度押しできるようになると思う.
    initFlg = false;
  }

  /// <summary>
  /// Asks the server to keep either the normal-id account or the device-id account. The chosen
  /// account's data comes back in webCallBackSelectNormalOrDevice. The request posts the deviceId
  /// field set during login.
  /// </summary>
  public void webSelectNormalOrDevice(TitleDef.SelectNormalOrDeviceType selectType)
  {
    //端末ID変更
    openCircleLoading(0.502f);

    string normalId = EncryptPlayerPrefs.GetString(SurfDef.PLAYER_PREFS_NAME[(int)SurfDef.PLAYER_PREFS_TYPE.NORMAL_ID]);

    // An empty stored normal id raises an error window, but the request below is still sent.
    if (normalId == string.Empty)
    {
      StartCoroutine(AppMgr.SetError("webSelectNormalOrDevice normalId is null normalId=" + normalId, SurfDef.ErrorType.NULL));
    }

    WWWForm form = new WWWForm();
    form.AddField("normal_id", normalId);
    form.AddField("device_id", deviceId);
    // The choice is sent as the integer value of SelectNormalOrDeviceType.
    form.AddField("select_type", (int)selectType);

    string path = AppMgr.GetWebServerApiAddr() + "title/login/selectNormalOrDevice";

    webClient.callWebApi(path, webCallBackSelectNormalOrDevice, form);
  }

  /// <summary>
  /// Saves the account the server returns as the stored normal id and user id, then continues the
  /// login through setUserData. The next launch then uses the chosen account.
  /// </summary>
  public void webCallBackSelectNormalOrDevice(string text)
  {
    Dictionary<string, object> jsonData = Json.Deserialize(text) as Dictionary<string, object>;

    IDictionary userData = (IDictionary)jsonData["user_data"];

    // The ids are saved before setUserData runs, so they persist even if setUserData later stops
    // at an announcement or an error.
    setNoramlIdAndUserId((string)userData["normal_id"], System.Convert.ToInt32(userData["user_id"]));
    setUserData(userData);
  }

  /// <summary>
  /// Sends the stored normal id with the current device id, so the server ties that account to this
  /// device. The reply is handled in webCallBackDeviceIdChange.
  /// </summary>
  public void webDeviceIdChange()
  {
    //端末ID変更
    //引継ぎを行う際（Alartの「１」「２」）に端末IDを同じものに入れ替える（同じ端末内の端末IDを入れ替え）
    openCircleLoading(0.502f);

    string normalId = EncryptPlayerPrefs.GetString(SurfDef.PLAYER_PREFS_NAME[(int)SurfDef.PLAYER_PREFS_TYPE.NORMAL_ID]);

    if (normalId == string.Empty)
    {
      StartCoroutine(AppMgr.SetError("webSelectNormalOrDevice normalId is null normalId=" + normalId, SurfDef.ErrorType.NULL));
    }

    WWWForm form = new WWWForm();
    form.AddField("normal_id", normalId);
    form.AddField("device_id", deviceId);

    string path = AppMgr.GetWebServerApiAddr() + "title/login/deviceIdChange";

    // The reply goes to webCallBackDeviceIdChange.
    webClient.callWebApi(path, webCallBackDeviceIdChange, form);
  }

  /// <summary>
  /// Handles the device id change reply the same way as the account choice: it saves the returned
  /// ids, then continues with setUserData.
  /// </summary>
  public void webCallBackDeviceIdChange(string text)
  {
    Dictionary<string, object> jsonData = Json.Deserialize(text) as Dictionary<string, object>;

    IDictionary userData = (IDictionary)jsonData["user_data"];

    setNoramlIdAndUserId((string)userData["normal_id"], System.Convert.ToInt32(userData["user_id"]));
    setUserData(userData);
  }

  /// <summary>
  /// Asks the server for a new account or the old one, identified by device id and platform type
  /// only. No normal id is sent, because this choice is offered when the device's account is known
  /// but the stored normal id is not.
  /// </summary>
  public void webSelectNewOrOld(TitleDef.SelectNewOrOldType selectType)
  {
    openCircleLoading(0.502f);

    WWWForm form = new WWWForm();
    form.AddField("device_id", deviceId);
    form.AddField("os_type", (int)osType);
    form.AddField("select_type", (int)selectType);

    string path = AppMgr.GetWebServerApiAddr() + "title/login/selectNewOrOld";

    webClient.callWebApi(path, webCallBackSelectNewOrOld, form);
  }

  /// <summary>
  /// Saves the ids of the new or old account the server returns and then enters setUserData, just
  /// as the other two account callbacks do.
  /// </summary>
  public void webCallBackSelectNewOrOld(string text)
  {
    Dictionary<string, object> jsonData = Json.Deserialize(text) as Dictionary<string, object>;

    IDictionary userData = (IDictionary)jsonData["user_data"];

    setNoramlIdAndUserId((string)userData["normal_id"], System.Convert.ToInt32(userData["user_id"]));
    setUserData(userData);
  }

  /// <summary>
  /// Builds the device id from telephony values or network values and returns null when neither
  /// pair is complete. Each part is null-checked, and only the presence of each value is logged.
  /// </summary>
  public static string getDeviceId()
  {
    string tempDeviceId = null;

    // ICCIDを取得 (iOSはなし)
    string iccid = TelephonyManagerPlugin.getICCID();

    // IMSIを取得 (iOSはなし)
    string imsi = TelephonyManagerPlugin.getIMSI();

    // Only whether each value exists is logged. The values themselves are masked.
    AppMgr.DebugLog(SurfDef.DebugLogType.INFO
      , "loadCoroutine"
      + " ICCID=" + (iccid != null ? "***" : "null")
      + " IMSI=" + (imsi != null ? "***" : "null")
    );

    // The device id is IMSI plus ICCID when both exist, and otherwise MAC address plus ANDROID_ID.
    // When neither pair is complete it is null, and login then stops with a device-info error.
    if (imsi != null && iccid != null)
    {
      // IMSI comes first and ICCID second, joined with no separator.
      tempDeviceId = imsi + iccid;
    }
    else
    {
      // MACアドレスを取得
      string macaddress = WifiManagerPlugin.getMACADDRESS();

      // AndroidからANDROID_IDを取得
      string android_id = AndroidPlugin.getANDROID_ID();

      AppMgr.DebugLog(SurfDef.DebugLogType.INFO
        , "loadCoroutine"
        + " MAC_ADDRESS=" + (macaddress != null ? "***" : "null")
        + " ANDROID_ID=" + (android_id != null ? "***" : "null")
      );

      // 上の2つの値を合わせる
      if (macaddress != null && android_id != null)
      {
        // The MAC address comes first and ANDROID_ID second, again with no separator.
        tempDeviceId = macaddress + android_id;
      }

    }

    AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "getDeviceId tempDeviceId=" + (tempDeviceId != null ? "***" : "null"));

    // Prelogin sends this value as is. login stops with the device-info error when it is null or
    // empty.
    return tempDeviceId;
  }

  public static void setNoramlIdAndUserId(string normalId, int userId)
  {
    // Both ids are written together and saved at once, so prelogin and login on the next launch
    // read the same account.
    EncryptPlayerPrefs.Set(SurfDef.PLAYER_PREFS_NAME[(int)SurfDef.PLAYER_PREFS_TYPE.NORMAL_ID], normalId);
    EncryptPlayerPrefs.Set(SurfDef.PLAYER_PREFS_NAME[(int)SurfDef.PLAYER_PREFS_TYPE.USER_ID], userId);

    EncryptPlayerPrefs.Save();
  }

  //ログイン用web通信
  //@note 新規ユーザーの時にメモリーの初期取得はされません
  public void setUserData(IDictionary userData)
  {
    // Copies the account from user_data into AppMgr.userData. It then syncs tutorial state and
    // chooses the next step: an important announcement stops here, a cleared tutorial goes to the
    // asset download or to home, and an uncleared one goes to the tutorial asset download or to
    // the tutorial itself.
    AppMgr.userData.userID = System.Convert.ToInt32(userData["user_id"]);
    AppMgr.userData.userName = (string)userData["name"];

    //セッションIDを保存
    AppMgr.sessionId = (string)userData["session_id"];

    AppMgr.userData.rank = System.Convert.ToInt32(userData["lv"]);
    AppMgr.userData.lvExpNow = System.Convert.ToInt32(userData["exp"]);
    AppMgr.userData.lvExpMax = System.Convert.ToInt32(userData["max_exp"]);
    AppMgr.userData.apNow = System.Convert.ToInt32(userData["ap_now"]);
    AppMgr.userData.apMax = System.Convert.ToInt32(userData["ap_max"]);
    AppMgr.userData.teamName = (string)userData["team_name"];
    AppMgr.userData.leagueClass = System.Convert.ToInt32(userData["league_class"]);
    AppMgr.userData.leagueRank = System.Convert.ToInt32(userData["league_rank"]);
    // The league status is always reset to NONE here. The server value is not read.
    AppMgr.userData.leagueStatus = LeagueDef.JoinStatus.NONE;
    AppMgr.userData.nowFriend = System.Convert.ToInt32(userData["friend_now"]);
    AppMgr.userData.maxFriend = System.Convert.ToInt32(userData["friend_max"]);
    AppMgr.userData.profileMessage = (string)userData["free_word"];
    AppMgr.userData.leaderCharaID = System.Convert.ToInt32(userData["leader_character_id"]);
    AppMgr.userData.leaderMemoryId = System.Convert.ToInt32(userData["leader_memory_id"]);
    AppMgr.userData.totalPower = System.Convert.ToInt32(userData["total_param"]);
    AppMgr.userData.memoryBoxValue = System.Convert.ToInt32(userData["memory_max"]);
    AppMgr.userData.nowMemoryBoxValue = System.Convert.ToInt32(userData["memory_now"]);
    // The AP update time drives AP recovery from this point on.
    AppMgr.apDateTime = System.Convert.ToDateTime(userData["ap_update_date"]);
    AppMgr.userData.trainingIDNow = System.Convert.ToInt32(userData["now_training_id"]);
    AppMgr.userData.supportUnLockCount = System.Convert.ToInt32(userData["support_now"]);
    AppMgr.userData.nowGashaPoint = System.Convert.ToInt32(userData["gasha_point"]);
    AppMgr.userData.nowFreeGashaPoint = System.Convert.ToInt32(userData["free_gasha_point"]);
    AppMgr.userData.nowStonePay = System.Convert.ToInt32(userData["stone_toll"]);
    AppMgr.userData.nowStoneFree = System.Convert.ToInt32(userData["stone_free"]);
    AppMgr.userData.leagueTicketNow = System.Convert.ToInt32(userData["ticket_now"]);
    AppMgr.userData.leagueTicketMax = System.Convert.ToInt32(userData["ticket_max"]);
    AppMgr.userData.performanceWinCount = System.Convert.ToInt32(userData["league_win_count"]);
    AppMgr.userData.performanceLoseCount = System.Convert.ToInt32(userData["league_lose_count"]);
    AppMgr.userData.totalExp = System.Convert.ToInt32(userData["total_exp"]);
    // create_date is turned into text and parsed with DateTime.Parse, so any value whose text form
    // is a date is accepted.
    AppMgr.userData.createUserDateTime = System.DateTime.Parse(userData["create_date"].ToString());

    // The charge value is read for the running platform. The editors read the Android key, the
    // same as the product list in webCallBackLogin.
    switch (Application.platform)
    {
      //iOS.
      case RuntimePlatform.IPhonePlayer:
        AppMgr.userData.nowChargeValue = System.Convert.ToInt32(userData["nowChargeValueIos"]);
        break;
      //android.
      case RuntimePlatform.Android:
      case RuntimePlatform.OSXEditor:
      case RuntimePlatform.WindowsEditor:
        AppMgr.userData.nowChargeValue = System.Convert.ToInt32(userData["nowChargeValueAndroid"]);
        break;
      default:
        StartCoroutine(AppMgr.SetError("setUserData error unknown platform=" + Application.platform, SurfDef.ErrorType.NULL));
        break;
    }

    // 返答データからServerTutorialResultを取得
    TutorialMgr.Instance.SyncStatus((IDictionary)userData["tutorial_result"]);

    //お知らせがあるか.
    if (System.Convert.ToInt32(userData["game_ending_state"]) == (int)TitleDef.GameEndingState.ON_IMPORTANT_ANNOUNCE)
    {
      UnityEngine.MonoBehaviour importantAnnounce = (Instantiate(Resources.Load<UnityEngine.MonoBehaviour>("Prefab/Title/ImportantAnnounce")) as UnityEngine.MonoBehaviour);
      importantAnnounce.transform.parent = objNGUIRoot.gameObject.transform;
      importantAnnounce.transform.localPosition = Vector3.zero;
      importantAnnounce.transform.localScale = Vector3.one;
      importantAnnounce.GetComponent<ImportantAnnounce>().setData((string)userData["important_announce_title"], (string)userData["important_announce_message"]);
      hideCircleLoading();
      initFlg = false;
      return;
    }

    if (TutorialMgr.Instance.isCleared())
    {
      // A pending asset download takes precedence over going home. Automatic start goes straight
      // to the download scene, while a manual start asks first.
      if (assetLoadFlg == true)
      {
        AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "setUserData:1");
        //最初に起動した時の処理
        if (AutoNextSceneFlag)
        {
          // On automatic start the download scene opens at once, without the confirmation window.
          changeScene(SurfDef.Scene.SCENE_ASSET_DOWNLOAD);
          AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "Open:DownloadConfirmWindow");
        }
        else
        {

          AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "setUserData:2");

          PopUpExplanatory downloadConfirmWindow = objNGUIRoot.transform.FindChild("DownloadConfirmWindow").GetComponent<PopUpExplanatory>();
          // Closing the confirmation window reaches tapBtn as PopUpExplantoryCloseBtn, which opens
          // the download scene.
          downloadConfirmWindow.setCloseBtn(this, "tapBtn");
          downloadConfirmWindow.gameObject.SetActive(true);

          downloadConfirmWindow.openWindow();

          hideCircleLoading();
        }
        // On either download path nothing more is loaded here, and the download scene takes over.
        return;
      }
      else
      {
        AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "setUserData:3");

        //端末ID変更時にメモリーのデータを初期化してなかったので修正
        inputMemory((IDictionary)userData["memory_list_result"]);
        inputDeck((Dictionary<string, object>)userData["deck_list_result"]);
        // Items are added by id into holders that prelogin emptied.
        inputItem((Dictionary<string, object>)userData["item_list_result"]);

        // Gacha history is replaced only when the key is present. Otherwise the previous list is
        // kept.
        if (userData.Contains("gasha_history_result"))
        {
          //ガシャ履歴のリセット
          AppMgr.gashaHistoryList.Clear();

          // Each history entry is a string and is stored in the order received.
          foreach (string history in (IList)userData["gasha_history_result"])
          {
            //ガシャ履歴の送られてきた要素分だけ追加
            AppMgr.gashaHistoryList.Add(history);
          }
        }

        //メモリーのデータ格納が終わったら、ホームシーンへ
        StartCoroutine(GoHomeScene());
      }
    }
    else if (assetLoadFlg_Tutorial == true)
    {
      // The loading circle is not hidden on this path. The new scene replaces the title.
      changeScene(SurfDef.Scene.SCENE_TUTORIAL_ASSET_DOWNLOAD);
    }
    else
    {
      // GoTutorialScene loads sounds and then hands control to TutorialMgr.
      StartCoroutine(GoTutorialScene());
    }
  }

  /// <summary>
  /// Waits for the sound load and then starts the tutorial, passing this scene manager to
  /// TutorialMgr.Play.
  /// </summary>
  public IEnumerator GoTutorialScene()
  {
    // サウンドをロード.
    yield return StartCoroutine(objSound.LoadSound(null));

    // Sounds are loaded before the tutorial starts playing.
    TutorialMgr.Instance.Play(this);
  }

  /// <summary>
  /// Runs after the login response. It initialises the base loader, reads the local script, tips,
  /// atlas, tutorial and asset-version files in a fixed order, and loads the rules text. Then it
  /// builds the consent popup and branches on loginResultType. The two asset-list steps set the
  /// flags that setUserData reads, so they must finish before any branch reaches setUserData.
  /// </summary>
  public IEnumerator setLoginData(int loginResultType, string loginResultTxt, IDictionary normalIdUserData, IDictionary deviceIdUserData)
  {
    // ベース読み込み.
    yield return StartCoroutine(AppMgr.baseLoaderScript.Initialize());

    // The tutorial asset list is read first. analysisTutorialFileListGet compares its FileVersion
    // and may set assetLoadFlg_Tutorial.
    string fileName = "script_file_cache_tutorial_list.json";
    yield return StartCoroutine(scriptTxtLoader.Read(fileName));

    //チュートリアル用シナリオデータ取得.
    string msgTutorial = scriptTxtLoader.Get();
    yield return StartCoroutine(analysisTutorialFileListGet(msgTutorial));

    // The main asset list follows. analysisFileListGet may set assetLoadFlg and queue bundles that
    // are not cached.
    fileName = "script_file_cache_list.json";
    yield return StartCoroutine(scriptTxtLoader.Read(fileName));

    //メインシナリオデータ取得.
    string msg = scriptTxtLoader.Get();
    yield return StartCoroutine(analysisFileListGet(msg));

    // The rules text is loaded here so it is ready before the consent popup can open below.
    yield return StartCoroutine(loadRuleTxt());

    //Read TIPSデータ.
    fileName = "script_tips_text_list.txt";
    yield return StartCoroutine(scriptTxtLoader.Read(fileName));
    msg = scriptTxtLoader.Get();
    yield return StartCoroutine(loadStreamingTipsText(msg));

    fileName = "atlas_suffix.json";
    yield return StartCoroutine(scriptTxtLoader.Read(fileName));
    // The atlas suffix JSON is handed to ABSprite as raw text.
    ABSprite.SetSuffixData(scriptTxtLoader.Get());

    //チュートリアルシーケンスデータを読み込む.
    fileName = "tutorial_serif.json";
    yield return StartCoroutine(scriptTxtLoader.Read(fileName));
    // The tutorial dialogue JSON is handed to TutorialMgr as raw text.
    TutorialMgr.Instance.SetSerifText(scriptTxtLoader.Get());

    fileName = "script_action_type_pos_list.txt";
    yield return StartCoroutine(scriptTxtLoader.Read(fileName));
    // The touch-action position list is stored as raw text for the battle scene.
    BattleMgr.scriptTxtLoaderTouchActionPos = scriptTxtLoader.Get();

    fileName = "asset_bundle_version_android.json";
    yield return StartCoroutine(scriptTxtLoader.Read(fileName));
    // The asset-bundle version JSON is parsed into AppMgr.assetBundleVersions.
    yield return StartCoroutine(DeserializeAssetBundleVersionJsonAndSave(scriptTxtLoader.Get()));

    // The result type and user data are kept so RuleOKBtn knows how to continue after consent.
    this.RuleConfLoginResultType = loginResultType;
    this.ruleConfNormalIdUserData = normalIdUserData;
    // A new consent popup is built on every run. All three of its buttons call tapBtn, which tells
    // them apart by button name.
    ruleConfPopUp = RuleConfPopUp.createInstance(objNGUIRoot.transform);
    ruleConfPopUp.setBtnEvent(RuleConfPopUp.BtnType.OK, new EventDelegate(this, "tapBtn"));
    ruleConfPopUp.setBtnEvent(RuleConfPopUp.BtnType.CANCEL, new EventDelegate(this, "tapBtn"));
    ruleConfPopUp.setBtnEvent(RuleConfPopUp.BtnType.RULE, new EventDelegate(this, "tapBtn"));
    // The popup starts hidden, and only the branches below open it.
    ruleConfPopUp.gameObject.SetActive(false);

    switch (loginResultType)
    {
      //OK.
      case 1:
        // A non-zero stored flag means the terms were already accepted, so the login goes straight
        // on. Otherwise the consent popup opens, and RuleOKBtn resumes with the data saved above.
        if(EncryptPlayerPrefs.GetInt (SurfDef.PLAYER_PREFS_NAME[(int)SurfDef.PLAYER_PREFS_TYPE.RULE_CONF_FLAG]) != 0) {
          // A player who already agreed goes straight to setUserData, with no popup.
          setUserData (normalIdUserData);
        } else {
          hideCircleLoading ();

          ruleConfPopUp.openWindow ();
        }

        break;
      //端末ID変更検知
      case 2:
      //端末IDがない時
      case 3:
      //問い合わせID取得&ターン機能
      case 4:
        // For the account-choice results, consent comes first. The choice modal is built hidden
        // and only shown after RuleOKBtn.
        ruleConfPopUp.openWindow();
        // createMessageModal hides the loading circle, and the modal stays hidden until RuleOKBtn
        // shows it.
        messageModal = createMessageModal(loginResultType, loginResultTxt, normalIdUserData, deviceIdUserData);
        messageModal.gameObject.SetActive(false);
        // setUserData is not reached on this branch until the player picks an account through the
        // modal.
        yield break;
      //新規ユーザー
      case 5:
        AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "new user");

        // A new user's ids are saved before consent. Cancelling and returning to the title then
        // logs in as the same account.
        setNoramlIdAndUserId((string)normalIdUserData["normal_id"], System.Convert.ToInt32(normalIdUserData["user_id"]));

        // After consent, RuleOKBtn calls setUserData with the new user's data saved in
        // ruleConfNormalIdUserData.
        ruleConfPopUp.openWindow();

        hideCircleLoading();

        break;
      case 0:
      //ERROR
      default:
        //ここに来たらバグ
        StartCoroutine(AppMgr.SetError("login error unknown loginResultType=" + loginResultType, SurfDef.ErrorType.NULL));
        break;
    }
  }

  // デッキ情報格納.
  public static void ParseCallBackDeck(string text)
  {
    Dictionary<string, object> jsonData = Json.Deserialize(text) as Dictionary<string, object>;

    inputDeck(jsonData);
  }

  // デッキ情報格納.
  public static void inputDeck (Dictionary<string, object> jsonData)
  {
    //キャラクターMAXパラメーター
    if (jsonData.ContainsKey("max_chara_parameter"))
    {
      // Only the pow value of max_chara_parameter is used, and it becomes the radar chart maximum.
      IDictionary characterMaxParameter = (IDictionary)jsonData["max_chara_parameter"];
      AppMgr.radarChartMaxValue = System.Convert.ToInt32(characterMaxParameter["pow"]);
    }

    // ユーザーデータ
    AppMgr.userData.mainTeamNo = System.Convert.ToInt32(jsonData["main_team"]);

    // 合同学校マスター.
    AppMgr.schoolMasterDataList.Clear();
    // Schools are keyed by id, so a repeated school id throws.
    foreach (IDictionary highSchoolData in (IList)(jsonData["high_school"]))
    {
      MasterDataSchool masterData = new MasterDataSchool();

      masterData.id = System.Convert.ToInt32(highSchoolData["id"]);
      masterData.name = (string)highSchoolData["name"];
      masterData.shortName = (string)highSchoolData["short_name"];
      masterData.colorHue = System.Convert.ToInt32(highSchoolData["color_hue"]);

      AppMgr.schoolMasterDataList.Add(masterData.id, masterData);
    }

    AppMgr.deckBonusList.Clear();
    // The bonus list is cleared even when deck_bonus_list is absent, so it never keeps entries
    // from an earlier call.
    if (jsonData.ContainsKey("deck_bonus_list"))
    {
      foreach (IDictionary deckBonusInfo in (IList)(jsonData["deck_bonus_list"]))
      {
        DeckBonusData deckBonus = new DeckBonusData();

        deckBonus.bonusID = System.Convert.ToInt32(deckBonusInfo["id"]);
        deckBonus.schoolID = System.Convert.ToInt32(deckBonusInfo["school_id"]);
        deckBonus.bonusName = (string)deckBonusInfo["bonus_name"];
        deckBonus.explanatory = (string)deckBonusInfo["explanatory"];
        deckBonus.minRate = System.Convert.ToInt32(deckBonusInfo["min_rate"]);
        deckBonus.maxRate = System.Convert.ToInt32(deckBonusInfo["max_rate"]);
        // value_rate is read as a double and narrowed to float. The other numeric bonus fields are
        // integers.
        deckBonus.valueRate = (float)System.Convert.ToDouble(deckBonusInfo["value_rate"]);
        deckBonus.addPowerRate = System.Convert.ToInt32(deckBonusInfo["add_power_rate"]);
        deckBonus.mainCharaID = System.Convert.ToInt32(deckBonusInfo["main_chara_id"]);
        // The two action types and the sub position type are cast from raw integers into their
        // enums.
        deckBonus.mainSkillActionType = (BattleDef.ActionType)System.Convert.ToInt32(deckBonusInfo["main_chara_action"]);
        deckBonus.subSkillActionType = (BattleDef.ActionType)System.Convert.ToInt32(deckBonusInfo["sub_chara_action"]);
        deckBonus.subPosType = (DeckBonusData.PosJudgeType)System.Convert.ToInt32(deckBonusInfo["sub_chara_pos_type"]);
        deckBonus.conditionText = (string)deckBonusInfo["condition_text"];
        deckBonus.equipmentRate = System.Convert.ToInt32(deckBonusInfo["equipment_rate"]);

        // NeedMemoryIds is keyed by memory id, so a repeated id in need_memory_ids throws.
        foreach (object id in (IList)deckBonusInfo["need_memory_ids"])
        {
          // Every required memory starts as not yet owned.
          deckBonus.NeedMemoryIds.Add(System.Convert.ToInt32(id), false);
        }

        // Five sub-character slots are always added, including slots the server fills with 0.
        deckBonus.subCharaIDList.Add(System.Convert.ToInt32(deckBonusInfo["sub_chara_id1"]));
        deckBonus.subCharaIDList.Add(System.Convert.ToInt32(deckBonusInfo["sub_chara_id2"]));
        deckBonus.subCharaIDList.Add(System.Convert.ToInt32(deckBonusInfo["sub_chara_id3"]));
        deckBonus.subCharaIDList.Add(System.Convert.ToInt32(deckBonusInfo["sub_chara_id4"]));
        deckBonus.subCharaIDList.Add(System.Convert.ToInt32(deckBonusInfo["sub_chara_id5"]));

        AppMgr.deckBonusList.Add(deckBonus);
      }
    }

    AppMgr.deckBonusSpecialUPList.Clear();
    // Special-up entries are cleared and then filled only when the key is present.
    if (jsonData.ContainsKey("deck_bonus_special_up"))
    {
      foreach (IDictionary specialUPInfo in (IList)(jsonData["deck_bonus_special_up"]))
      {
        DeckBonusData.SpecialUP SUP = new DeckBonusData.SpecialUP();

        SUP.eventID = System.Convert.ToInt32(specialUPInfo["event_id"]);
        SUP.deckBonusID = System.Convert.ToInt32(specialUPInfo["deck_bonus_id"]);
        SUP.addPowerRate = System.Convert.ToInt32(specialUPInfo["add_power_rate"]);

        // Special-up entries are keyed by the event and bonus pair. A repeated pair throws.
        AppMgr.deckBonusSpecialUPList.Add(DeckBonusData.SpecialUP.getKey(SUP.eventID, SUP.deckBonusID), SUP);
      }
    }

    // キャラクターデータ.
    foreach (IDictionary personalData in (IList)(jsonData["chara_list"]))
    {
      CharaData personalPersonalData = new CharaData();

      personalPersonalData.userCharaId = System.Convert.ToInt32(personalData["user_chara_id"]);
      personalPersonalData.masterCharaId = System.Convert.ToInt32(personalData["master_chara_id"]);
      personalPersonalData.familyName = (string)personalData["family_name"];
      personalPersonalData.firstName = (string)personalData["first_name"];
      personalPersonalData.schoolType = System.Convert.ToInt32(personalData["school_type"]);
      personalPersonalData.player = System.Convert.ToInt32(personalData["player"]);
      // The position and team class come from the server here. inputTraining may later overwrite
      // teamClass on these same objects.
      personalPersonalData.position = (BattleDef.CharaPos)System.Convert.ToInt32(personalData["position"]);
      personalPersonalData.teamClass = (TeamOrganizeDef.TeamClass)System.Convert.ToInt32(personalData["team_class"]);
      // totalStatus starts with the level and experience values. The stat totals are added further
      // down.
      personalPersonalData.totalStatus.lv = System.Convert.ToInt32(personalData["lv"]);
      personalPersonalData.totalStatus.exp = System.Convert.ToInt32(personalData["exp"]);
      personalPersonalData.totalStatus.expMax = System.Convert.ToInt32(personalData["next_exp"]);
      // statusCharacter holds the current stats, and firstStatus below holds the default_ stats.
      personalPersonalData.statusCharacter.power = System.Convert.ToInt32(personalData["pow"]);
      personalPersonalData.statusCharacter.speed = System.Convert.ToInt32(personalData["spd"]);
      personalPersonalData.statusCharacter.technique = System.Convert.ToInt32(personalData["tec"]);
      personalPersonalData.statusCharacter.brain = System.Convert.ToInt32(personalData["brn"]);
      personalPersonalData.statusCharacter.staminaMax = System.Convert.ToInt32(personalData["stm"]);
      personalPersonalData.statusCharacter.jump = System.Convert.ToInt32(personalData["jmp"]);
      personalPersonalData.firstStatus.power = System.Convert.ToInt32(personalData["default_pow"]);
      personalPersonalData.firstStatus.speed = System.Convert.ToInt32(personalData["default_spd"]);
      personalPersonalData.firstStatus.technique = System.Convert.ToInt32(personalData["default_tec"]);
      personalPersonalData.firstStatus.brain = System.Convert.ToInt32(personalData["default_brn"]);
      personalPersonalData.firstStatus.staminaMax = System.Convert.ToInt32(personalData["default_stm"]);
      personalPersonalData.firstStatus.jump = System.Convert.ToInt32(personalData["default_jmp"]);
      personalPersonalData.handType = (Character.HandType)System.Convert.ToInt32(personalData["hand_type"]);
      // max_set_number gives the number of memory slots the character can equip.
      personalPersonalData.memoryEquipmentCount = System.Convert.ToInt32(personalData["max_set_number"]);

      //--->EQUIPMENT_RELEASE_NEED_ITEM
      personalPersonalData.equipmentReleaseNeedItemList.Clear();
      // need_items may be null, which leaves the release-item table empty.
      IList needItems = (IList)personalData["need_items"];
      if (needItems != null)
      {
        foreach (IDictionary jsonItemData in needItems)
        {
          CharacterDetailDef.EquipmentReleaseNeedItem needItem = new CharacterDetailDef.EquipmentReleaseNeedItem();
          needItem.id = System.Convert.ToInt32(jsonItemData["item_id"]);
          needItem.count = System.Convert.ToInt32(jsonItemData["value"]);
          needItem.charaID = System.Convert.ToInt32(jsonItemData["master_chara_id"]);
          int key = System.Convert.ToInt32(jsonItemData["set_number"]);
          // Release items are grouped by set number. Each slot's list collects every item needed
          // to unlock it.
          if (!personalPersonalData.equipmentReleaseNeedItemList.ContainsKey(key))
          {
            // A new list is created the first time a set number appears, and later items with the
            // same set number join that list. Two items for set 2 and one for set 3 give two
            // lists, of two items and one item.
            personalPersonalData.equipmentReleaseNeedItemList.Add(
              key,
              new List<CharacterDetailDef.EquipmentReleaseNeedItem>()
            );
          }
          personalPersonalData.equipmentReleaseNeedItemList[key].Add(needItem);
        }
      }
      //<---EQUIPMENT_RELEASE_NEED_ITEM

      // 絆データ.
      if (personalData["bonds_list"] != null)
      {
        foreach (IDictionary bondsData in (IList)personalData["bonds_list"])
        {
          BondData bondsDataObject = new BondData();
          // Each bond records the user character it belongs to, before setJsonData reads the rest
          // of its data.
          bondsDataObject.charaId = personalPersonalData.userCharaId;
          bondsDataObject.setJsonData(bondsData);

          // Bonds are keyed by partner, so one partner may appear only once per character.
          personalPersonalData.BondDataList.Add(bondsDataObject.partnerId, bondsDataObject);
        }
      }

      // 装備メモリー.
      if (personalData["memory_list"] != null)
      {
        foreach (IDictionary jsonMemoryData in (IList)personalData["memory_list"])
        {
          MemoryData megmeryData = new MemoryData();
          if (jsonMemoryData != null)
          {
            // When the id is not in memoryDataList, TryGetValue replaces megmeryData with null.
            // Equipped memories that are not loaded yet are therefore skipped rather than added.
            AppMgr.memoryDataList.TryGetValue(System.Convert.ToInt32(jsonMemoryData["user_memory_id"]), out megmeryData);
          }

          if (megmeryData != null)
          {
            // Only memories found in memoryDataList are listed on the character.
            personalPersonalData.MemoryIDList.Add(megmeryData.userMemoryID);
            if (jsonMemoryData != null)
            {
              // The flag is set on the shared MemoryData object in memoryDataList, not on a copy.
              AppMgr.memoryDataList[System.Convert.ToInt32(jsonMemoryData["user_memory_id"])].isEquipment = true;
            }
          }
        }
      }

      // キャラ装備のメモリー
      MemoryData dressMemory = new MemoryData();
      // When dress_memory_id is unknown, TryGetValue stores null, so DressMemory may be null.
      AppMgr.memoryDataList.TryGetValue(System.Convert.ToInt32(personalData["dress_memory_id"]), out dressMemory);
      personalPersonalData.DressMemory = dressMemory;

      // The memory bonuses to each stat are read from the server as memory_add_ values.
      personalPersonalData.statusMemory.brain = System.Convert.ToInt32(personalData["memory_add_brn"]);
      personalPersonalData.statusMemory.jump = System.Convert.ToInt32(personalData["memory_add_jmp"]);
      personalPersonalData.statusMemory.power = System.Convert.ToInt32(personalData["memory_add_pow"]);
      personalPersonalData.statusMemory.speed = System.Convert.ToInt32(personalData["memory_add_spd"]);
      personalPersonalData.statusMemory.staminaMax = System.Convert.ToInt32(personalData["memory_add_stm"]);
      personalPersonalData.statusMemory.technique = System.Convert.ToInt32(personalData["memory_add_tec"]);

      // addStatus adds the character stats and then the memory bonuses into totalStatus.
      personalPersonalData.totalStatus.addStatus(personalPersonalData.statusCharacter);
      personalPersonalData.totalStatus.addStatus(personalPersonalData.statusMemory);

      // Removing before adding lets a repeated user_chara_id replace the earlier entry instead of
      // throwing on a duplicate key.
      if (AppMgr.charaDataList.ContainsKey(personalPersonalData.userCharaId))
      {
        AppMgr.charaDataList.Remove(personalPersonalData.userCharaId);
      }

      AppMgr.charaDataList.Add(personalPersonalData.userCharaId, personalPersonalData);
    }

    // チーム編成情報
    foreach (IDictionary teamData in (IList)(jsonData["team_list"]))
    {
      TeamData team = new TeamData();

      team.teamStatus.brain = System.Convert.ToInt32(teamData["team_brn"]);
      team.teamStatus.jump = System.Convert.ToInt32(teamData["team_jmp"]);
      team.teamStatus.power = System.Convert.ToInt32(teamData["team_pow"]);
      team.teamStatus.speed = System.Convert.ToInt32(teamData["team_spd"]);
      team.teamStatus.staminaMax = System.Convert.ToInt32(teamData["team_stm"]);
      team.teamStatus.technique = System.Convert.ToInt32(teamData["team_tec"]);

      team.teamStatus.totalPower = System.Convert.ToInt32(teamData["total_power"]);
      // The team's bond total is always set to 0 here.
      team.teamStatus.totalBonds = 0;

      team.teamName = (string)teamData["team_name"];
      team.leaderCharaId = System.Convert.ToInt32(teamData["leader_chara_id"]);
      team.teamNo = System.Convert.ToInt32(teamData["team_no"]);
      foreach (IDictionary teamMemberData in (IList)(teamData["team_member_list"]))
      {
        CharaData tempData = new CharaData();

        int userCharaID = System.Convert.ToInt32(teamMemberData["user_chara_id"]);

        // An id of 0 marks an empty slot. The fresh CharaData is kept for it, so the slot records
        // that object's default id.
        if (userCharaID != 0)
        {
          // A non-zero id is looked up in charaDataList, so the team lists the stored character's
          // id.
          AppMgr.charaDataList.TryGetValue(userCharaID, out tempData);
        }
        team.charaIDList.Add(tempData.userCharaId);
      }

      // Teams are appended, not replaced. A second call without prelogin in between would
      // therefore add the teams again.
      AppMgr.teamDataList.Add(team);
    }

    // Derived status is recalculated after characters and teams are both loaded.
    AppMgr.statusCalc();
  }

  /// <summary>
  /// Parses raw JSON and hands it to inputMemory.
  /// </summary>
  public static void webCallBackMemory(string text)
  {
    // デバッグ用のコールバック関数
    Dictionary<string, object> jsonData = Json.Deserialize(text) as Dictionary<string, object>;

    inputMemory(jsonData);
  }

  /// <summary>
  /// Adds or replaces memories by user memory id, then loads the evolution, addition, level and
  /// effect master tables. memory_list and all the master keys except master_memory_status are read
  /// directly, so they must be present.
  /// </summary>
  public static void inputMemory(IDictionary jsonData)
  {
    foreach (IDictionary personalData in (IList)(jsonData["memory_list"]))
    {
      MemoryData memoryData = new MemoryData();

      // setJsonData fills the memory, including the userMemoryID used as the key below.
      memoryData.setJsonData(personalData);

      // A repeated user_memory_id replaces the stored memory, so a later call refreshes data
      // rather than throwing.
      if (AppMgr.memoryDataList.ContainsKey(memoryData.userMemoryID))
      {
        AppMgr.memoryDataList.Remove(memoryData.userMemoryID);
      }

      AppMgr.memoryDataList.Add(memoryData.userMemoryID, memoryData);
    }

    // Memory master tables are replaced on every call. Only the status table is optional.
    AppMgr.setEvolMasterData((IList)jsonData["evol_master_data"]);
    AppMgr.setEvolItemData((IList)jsonData["evol_item_data"]);
    AppMgr.setMemoryAdditionData((IList)jsonData["master_memory_addition_lv"]);
    if (jsonData.Contains("master_memory_status"))
    {
      AppMgr.setMemoryLvNeedExpData((IList)jsonData["master_memory_status"]);
    }
    AppMgr.setMemoryEffectTypes((IList)jsonData["memory_effects"]);
  }

  /// <summary>
  /// Parses raw JSON and hands it to inputTraining.
  /// </summary>
  public static void ParseCallBackTraining(string text)
  {
    Dictionary<string, object> jsonData = Json.Deserialize(text) as Dictionary<string, object>;

    inputTraining(jsonData);
  }

  /// <summary>
  /// Rebuilds the training areas and reward icon assets, works out which menus and areas are
  /// cleared, and assigns team roles from chara_deck. Clearing is judged against
  /// AppMgr.userData.trainingIDNow, so setUserData must have stored that value first.
  /// </summary>
  public static void inputTraining(Dictionary<string, object> jsonData)
  {
    // ユーザーデータ
    AppMgr.trainingDataList = new Dictionary<int, TrainingData>();

    // 修行で使用するアセット情報
    TrainingMgr.assetMemoryList.Clear();

    // ユーザーデータ
    IDictionary userData = (IDictionary)jsonData;

    int showRanking = System.Convert.ToInt32(userData["show_ranking"]);

    // Any non-zero value is normalised to 1.
    if (showRanking == 0)
    {
      AppMgr.showRanking = 0;
    }
    else
    {
      AppMgr.showRanking = 1;
    }

    // エリアデータ.
    IList areaList = (IList)jsonData["area_list"];
    foreach (IDictionary areaListJsonData in areaList)
    {

      TrainingData trainingData = new TrainingData();

      trainingData.trainingList = new Dictionary<int, TrainingData.TrainingMenuInfo>();
      trainingData.areaID = System.Convert.ToInt32(areaListJsonData["area_id"]);
      trainingData.areaName = (string)areaListJsonData["area_name"];
      trainingData.rewardItemID = System.Convert.ToInt32(areaListJsonData["reward_item_id"]);
      trainingData.rewardType = (TrainingDef.RewardType)System.Convert.ToInt32(areaListJsonData["reward_type"]);
      trainingData.rewardName = (string)areaListJsonData["reward_name"];
      // The memory reward is read only when the area carries one.
      if (areaListJsonData["memory_reward_data"] != null)
      {
        IDictionary memoryRewardData = (IDictionary)areaListJsonData["memory_reward_data"];
        trainingData.rewardMemoryData.setRewardJsonData(memoryRewardData);
      }
      trainingData.rewardValue = System.Convert.ToInt32(areaListJsonData["reward_num"]);
      // Each area starts as not cleared. The menu count below decides whether it becomes cleared.
      trainingData.isClear = false;

      // Only one icon asset is kept per reward item id, even when several areas share the reward.
      if (trainingData.rewardType == TrainingDef.RewardType.MEMORY && !TrainingMgr.assetMemoryList.ContainsKey(trainingData.rewardItemID))
      {
        ASSET asset = new ASSET();
        // The icon asset comes from the small memory bundle and is built from the area's reward
        // memory.
        asset = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_S, trainingData.rewardMemoryData);
        TrainingMgr.assetMemoryList.Add(trainingData.rewardItemID, asset);
      }

      // The page sum starts at 1 and is reduced by 1 at the end, so progressMax ends up equal to
      // the number of menus in the area. For example, five training entries give a sum of 6 and
      // progressMax 5.
      int trainingPageSum = 1;
      int trainingPageClear = 0;

      // トレーニング内容.
      foreach (IDictionary trainingListJsonData in (IList)areaListJsonData["training_list"])
      {
        TrainingData.TrainingMenuInfo trainingMenuInfo = new TrainingData.TrainingMenuInfo();

        trainingMenuInfo.trainingID = System.Convert.ToInt32(trainingListJsonData["training_id"]);
        trainingMenuInfo.trainingName = (string)trainingListJsonData["name"];
        trainingMenuInfo.cost = System.Convert.ToInt32(trainingListJsonData["cost"]);
        // progressMax here is the menu's own progress limit, which is separate from the area total
        // computed below.
        trainingMenuInfo.progressMax = System.Convert.ToInt32(trainingListJsonData["progress_max"]);
        trainingMenuInfo.rewardItemID = System.Convert.ToInt32(trainingListJsonData["reward_item_id"]);
        trainingMenuInfo.rewardType = (TrainingDef.RewardType)System.Convert.ToInt32(trainingListJsonData["reward_type"]);
        trainingMenuInfo.rewardName = (string)trainingListJsonData["reward_name"];
        trainingMenuInfo.battleBGMID = System.Convert.ToInt32(trainingListJsonData["battle_bgm_id"]);

        if (trainingListJsonData["memory_reward_data"] != null)
        {
          IDictionary memoryRewardData = (IDictionary)trainingListJsonData["memory_reward_data"];
          trainingMenuInfo.rewardMemoryData = new MemoryData();
          trainingMenuInfo.rewardMemoryData.setRewardJsonData(memoryRewardData);
        }
        trainingMenuInfo.rewardValue = System.Convert.ToInt32(trainingListJsonData["reward_num"]);
        trainingMenuInfo.trainingType = (TrainingDef.TrainingMenuType)System.Convert.ToInt32(trainingListJsonData["training_type"]);
        trainingMenuInfo.progressNow = System.Convert.ToInt32(trainingListJsonData["progress_now"]);
        // A menu counts as new only when new_flag equals NewFlag.NEW.
        trainingMenuInfo.isNew = (System.Convert.ToInt32(trainingListJsonData["new_flag"]) == (int)TrainingDef.NewFlag.NEW) ? true : false;
        trainingMenuInfo.isClear = false;

        if (trainingMenuInfo.rewardType == TrainingDef.RewardType.MEMORY && !TrainingMgr.assetMemoryList.ContainsKey(trainingMenuInfo.rewardItemID))
        {
          ASSET asset = new ASSET();
          asset = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_S, trainingMenuInfo.rewardMemoryData);
          TrainingMgr.assetMemoryList.Add(trainingMenuInfo.rewardItemID, asset);
        }

        // クリア数のカウント
        if (trainingMenuInfo.trainingID < AppMgr.userData.trainingIDNow)
        {
          trainingPageClear++;
          trainingMenuInfo.isClear = true;
        }

        // Each menu gets its own empty bonus table, whether or not chara_exp_bonus is sent.
        trainingMenuInfo.charaExpBonusList = new Dictionary<int, TrainingData.TrainingMenuInfo.CharaExpData>();
        if (trainingListJsonData.Contains("chara_exp_bonus"))
        {
          // A value that is not a JSON object, such as an empty array, becomes null through as and
          // is skipped.
          IDictionary charaExpBonusObject = trainingListJsonData["chara_exp_bonus"] as IDictionary;
          if (charaExpBonusObject != null)
          {
            foreach (IDictionary bonusData in (IList)charaExpBonusObject["list"])
            {
              TrainingData.TrainingMenuInfo.CharaExpData newData = new TrainingData.TrainingMenuInfo.CharaExpData();
              newData.rate = System.Convert.ToSingle(bonusData["bonus_rate"]);
              // chara_id goes through Int16, so any value outside -32768..32767 raises
              // OverflowException.
              int charaID = System.Convert.ToInt16(bonusData["chara_id"]);

              // When the same character appears more than once, only the highest bonus_rate is
              // kept. Rates 1.2 and 1.5 for one id leave 1.5.
              if (!trainingMenuInfo.charaExpBonusList.ContainsKey(charaID))
              {
                trainingMenuInfo.charaExpBonusList.Add(charaID, newData);
              }
              else
              {
                TrainingData.TrainingMenuInfo.CharaExpData oldData = trainingMenuInfo.charaExpBonusList[charaID];
                if (oldData.rate < newData.rate)
                {
                  trainingMenuInfo.charaExpBonusList.Remove (charaID);
                  trainingMenuInfo.charaExpBonusList.Add (charaID, newData);
                }
              }
            }

            // The bonus text is stored once for the whole menu.
            trainingMenuInfo.charaExpBonusText = System.Convert.ToString(charaExpBonusObject["text"]);
          }
        }

        // Menus are keyed by training id, so a repeated id inside one area throws.
        trainingData.trainingList.Add(trainingMenuInfo.trainingID, trainingMenuInfo);
        trainingPageSum++;
      }
      trainingData.progressMax = trainingPageSum - 1;
      trainingData.progressNow = trainingPageClear;
      // An area is cleared once every menu is cleared. An area with no training entries has 0 == 0
      // and is also marked cleared.
      if(trainingData.progressNow == trainingData.progressMax)
      {
        trainingData.isClear = true;
      }
      // Areas are keyed by area id, so a repeated area throws.
      AppMgr.trainingDataList.Add(trainingData.areaID, trainingData);

    }

    //------>EQUIPMENT_RELEASE_NEED_ITEM
    //--->チームデータ取得
    int teamIndex = 0; //トレーニング時のチームデータ取得
    // chara_deck is required. Its order sets the team roles.
    foreach (IDictionary charaDataJson in (IList)jsonData["chara_deck"])
    {
      CharaData charaData = new CharaData();
      int userCharaId = System.Convert.ToInt32(charaDataJson["id"]);
      AppMgr.charaDataList.TryGetValue(userCharaId, out charaData);

      // An id that is not in charaDataList gets a fresh placeholder, which is not stored. Its role
      // is therefore lost, and the training team records the placeholder's default id.
      if (charaData == null)
      {
        charaData = new CharaData();
      }

      // The position in chara_deck decides the role. Indexes 0 to 5 are the six starters, index 6
      // is the libero, and every later index is support. The role is written onto the shared
      // CharaData in charaDataList, so it also changes what other screens see for that character.
      if (teamIndex <= 5)
      {
        charaData.teamClass = TeamOrganizeDef.TeamClass.STARTING_MEMBER;
      }
      else if (teamIndex == 6)
      {
        charaData.teamClass = TeamOrganizeDef.TeamClass.STARTING_LIBERO;
      }
      else
      {
        charaData.teamClass = TeamOrganizeDef.TeamClass.SUPPORT;
      }
      // The index counts every entry, placeholders included, so roles follow positions in
      // chara_deck.
      teamIndex++;

      // trainingTeamData is only recreated in webCallBackPrelogin. Each call here appends to the
      // existing id list.
      AppMgr.trainingTeamData.charaIDList.Add(charaData.userCharaId);
    }
    //<----チームデータ取得
    //<---EQUIPMENT_RELEASE_NEED_ITEM

  }

  /// <summary>
  /// Parses raw JSON and hands it to inputGasha.
  /// </summary>
  public void webCallBackGasha(string text)
  {
    // デバッグ用のコールバック関数
    Dictionary<string, object> jsonData = Json.Deserialize(text) as Dictionary<string, object>;

    inputGasha(jsonData);
  }

  /// <summary>
  /// Rebuilds the gacha list from the server. It reads the free gacha texts and tab types, then
  /// each gacha's display fields, its memory lists, its lot groups with their scratch data, and any
  /// event point data. It needs AppMgr.nowDateTime from login, which becomes the sale end of every
  /// lot.
  /// </summary>
  public static void inputGasha(Dictionary<string, object> jsonData)
  {
    AppMgr.gashaDataList = new List<GashaData>();
    // The same long unboxing is used here, so free_gasha_point must be a whole number.
    AppMgr.userData.nowFreeGashaPoint = (int)(long)jsonData["free_gasha_point"];

    // フリーガシャのダイアログのバグ修正.
    GashaDef.FREE_GASHA_EXPLANATORY_LABEL = (string)jsonData["explanatory_label"];

    GashaDef.FREE_GASHA_CONF_MONE_LABEL = (string)jsonData["conf_mone_label"];

    GashaDef.FREE_GASHA_CONF_MONE_LABEL_NG = (string)jsonData["conf_mone_label_ng"];

    // Tab types are cleared before filling. They are keyed by type, so a repeated type throws.
    GashaData.tabTypes.Clear();

    foreach (IDictionary tabData in (IList)jsonData["gasha_tab_types"])
    {
      GashaData.TabType newTabType = new GashaData.TabType();
      newTabType.tabName = System.Convert.ToString(tabData["name"]);
      GashaData.tabTypes.Add(System.Convert.ToInt32(tabData["type"]), newTabType);
    }

    // ガシャ内容.
    foreach (IDictionary gashaJsonData in (IList)jsonData["gasha_list"])
    {
      GashaData gashaData = new GashaData();

      gashaData.gashaId = System.Convert.ToInt32(gashaJsonData["gasha_id"]);

      gashaData.eventId = System.Convert.ToInt32(gashaJsonData["event_id"]);

      gashaData.titleImgId = System.Convert.ToInt32(gashaJsonData["title_img_id"]);

      gashaData.gashaName = (string)gashaJsonData["name"];

      gashaData.badgeImgId = System.Convert.ToInt32(gashaJsonData["badge_img_id"]);

      gashaData.appealImgId = System.Convert.ToInt32(gashaJsonData["appeal_img_id"]);

      gashaData.backImgId = System.Convert.ToInt32(gashaJsonData["back_img_id"]);

      gashaData.firstRollImgId = System.Convert.ToInt32(gashaJsonData["first_roll_img_id"]);

      // Convert.ToBoolean accepts a JSON boolean or a number, where any non-zero number means
      // true.
      gashaData.stepLoopFlag = System.Convert.ToBoolean(gashaJsonData["step_loop_flag"]);

      gashaData.gashaContent = (string)gashaJsonData["gasha_content"];

      gashaData.onceFlag = System.Convert.ToBoolean(gashaJsonData["once_flag"]);

      gashaData.layoutType = System.Convert.ToInt32(gashaJsonData["layout_type"]);

      gashaData.popupText = System.Convert.ToString(gashaJsonData["popup_text"]);

      gashaData.popupBtnText = System.Convert.ToString(gashaJsonData["popup_btn_text"]);

      gashaData.popupImgId = System.Convert.ToInt32(gashaJsonData["popup_img_id"]);

      gashaData.tabType = System.Convert.ToInt32(gashaJsonData["tab_type"]);

      gashaData.popupImgCaption = System.Convert.ToString(gashaJsonData["popup_img_caption"]);

      gashaData.popupTextCapiton = System.Convert.ToString(gashaJsonData["popup_text_caption"]);

      gashaData.memoryRateAttentionText = System.Convert.ToString(gashaJsonData["memory_rate_attention"]);

      gashaData.startDate = System.Convert.ToDateTime(gashaJsonData["start_date"]);
      // Convert.ToDateTime(null) already yields DateTime.MinValue. A missing start date therefore
      // means "always started".
      if (gashaJsonData["start_date"] == null)
      {
        gashaData.startDate = System.DateTime.MinValue;
      }

      gashaData.endDate = System.Convert.ToDateTime(gashaJsonData["end_date"]);
      // A missing end date is replaced with MaxValue, which means the gacha never ends. Without
      // this it would be MinValue, which reads as already ended.
      if (gashaJsonData["end_date"] == null)
      {
        gashaData.endDate = System.DateTime.MaxValue;
      }

      // Guaranteed roll pick-up memories are collected first, so the main list below can leave
      // them out.
      List<int> outRollPickMemoryIDs = new List<int>();

      if (gashaJsonData["memory_list_pick_up_roll"] != null)
      {
        foreach (IDictionary memoryData in (IList)gashaJsonData["memory_list_pick_up_roll"])
        {
          GashaDef.GashaOutMemoryData outMemoryData = new GashaDef.GashaOutMemoryData();

          outMemoryData.setData(memoryData);

          gashaData.rollPickUpMemoryList.Add(outMemoryData);
          outRollPickMemoryIDs.Add(outMemoryData.memoryData.masterMemoryID);
        }
      }

      List<GashaDef.GashaOutMemoryData> gashaOutMemoryList = new List<GashaDef.GashaOutMemoryData>();

      // memory_list is required for every gacha.
      foreach (IDictionary memoryData in (IList)gashaJsonData["memory_list"])
      {
        GashaDef.GashaOutMemoryData outMemoryData = new GashaDef.GashaOutMemoryData();

        outMemoryData.setData(memoryData);

        // Memories already in the guaranteed roll pick-up list are left out of both the pick-up
        // list and the normal list, so none of them shows twice.
        if (outRollPickMemoryIDs.Contains(outMemoryData.memoryData.masterMemoryID))
        {
          //ロール確定ピックアップメモリーリストと重複.
        }
        else
        {
          // Apart from those exclusions, each memory goes to the pick-up list or to the normal
          // list, based on its isPickUp flag.
          if (outMemoryData.isPickUp)
          {
            gashaData.pickUpMemoryList.Add(outMemoryData);
          }
          else
          {
            gashaOutMemoryList.Add(outMemoryData);
          }
        }
      }
      gashaData.memoyList = gashaOutMemoryList;

      //新型スクラッチガシャ.
      IDictionary jsonScratchRewardList = null;
      // Scratch rewards and positions are optional. When present, each is an object whose keys
      // match the lot_list keys.
      if (gashaJsonData["scratch_reward_list"] != null)
      {
        jsonScratchRewardList = (IDictionary)gashaJsonData["scratch_reward_list"];
      }

      IDictionary jsonScratchPositionList = null;
      if (gashaJsonData["scratch_position_list"] != null)
      {
        jsonScratchPositionList = (IDictionary)gashaJsonData["scratch_position_list"];
      }

      // ガチャ回数.
      Dictionary<int, List<GashaData.Lot>> kaisuuGashaData = new Dictionary<int, List<GashaData.Lot>>();
      // lot_list must be a JSON object. Each of its keys names one group of lots.
      Dictionary<string, object> jsonLotList = (Dictionary<string, object>)gashaJsonData["lot_list"];

      foreach (string key in jsonLotList.Keys)
      {
        List<GashaData.Lot> gashaLotData = new List<GashaData.Lot>();

        foreach (IDictionary lotJsonData in (IList)jsonLotList[key])
        {
          GashaData.Lot data = new GashaData.Lot();

          data.lotName = System.Convert.ToString(lotJsonData["lot_name"]);

          data.gashaId = System.Convert.ToInt32(lotJsonData["gasha_id"]);

          data.gashaLotId = System.Convert.ToInt32(lotJsonData["gasha_lot_id"]);

          data.appealImgId = System.Convert.ToInt32(lotJsonData["appeal_img_id"]);

          data.price = System.Convert.ToInt32(lotJsonData["price"]);

          // The guaranteed rarity for a single pull is read from once_promise_rarity_1.
          data.oncePromiseRarity = System.Convert.ToInt32(lotJsonData["once_promise_rarity_1"]);

          // Any non-zero flag means true.
          data.oncePromiseRollPickupFlag = !(System.Convert.ToInt32(lotJsonData["once_promise_roll_pic_up_flag"]) == 0);

          data.salePrice = System.Convert.ToInt32(lotJsonData["sale_price"]);

          data.rewardType = (GashaData.Lot.RewardType)System.Convert.ToInt32(lotJsonData["reward_type"]);

          data.rewardItemId = System.Convert.ToInt32(lotJsonData["reward_item_id"]);

          data.rewardNum = System.Convert.ToInt32(lotJsonData["reward_num"]);

          data.rewardItemName = System.Convert.ToString(lotJsonData["reward_item_name"]);

          data.rewardMemoryRarity = System.Convert.ToInt32(lotJsonData["reward_memory_rarity"]);

          data.rewardMemoryDirection = (MemoryDef.MemoryDirection)System.Convert.ToInt32(lotJsonData["reward_type"]);

          data.rewardMemoryName = System.Convert.ToString(lotJsonData["reward_memory_name"]);

          data.pullCount = System.Convert.ToInt32(lotJsonData["pull_count"]);

          // sale_end_flag goes through Convert.ToBoolean, so a JSON boolean or a number is
          // accepted.
          data.saleEndFlag = System.Convert.ToBoolean(lotJsonData["sale_end_flag"]);

          data.saleType = (GashaData.Lot.SALE_TYPE)System.Convert.ToInt32(lotJsonData["sale_type"]);

          // The sale end is set to the server time at login, not to a value from the lot data.
          data.saleEndDate = AppMgr.nowDateTime;

          data.itemID = System.Convert.ToInt32(lotJsonData["item_id"]);

          // Rates are stored by rarity from 1 to 6.
          data.rarityRates.Add(1, System.Convert.ToInt32(lotJsonData["rarity_rate_1"]));
          data.rarityRates.Add(2, System.Convert.ToInt32(lotJsonData["rarity_rate_2"]));
          data.rarityRates.Add(3, System.Convert.ToInt32(lotJsonData["rarity_rate_3"]));
          data.rarityRates.Add(4, System.Convert.ToInt32(lotJsonData["rarity_rate_4"]));
          data.rarityRates.Add(5, System.Convert.ToInt32(lotJsonData["rarity_rate_5"]));
          data.rarityRates.Add(6, System.Convert.ToInt32(lotJsonData["rarity_rate_6"]));

          //LOW値確認.
          foreach (KeyValuePair<int, int> rarityRate in data.rarityRates)
          {
            if (rarityRate.Value > 0)
            {
              if (data.lowRarity > rarityRate.Key)
              {
                data.lowRarity = rarityRate.Key;
              }
            }
          }

          //どんぴしゃ範囲(自分の意思に寄る要素).
          data.donpishaSize = (float)System.Convert.ToDouble(lotJsonData["donpisha_size"]);

          //ナイス範囲(とりあえず表示).
          data.niceSize = (float)System.Convert.ToDouble(lotJsonData["nice_size"]);

          //新型スクラッチガシャ.
          if (jsonScratchRewardList != null)
          {
            // This runs inside the lot loop, so every lot under one key receives the whole scratch
            // reward list for that key.
            if (jsonScratchRewardList.Contains(key))
            {
              foreach (IDictionary scratchRewardJsonData in (IList)jsonScratchRewardList[key])
              {
                GashaData.Lot.ScratchReward scratchReward = new GashaData.Lot.ScratchReward();

                scratchReward.rewardType = (GashaData.Lot.RewardType)System.Convert.ToInt32(scratchRewardJsonData["reward_type"]);

                scratchReward.rewardId = System.Convert.ToInt32(scratchRewardJsonData["reward_id"]);

                scratchReward.rewardItemId = System.Convert.ToInt32(scratchRewardJsonData["reward_item_id"]);

                scratchReward.rewardNum = System.Convert.ToInt32(scratchRewardJsonData["reward_num"]);

                scratchReward.rewardRarity = System.Convert.ToInt32(scratchRewardJsonData["rarity"]);

                // Only get_status 2 counts as obtained. Every other value leaves the reward
                // unobtained.
                if (System.Convert.ToInt32(scratchRewardJsonData["get_status"]) == 2)
                {
                  scratchReward.getFlag = true;
                }
                else
                {
                  scratchReward.getFlag = false;
                }

                // Scratch rewards are keyed by reward id, so a repeated reward id for one lot
                // throws.
                data.scratchRewardList.Add(scratchReward.rewardId, scratchReward);
              }
            }
          }

          if (jsonScratchPositionList != null)
          {
            if (jsonScratchPositionList.Contains(key))
            {
              foreach (IDictionary scratchPositionJsonData in (IList)jsonScratchPositionList[key])
              {
                // Positions are keyed by reward id, and the first entry for an id wins. The value
                // is true only when state is 2.
                if (!data.scratchPosList.ContainsKey(System.Convert.ToInt32(scratchPositionJsonData["reward_id"])))
                {
                  data.scratchPosList.Add(
                    System.Convert.ToInt32(scratchPositionJsonData["reward_id"]),
                    System.Convert.ToInt32(scratchPositionJsonData["state"]) == 2);
                }
              }
            }
          }

          // lotNum is indexed by the numeric lot_list key, so every key must parse as an integer.
          // The same parse builds the kaisuuGashaData key.
          gashaData.lotNum[int.Parse(key)] = System.Convert.ToInt32(lotJsonData["lot_num"]);
          gashaLotData.Add(data);
        }
        // Groups are keyed by the parsed number. Keys "1" and "01" would collide and throw.
        kaisuuGashaData.Add(int.Parse(key), gashaLotData);
      }

      gashaData.lotList = kaisuuGashaData;

      //新型スクラッチガシャ.
      if (gashaJsonData["scratch_data"] != null)
      {
        // scratch_data is optional and lists the scratch states for this gacha.
        foreach (IDictionary data in (IList)(gashaJsonData["scratch_data"]))
        {
          // Only scratch entries with status 1 are waiting, and each lot id is recorded once.
          if (System.Convert.ToInt32(data["status"]) == 1)
          {
            int lotId = System.Convert.ToInt32(data["gasha_lot_id"]);
            if (!gashaData.scratchWaitLotIdList.Contains(lotId))
            {
              gashaData.scratchWaitLotIdList.Add(
                System.Convert.ToInt32(data["gasha_lot_id"])
              );
            }
          }
        }
      }

      //イベント.
      if (gashaJsonData["event_data"] != null)
      {
        // Event point data is optional. When present, the point name, total, maximum and point
        // rewards are all required.
        IDictionary eventTrainingData = (IDictionary)gashaJsonData["event_data"];
        gashaData.eventTrainingGashaData = new EventTrainingData();
        gashaData.eventTrainingGashaData.eventID = gashaData.gashaId;
        gashaData.pileupPointName = System.Convert.ToString(eventTrainingData["point_name"]);
        gashaData.eventTrainingGashaData.totalPoint = System.Convert.ToInt32(eventTrainingData["total_point"]);
        gashaData.maxPileupPoint = System.Convert.ToInt32(eventTrainingData["max_point"]);

        // Each point reward is filled by its own setData and appended in server order.
        foreach (IDictionary pointRewardData in (IList)(eventTrainingData["point_reward_list"]))
        {
          TrainingDef.PointRewardData trainingDataPointRewardList = new TrainingDef.PointRewardData();
          trainingDataPointRewardList.setData(pointRewardData);

          gashaData.eventTrainingGashaData.pointRewardList.Add(trainingDataPointRewardList);
        }

        //貯まり状況メモリゲージの設定取り出し.
        gashaData.pileupDataList.Clear();
        if (eventTrainingData["pileup_memory"] != null)
        {
          foreach (IDictionary pileupData in (IList)(eventTrainingData["pileup_memory"]))
          {
            GashaDef.PileupGaugeData pileupGaugeData = new GashaDef.PileupGaugeData();

            // The two ids are read as 64-bit integers.
            pileupGaugeData.id = System.Convert.ToInt64(pileupData["id"]);
            pileupGaugeData.pullId = System.Convert.ToInt64(pileupData["pull_id"]);
            pileupGaugeData.masterMemoryId = System.Convert.ToInt32(pileupData["master_memory_id"]);
            pileupGaugeData.gashaId = System.Convert.ToInt32(pileupData["gasha_id"]);
            pileupGaugeData.gashaLotId = System.Convert.ToInt32(pileupData["gasha_lot_id"]);
            pileupGaugeData.eventId = System.Convert.ToInt32(pileupData["event_id"]);

            //どんぴしゃ範囲(最大のスクラッチ範囲).
            pileupGaugeData.donpishaSize = (float)System.Convert.ToDouble(pileupData["gauge_size_donpisha"]);

            //ナイス範囲.
            pileupGaugeData.niceSize = (float)System.Convert.ToDouble(pileupData["gauge_size_nice"]);

            // A pull id of 0 means the entry belongs to no pull. Its own id is used as the group
            // key, so it forms a group of one.
            if (pileupGaugeData.pullId == 0)
            {
              pileupGaugeData.pullId = pileupGaugeData.id;
            }

            // Gauge entries that share a pull id are collected into one list, in the order
            // received.
            if (gashaData.pileupDataList.ContainsKey(pileupGaugeData.pullId))
            {
              gashaData.pileupDataList[pileupGaugeData.pullId].Add(pileupGaugeData);
            }
            else
            {
              List<GashaDef.PileupGaugeData> tempPileupGaugeDataList = new List<GashaDef.PileupGaugeData>();

              tempPileupGaugeDataList.Add(pileupGaugeData);

              gashaData.pileupDataList.Add(pileupGaugeData.pullId, tempPileupGaugeDataList);
            }
          }
        }
      }

      // Each gacha is appended in server order to the list created at the top.
      AppMgr.gashaDataList.Add(gashaData);

    }
  }

  /// <summary>
  /// Copies the server definition blocks into the static Def classes. These cover settings, gacha,
  /// skill colours, header texts, tutorial teams, events, training, friends, battle tuning, shop,
  /// items, board, championship, guild and raid, and at the end the whole block goes to
  /// ServerDefine. Keys inside a block are required unless guarded by Contains, and guarded keys
  /// keep their previous value when absent.
  /// </summary>
  public void setServerDefineData(IDictionary jsonData)
  {
    //-------------------------------
    // surfdef
    IDictionary surfDef = (IDictionary)jsonData["surf_def"];
    SurfDef.ENCRYPT_IV_AB = (string)surfDef["encrypt_iv_ab"];
    SurfDef.ENCRYPT_KEY_AB = (string)surfDef["encrypt_key_ab"];
    // The home update permission flag accepts a JSON boolean or a number.
    SurfDef.HOME_UPDATE_PARMISSION_FLAG = System.Convert.ToBoolean(surfDef["home_update_permission_flag"]);

    // When memory_parallel_load_num is absent, the previous load count stays in effect.
    if (surfDef.Contains("memory_parallel_load_num"))
    {
      SurfDef.MEMORY_PARALLEL_LOAD_NUM = System.Convert.ToInt32(surfDef["memory_parallel_load_num"]);
    }

    //-------------------------------
    // gashadef
    IDictionary gashaDef = (IDictionary)jsonData["gasha_def"];
    GashaDef.MAX_RARITY = System.Convert.ToInt32(gashaDef["max_rarity"]);
    GashaDef.GASHA_ATTENTION = System.Convert.ToString(gashaDef["attention"]);
    // need_free_gasha_point goes through Int16, so a value outside -32768..32767 throws
    // OverflowException. memory_rate_base below is converted the same way.
    GashaDef.NEED_FREE_GAHSA_POINT = System.Convert.ToInt16(gashaDef["need_free_gasha_point"]);
    GashaDef.SCRATCH_GASHA_BOTTLE_SELECT_TEXT = System.Convert.ToString(gashaDef["scratch_gasha_bottle_select_text"]);
    GashaDef.SCRATCH_GASHA_TITLE = System.Convert.ToString(gashaDef["scratch_gasha_title"]);
    GashaDef.SCRATCH_GASHA_POPUP_TEXT = System.Convert.ToString(gashaDef["scratch_gasha_popup_text"]);

    // Each of the following gacha keys is optional. An absent key keeps the current value.
    if (gashaDef.Contains("memory_rate_base"))
    {
      GashaDef.MEMORY_RATE_BASE = System.Convert.ToInt16(gashaDef["memory_rate_base"]);
    }

    if (gashaDef.Contains("rate_list_stop_flag"))
    {
      GashaDef.GAHSA_RATE_LIST_STOP_FLAG = System.Convert.ToBoolean(gashaDef["rate_list_stop_flag"]);
    }

    if (gashaDef.Contains("appeal_view_stop_flag"))
    {
      GashaDef.GAHSA_RESULT_APPEAL_VIEW_STOP_FLAG = System.Convert.ToBoolean(gashaDef["appeal_view_stop_flag"]);
    }

    if (gashaDef.Contains("history_limit_string"))
    {
      GashaDef.GASHA_HISTORY_CONTEXT = System.Convert.ToString(gashaDef["history_limit_string"]);
    }

    if (gashaDef.Contains("history_empty_string"))
    {
      GashaDef.GASHA_HISTORY_NONETEXT = System.Convert.ToString(gashaDef["history_empty_string"]);
    }

    IDictionary characterDetailDef = (IDictionary)jsonData["character_detail_def"];
    // When character_detail_def is null, the skill colour table keeps its previous entries, which
    // prelogin emptied.
    if (characterDetailDef != null) {
      // Colours are cleared first because each Add would throw on a key that is already present.
      CharacterDetailDef.SkillColorList.Clear ();
      CharacterDetailDef.SkillColorList.Add (BattleDef.ActionType.SERVE, (string)characterDetailDef["skill_color_code_serve"]);
      CharacterDetailDef.SkillColorList.Add (BattleDef.ActionType.RECEIVE, (string)characterDetailDef["skill_color_code_receive"]);
      CharacterDetailDef.SkillColorList.Add (BattleDef.ActionType.TOSS, (string)characterDetailDef["skill_color_code_toss"]);
      CharacterDetailDef.SkillColorList.Add (BattleDef.ActionType.SPIKE, (string)characterDetailDef["skill_color_code_spike"]);
      CharacterDetailDef.SkillColorList.Add (BattleDef.ActionType.BLOCK, (string)characterDetailDef["skill_color_code_block"]);
      // Pinch serves reuse the serve colour.
      CharacterDetailDef.SkillColorList.Add (BattleDef.ActionType.PINCH_SERVE, (string)characterDetailDef["skill_color_code_serve"]);
      // OUT takes the care colour.
      CharacterDetailDef.SkillColorList.Add (BattleDef.ActionType.OUT, (string)characterDetailDef["skill_color_code_care"]);
    }

    //-------------------------------
    // headerdef
    IDictionary headerDef = (IDictionary)jsonData["header_def"];
    // These header texts are all required strings. A cast fails when a value is not a string.
    HeaderDef.RECOVERY_TITLE_AP = (string)headerDef["recovery_title_ap"];
    HeaderDef.RECOVERY_MAX_AP = (string)headerDef["recovery_max_ap"];
    HeaderDef.RECOVERY_MAX_LEAGUE = (string)headerDef["recovery_max_league"];

    HeaderDef.FEVER_UP_COUNT = System.Convert.ToInt32(headerDef["fever_up_count"]);
    HeaderDef.FEVER_UP_COUNT_CLUB_DIARY = System.Convert.ToInt32(headerDef["fever_up_count_club_diary"]);
    HeaderDef.RECOVERY_RESULT_AP = (string)headerDef["recovery_result_ap"];
    HeaderDef.RECOVERY_RESULT_LEAGUE = (string)headerDef["recovery_result_league"];
    HeaderDef.RECOVERY_RESULT_FERVER = (string)headerDef["recovery_result_fever"];
    HeaderDef.RECOVERY_CONFIRM_AP_STONE = (string)headerDef["recovery_confirm_ap_stone"];
    HeaderDef.RECOVERY_CONFIRM_AP_ITEM = (string)headerDef["recovery_confirm_ap_item"];
    HeaderDef.RECOVERY_CONFIRM_LEAGUE_ITEM = (string)headerDef["recovery_confirm_league_item"];
    HeaderDef.RECOVERY_CONFIRM_FEVER_ITEM = (string)headerDef["recovery_confirm_fever_item"];
    HeaderDef.PAYMENT_HISTORY_NO_TEXT = (string)headerDef["payment_history_no_text"];
    HeaderDef.EXPLANATORY_LEAGUE = (string)headerDef["explanatory_league"];
    HeaderDef.EXPLANATORY_FEVER = (string)headerDef["explanatory_fever"];
    HeaderDef.EXPLANATORY_CLUB_DIARY = (string)headerDef["explanatory_club_diary"];
    HeaderDef.RECOVERY_VALUE_AP = (string)headerDef["recovery_value_ap"];
    HeaderDef.RECOVERY_VALUE_LEAGUE = (string)headerDef["recovery_value_league"];
    HeaderDef.RECOVERY_VALUE_FEVER = (string)headerDef["recovery_value_fever"];
    HeaderDef.RECOVERY_AP_OVER_FLOW = (string)headerDef["recovery_ap_over_flow"];
    HeaderDef.FOOTER_EVENT_TXT = (string)headerDef["footer_event_txt"];
    HeaderDef.FOOTER_EVENT_GUERRILLA_TXT = (string)headerDef["footer_event_guerrilla_txt"];

    // The three AP notification settings are optional and keep earlier values when absent.
    if (headerDef.Contains("ap_notification_title"))
    {
      HeaderDef.AP_NOTIFICATION_TITLE = System.Convert.ToString(headerDef["ap_notification_title"]);
    }

    if (headerDef.Contains("ap_notification_text"))
    {
      HeaderDef.AP_NOTIFICATION_TEXT = System.Convert.ToString(headerDef["ap_notification_text"]);
    }

    if (headerDef.Contains("ap_notification_stop_flag"))
    {
      HeaderDef.AP_NOTIFICATION_STOP_FLAG = System.Convert.ToBoolean(headerDef["ap_notification_stop_flag"]);
    }

    //-------------------------------
    // TutorialDef
    IDictionary tutorialDef = (IDictionary)jsonData["tutorial_def"];

    // The default tutorial name is replaced only when the server sends one.
    if (tutorialDef.Contains("tutorial_default_name"))
    {
      TutorialDef.DEFAULT_NAME = (string)tutorialDef["tutorial_default_name"];
    }

    #region SchoolData
    // The tutorial school list is cleared even when the key is absent, so stale entries never
    // remain.
    TutorialDef.Start.m_SchoolDatas.Clear();
    if (tutorialDef.Contains("school_datas"))
    {
      IList schoolDatas = (IList)tutorialDef["school_datas"];
      foreach (IDictionary JsonData in schoolDatas)
      {
        TutorialDef.Start.SCHOOL_DATA schoolData = new TutorialDef.Start.SCHOOL_DATA();
        schoolData.charaId = System.Convert.ToInt32(JsonData["chara_id"]);
        schoolData.charaName = System.Convert.ToString(JsonData["chara_name"]);
        schoolData.serifNum = System.Convert.ToInt32(JsonData["serif_num"]);
        schoolData.animeNum = System.Convert.ToInt32(JsonData["anim_num"]);
        // Schools are keyed by school type, so a repeated school_type throws.
        TutorialDef.Start.m_SchoolDatas.Add((TutorialDef.SCHOOL_TYPE)System.Convert.ToInt32(JsonData["school_type"]), schoolData);
      }
    }
    #endregion SchoolData

    //スターティングチーム設定.
    #region KARASNO_TEAM
    TutorialDef.Start.KARASNO_MEMORY_FAST = System.Convert.ToInt32(tutorialDef["karasno_memory_fast"]);
    TutorialDef.Start.KARASNO_MEMORY_SECOND = System.Convert.ToInt32(tutorialDef["karasno_memory_second"]);
    TutorialDef.Start.KARASNO_MEMORY_THIRD = System.Convert.ToInt32(tutorialDef["karasno_memory_third"]);
    TutorialDef.Start.KARASNO_MEMORY_FOURTH = System.Convert.ToInt32(tutorialDef["karasno_memory_fourth"]);
    TutorialDef.Start.KARASNO_MEMORY_FIFTH = System.Convert.ToInt32(tutorialDef["karasno_memory_fifth"]);
    TutorialDef.Start.KARASNO_MEMORY_SIXTH = System.Convert.ToInt32(tutorialDef["karasno_memory_sixth"]);
    TutorialDef.Start.KARASNO_MEMORY_MIX = System.Convert.ToInt32(tutorialDef["karasno_memory_mix"]);
    TutorialDef.Start.KARASNO_CHARA_FAST = System.Convert.ToInt32(tutorialDef["karasno_chara_fast"]);
    TutorialDef.Start.KARASNO_CHARA_SECOND = System.Convert.ToInt32(tutorialDef["karasno_chara_second"]);
    TutorialDef.Start.KARASNO_CHARA_THIRD = System.Convert.ToInt32(tutorialDef["karasno_chara_third"]);
    TutorialDef.Start.KARASNO_CHARA_FOURTH = System.Convert.ToInt32(tutorialDef["karasno_chara_fourth"]);
    TutorialDef.Start.KARASNO_CHARA_FIFTH = System.Convert.ToInt32(tutorialDef["karasno_chara_fifth"]);
    TutorialDef.Start.KARASNO_CHARA_SIXTH = System.Convert.ToInt32(tutorialDef["karasno_chara_sixth"]); 
    #endregion

    #region NEKOMA_TEAM
    // The second setup reads the same thirteen keys under its own prefix.
    TutorialDef.Start.NEKOMA_MEMORY_FAST = System.Convert.ToInt32(tutorialDef["nekoma_memory_fast"]);
    TutorialDef.Start.NEKOMA_MEMORY_SECOND = System.Convert.ToInt32(tutorialDef["nekoma_memory_second"]);
    TutorialDef.Start.NEKOMA_MEMORY_THIRD = System.Convert.ToInt32(tutorialDef["nekoma_memory_third"]);
    TutorialDef.Start.NEKOMA_MEMORY_FOURTH = System.Convert.ToInt32(tutorialDef["nekoma_memory_fourth"]);
    TutorialDef.Start.NEKOMA_MEMORY_FIFTH = System.Convert.ToInt32(tutorialDef["nekoma_memory_fifth"]);
    TutorialDef.Start.NEKOMA_MEMORY_SIXTH = System.Convert.ToInt32(tutorialDef["nekoma_memory_sixth"]);
    TutorialDef.Start.NEKOMA_MEMORY_MIX = System.Convert.ToInt32(tutorialDef["nekoma_memory_mix"]);
    TutorialDef.Start.NEKOMA_CHARA_FAST = System.Convert.ToInt32(tutorialDef["nekoma_chara_fast"]);
    TutorialDef.Start.NEKOMA_CHARA_SECOND = System.Convert.ToInt32(tutorialDef["nekoma_chara_second"]);
    TutorialDef.Start.NEKOMA_CHARA_THIRD = System.Convert.ToInt32(tutorialDef["nekoma_chara_third"]);
    TutorialDef.Start.NEKOMA_CHARA_FOURTH = System.Convert.ToInt32(tutorialDef["nekoma_chara_fourth"]);
    TutorialDef.Start.NEKOMA_CHARA_FIFTH = System.Convert.ToInt32(tutorialDef["nekoma_chara_fifth"]);
    TutorialDef.Start.NEKOMA_CHARA_SIXTH = System.Convert.ToInt32(tutorialDef["nekoma_chara_sixth"]);
    #endregion

    #region AOBA_TEAM
    // The third setup reads the same thirteen keys under its own prefix.
    TutorialDef.Start.AOBA_MEMORY_FAST = System.Convert.ToInt32(tutorialDef["aoba_memory_fast"]);
    TutorialDef.Start.AOBA_MEMORY_SECOND = System.Convert.ToInt32(tutorialDef["aoba_memory_second"]);
    TutorialDef.Start.AOBA_MEMORY_THIRD = System.Convert.ToInt32(tutorialDef["aoba_memory_third"]);
    TutorialDef.Start.AOBA_MEMORY_FOURTH = System.Convert.ToInt32(tutorialDef["aoba_memory_fourth"]);
    TutorialDef.Start.AOBA_MEMORY_FIFTH = System.Convert.ToInt32(tutorialDef["aoba_memory_fifth"]);
    TutorialDef.Start.AOBA_MEMORY_SIXTH = System.Convert.ToInt32(tutorialDef["aoba_memory_sixth"]);
    TutorialDef.Start.AOBA_MEMORY_MIX = System.Convert.ToInt32(tutorialDef["aoba_memory_mix"]);
    TutorialDef.Start.AOBA_CHARA_FAST = System.Convert.ToInt32(tutorialDef["aoba_chara_fast"]);
    TutorialDef.Start.AOBA_CHARA_SECOND = System.Convert.ToInt32(tutorialDef["aoba_chara_second"]);
    TutorialDef.Start.AOBA_CHARA_THIRD = System.Convert.ToInt32(tutorialDef["aoba_chara_third"]);
    TutorialDef.Start.AOBA_CHARA_FOURTH = System.Convert.ToInt32(tutorialDef["aoba_chara_fourth"]);
    TutorialDef.Start.AOBA_CHARA_FIFTH = System.Convert.ToInt32(tutorialDef["aoba_chara_fifth"]);
    TutorialDef.Start.AOBA_CHARA_SIXTH = System.Convert.ToInt32(tutorialDef["aoba_chara_sixth"]);
    #endregion
    //スターティングチーム設定.

    //-------------------------------
    // eventdef
    IDictionary eventDef = (IDictionary)jsonData["event_def"];

    int eventTypeCount = 0;

    IList eventTypeNameList = (IList)eventDef["event_type_name"];
    // These arrays are sized from the server list and indexed by position, so their order must
    // match the event type values.
    EventData.EVENT_TYPE_NAME = new string[eventTypeNameList.Count];
    for (int i = 0; i < eventTypeNameList.Count; i++)
    {
      EventData.EVENT_TYPE_NAME[i] = (string)eventTypeNameList[i];
    }

    // The same variable is reused for the reward popup titles. This second array is sized and
    // filled in the same way.
    eventTypeNameList = (IList)eventDef["event_reward_popup_title"];
    EventData.EVENT_REWARD_POPUP_TITLE = new string[eventTypeNameList.Count];
    for (int i = 0; i < eventTypeNameList.Count; i++)
    {
      EventData.EVENT_REWARD_POPUP_TITLE[i] = (string)eventTypeNameList[i];
    }

    //-------------------------------
    // trainingdef
    IDictionary trainingDef = (IDictionary)jsonData["training_def"];
    // The manual bonus is read as a double and stored as a float.
    TrainingDef.MANUAL_BONUS = (float)System.Convert.ToDouble(trainingDef["bonus"]);
    
    #region CHARA_LV_MAX
    //-------------------------------
    // characterdetaildef
    CharacterDetailDef.CHARA_LV_MAX = System.Convert.ToInt32(trainingDef["chara_lv_max"]);
    #endregion

    // The marquee, popup, point-name, event-open and ranking texts are all required strings from
    // the training block.
    TrainingDef.EVENT_FEVER_MARQUEE = (string)trainingDef["event_fever_marquee"];

    TrainingDef.EVENT_FEVER_MARQUEE_CLUB_DIARY = (string)trainingDef["event_fever_marquee_club_diary"];

    TrainingDef.EVENT_MARQUEE_SP_TRAINING = (string)trainingDef["event_marquee_sp_training"];

    TrainingDef.POPUP_TITLE = (string)trainingDef["popup_title"];

    TrainingDef.POINT_REWARD_POPUP_TEXT = (string)trainingDef["point_reward_popup_text"];

    TrainingDef.EVENT_TRAINING_POINT_NAME = (string)trainingDef["event_training_point_name"];

    TrainingDef.EVENT_CLUB_DIARY_POINT_NAME = (string)trainingDef["event_club_diary_point_name"];

    TrainingDef.EVENT_OPEN_TEXT = (string)trainingDef["event_open_text"];

    TrainingDef.EVENT_OPEN_GUERRILLA_TEXT = (string)trainingDef["event_open_guerrilla_text"];

    TrainingDef.RANKING_REWADE_EMPTY_TEXT = (string)trainingDef["ranking_reward_empty_text"];

    TrainingDef.RANKING_EMPTY_TEXT = (string)trainingDef["ranking_empty_text"];

    TrainingDef.RANKING_LEVEL_TEXT = (string)trainingDef["ranking_level_text"];

    TrainingDef.RANKING_NAME_TEXT = (string)trainingDef["ranking_name_text"];

    // The ranking flags are rebuilt from scratch. They are keyed by event id, so a repeated event
    // id throws.
    TrainingDef.RANKING_OPEN_FLAG = new Dictionary<int, bool>();
    foreach (IDictionary rankingMarqueeData in (IList)trainingDef["ranking_open_flag"])
    {
      TrainingDef.RANKING_OPEN_FLAG.Add
      (
        System.Convert.ToInt32(rankingMarqueeData["event_id"]),
        System.Convert.ToBoolean(rankingMarqueeData["flag"])
      );
    }

    //-------------------------------
    // friendDef
    IDictionary friendDef = (IDictionary)jsonData["friend_def"];
    // The friend limits are integers, and the two greeting button labels are strings.
    FriendDef.FRIEND_MAX_LAST_LOGIN = System.Convert.ToInt32(friendDef["max_last_login"]);
    FriendDef.FRIEND_APP_MAX_COUNT = System.Convert.ToInt32(friendDef["max_approach"]);
    FriendDef.ALL_GREETING_NUM = System.Convert.ToInt32(friendDef["allgreeting_num"]);
    FriendDef.ALL_GREETING_BTN_LABEL = System.Convert.ToString(friendDef["all_greeting_btn_label"]);
    FriendDef.ALL_GREETING_BTN_DOWN_LABEL = System.Convert.ToString(friendDef["all_greeting_btn_down_label"]);

    #region all_greeting_voice_list
    // Greeting voices are keyed by name with their wait values read as 64-bit integers, so a
    // repeated name throws.
    FriendDef.allGreetingVoiceListWait.Clear();
    foreach (IDictionary greetingVoice in (IList)friendDef["all_greeting_voice_list"])
    {
      FriendDef.allGreetingVoiceListWait.Add(System.Convert.ToString(greetingVoice["name"]), System.Convert.ToInt64(greetingVoice["wait"]));
    }
    #endregion all_greeting_voice_list

    //-------------------------------
    // battleDef
    IDictionary battleDef = (IDictionary)jsonData["battle_def"];
    // The battle block is required, and so is every key read from it. Rates are read as doubles
    // and narrowed to float, while counts and sizes are integers.
    BattleDef.BALL_ACTION_RATE = (float)System.Convert.ToDouble(battleDef["ball_action_rate"]);

    BattleDef.ACTION_WEIGHT_RATE_SERVE = (float)System.Convert.ToDouble(battleDef["action_weight_rate_serve"]);
    BattleDef.ACTION_WEIGHT_RATE_RECEIVE = (float)System.Convert.ToDouble(battleDef["action_weight_rate_receive"]);
    BattleDef.ACTION_WEIGHT_RATE_TOSS = (float)System.Convert.ToDouble(battleDef["action_weight_rate_toss"]);
    BattleDef.ACTION_WEIGHT_RATE_SPIKE = (float)System.Convert.ToDouble(battleDef["action_weight_rate_spike"]);
    BattleDef.ACTION_WEIGHT_RATE_BLOCK = (float)System.Convert.ToDouble(battleDef["action_weight_rate_block"]);

    BattleDef.ACTION_LINE_IN_RATE = (float)System.Convert.ToDouble(battleDef["action_line_in_rate"]);
    BattleDef.ACTION_LINE_OUT_RATE = (float)System.Convert.ToDouble(battleDef["action_line_out_rate"]);
    BattleDef.ACTION_NET_RATE = (float)System.Convert.ToDouble(battleDef["action_net_rate"]);
    BattleDef.ACTION_NET_DOWN_PARAM_RATE = (float)System.Convert.ToDouble(battleDef["action_net_down_param_rate"]);
    BattleDef.ACTION_NET_DOWN_PARAM_RATE_EXCITE_MATCH = (float)System.Convert.ToDouble(battleDef["action_net_down_param_rate_excite_match"]);

    BattleDef.RALLY_ACTION_TOSS_MISS_RATE = (float)System.Convert.ToDouble(battleDef["rally_action_toss_miss_rate"]);
    BattleDef.RALLY_MACH_ACTION_MISS_RATE = (float)System.Convert.ToDouble(battleDef["rally_mach_action_miss_rate"]);

    BattleDef.BONDS_BLOCK_MEM_PER = (float)System.Convert.ToDouble(battleDef["bonds_block_mem_per"]);
    // The bond and stamina counts are integers. The block rate above them is a float.
    BattleDef.USE_SUPPORT_BONDS_NUM = System.Convert.ToInt32(battleDef["use_support_bonds_num"]);

    BattleDef.USE_STAMINA_RALLY_NUM = System.Convert.ToInt32(battleDef["use_stamina_rally_num"]);
    BattleDef.RALLY_USE_STAMINA_NUM = System.Convert.ToInt32(battleDef["rally_use_stamina_num"]);
    BattleDef.RALLY_CURE_STAMINA_NUM = System.Convert.ToInt32(battleDef["rally_cure_stamina_num"]);
    BattleDef.ACTION_USE_STAMINA_NUM = System.Convert.ToInt32(battleDef["action_use_stamina_num"]);
    BattleDef.ACTION_SKILL_USE_STAMINA_NUM = System.Convert.ToInt32(battleDef["action_skill_use_stamina_num"]);

    BattleDef.STAMINA_ALEART_START_RATE = (float)System.Convert.ToDouble(battleDef["stamina_aleart_start_rate"]);
    BattleDef.STAMINA_REST_PARAM_START_RATE = (float)System.Convert.ToDouble(battleDef["stamina_rest_param_start_rate"]);
    BattleDef.STAMINA_REST_PARAM_CHANGE_RATE = (float)System.Convert.ToDouble(battleDef["stamina_rest_param_change_rate"]);
    BattleDef.STAMINA_REST_PARAM_RATE_MIN = (float)System.Convert.ToDouble(battleDef["stamina_rest_param_rate_min"]);
    BattleDef.STAMINA_REST_PARAM_RATE_MAX = (float)System.Convert.ToDouble(battleDef["stamina_rest_param_rate_max"]);

    // The tension limits, gains and rest ranges are all stored as floats.
    BattleDef.TEAM_TENSION_NUM_MAX = (float)System.Convert.ToDouble(battleDef["team_tension_num_max"]);
    BattleDef.TEAM_TENSION_NUM_DEFAULT = (float)System.Convert.ToDouble(battleDef["team_tension_num_default"]);
    BattleDef.TENSION_NUM_GET = (float)System.Convert.ToDouble(battleDef["tension_num_get"]);
    BattleDef.TENSION_NUM_GET_BREAK_RATE = (float)System.Convert.ToDouble(battleDef["tension_num_get_break_rate"]);
    BattleDef.TEAM_TENSION_UP_RATE_WIN = (float)System.Convert.ToDouble(battleDef["team_tension_up_rate_win"]);
    BattleDef.TENSION_REST_PARAM_MIN = (float)System.Convert.ToDouble(battleDef["tension_rest_param_min"]);
    BattleDef.TENSION_REST_PARAM_MAX = (float)System.Convert.ToDouble(battleDef["tension_rest_param_max"]);

    BattleDef.TENSION_SERVE_UPPER_MAX = (float)System.Convert.ToDouble(battleDef["tension_serve_upper_max"]);

    BattleDef.TOUCH_ACTION_MISS_RATE = (float)System.Convert.ToDouble(battleDef["touch_action_miss_rate"]);

    //ゲージのランダム値最大成功.
    BattleDef.TOUCH_ACTION_SUCCESS_RATE_MAX = (float)System.Convert.ToDouble(battleDef["touch_action_success_rate_max"]);

    //ゲージのランダム値最小成功.
    BattleDef.TOUCH_ACTION_SUCCESS_RATE_MIN = (float)System.Convert.ToDouble(battleDef["touch_action_success_rate_min"]);
    BattleDef.TOUCH_ACTION_DONPISHA_RATE = (float)System.Convert.ToDouble(battleDef["touch_action_donipisha_rate"]);

    //ゲージの横幅の最小値.
    BattleDef.GAUGE_MIN_WIDTH = System.Convert.ToInt32(battleDef["gauge_min_width"]);
    // The gauge sizes are integers, and the great-plus rate is a float.
    BattleDef.TOUCH_ACTION_GAUGE_MAX_SIZE = System.Convert.ToInt32(battleDef["touch_action_gauge_max_size"]);
    BattleDef.TOUCH_ACTION_GAUGE_MAX_SIZE_DONPISHA = System.Convert.ToInt32(battleDef["touch_action_gague_max_size_donpisha"]);
    BattleDef.GAUGE_SUCCESS_MIN_SIZE = System.Convert.ToInt32(battleDef["gauge_success_min_size"]);
    BattleDef.GAUGE_GREAT_MIN_SIZE = System.Convert.ToInt32(battleDef["gauge_great_min_size"]);
    BattleDef.GAUGE_SUCCESS_DEFAULT_SIZE = System.Convert.ToInt32(battleDef["gauge_success_default_size"]);
    BattleDef.TOUCH_ACTION_SUCCESS_GREAT_PLUS_RATE = (float)System.Convert.ToDouble(battleDef["touch_action_success_great_plus_rate"]);

    // The tutorial uses its own gauge round count, separate from the normal count.
    BattleDef.TOUCH_ACTION_GAUGE_NORMAL_ROUND_COUNT = System.Convert.ToInt32(battleDef["touch_action_gauge_normal_round_count"]);
    BattleDef.TOUCH_ACTION_GAUGE_NORMAL_ROUND_COUNT_TUTORIAL = System.Convert.ToInt32(battleDef["touch_action_gauge_round_count_tutorial"]);

    BattleDef.LOG_ACTION_VOICE_PLAY_RATE = System.Convert.ToInt32(battleDef["log_action_voice_play_rate"]);

    BattleDef.STAMINA_DOWN_CALC_RATE = (float)System.Convert.ToDouble(battleDef["stamina_down_calc_rate"]);
    BattleDef.STAMINA_DOWN_CALC_DEFAULT = System.Convert.ToInt32(battleDef["stamina_down_calc_default"]);
    BattleDef.STAMINA_DOWN_CALC_OFFSET = System.Convert.ToInt32(battleDef["stamina_down_calc_offset"]);
    BattleDef.STAMINA_DOWN_CALC_RATE_MAX = (float)System.Convert.ToDouble(battleDef["stamina_down_calc_rate_max"]);

    BattleDef.NPC_STAMINA_CURE_LOWWER = (float)System.Convert.ToDouble(battleDef["npc_stamina_cure_lowwer"]);
    BattleDef.NPC_STAMINA_CURE_UPPER = (float)System.Convert.ToDouble(battleDef["npc_stamina_cure_upper"]);
    // The NPC stamina cure flag accepts a JSON boolean or a number.
    BattleDef.NPC_STAMINA_CURE_FLAG = System.Convert.ToBoolean(battleDef["npc_stamina_cure_flag"]);

    BattleDef.RALLY_BONUS_RATE_MAX = (float)System.Convert.ToDouble(battleDef["rally_bonus_rate_max"]);
    BattleDef.RALLY_BONUS_TENSION = System.Convert.ToInt32(battleDef["rally_bonus_tension"]);

    BattleDef.RESRV_RRESIDUAL_COUNT = System.Convert.ToInt32(battleDef["resrv_rresidual_count"]);

    BattleDef.TOUCH_ACTION_NO_ACTION_RATE = (float)System.Convert.ToDouble(battleDef["touch_action_no_action_rate"]);
    BattleDef.TOUCH_ACTION_NO_ACTION_RATE_ENEMY = (float)System.Convert.ToDouble(battleDef["touch_action_no_action_rate_enemy"]);
    BattleDef.ENEMY_BLOCK_ACTION_POWER_DOWN_FLAG = System.Convert.ToBoolean(battleDef["enemy_block_action_power_down_flag"]);
    BattleDef.ENEMY_BLOCK_ACTION_POWER_RATE = (float)System.Convert.ToDouble(battleDef["enemy_block_action_power_rate"]);

    BattleDef.TOUCH_ACTION_MATH_DEFAULT = (float)System.Convert.ToDouble(battleDef["touch_action_math_default"]);

    BattleDef.LOG_ACTION_TYPE_CHECK_RATE = (float)System.Convert.ToDouble(battleDef["log_action_type_check_rate"]);

    // The retire texts for training, league and friend battles are plain strings.
    BattleDef.RETIRE_TEXT_TRAINING = (string)battleDef["retire_text_training"];
    BattleDef.RETIRE_TEXT_LEAGUE = (string)battleDef["retire_text_league"];
    BattleDef.RETIRE_TEXT_FRIEND_BATTLE = (string)battleDef["retire_text_friend_battle"];

    BattleDef.SUPPORT_BUFF_SKILL_TXT_BETWEEN = (string)battleDef["support_buff_skill_txt_between"];

    BattleDef.NORMAL_ATK_ACTION_RATE_MAX = (float)System.Convert.ToDouble(battleDef["normal_atk_action_rate_max"]);
    BattleDef.NORMAL_ATK_ACTION_RATE_MIN = (float)System.Convert.ToDouble(battleDef["normal_atk_action_rate_min"]);
    BattleDef.NORMAL_DEF_ACTION_RATE_MAX = (float)System.Convert.ToDouble(battleDef["normal_def_action_rate_max"]);
    BattleDef.NORMAL_DEF_ACTION_RATE_MIN = (float)System.Convert.ToDouble(battleDef["normal_def_action_rate_min"]);

    // The two enemy action rates are integers, unlike the float rates around them.
    BattleDef.ENEMY_ACTION_DONPISHA_RATE = System.Convert.ToInt32 (battleDef["enemy_action_donpisha_rate"]);
    BattleDef.ENEMY_ACTION_NICE_RATE = System.Convert.ToInt32 (battleDef["enemy_action_nice_rate"]);
    BattleDef.ACTION_MISS_RATE_MAX = (float)System.Convert.ToDouble(battleDef["action_miss_rate_max"]);
    BattleDef.ACTION_MISS_CHANGE_ACTION_POWER_RATE = (float)System.Convert.ToDouble(battleDef["action_miss_change_action_power_rate"]);
    BattleDef.ACTION_MISS_COVER_POWER_RATE = (float)System.Convert.ToDouble(battleDef["action_miss_cover_power_rate"]);

    BattleDef.BLOCK_OUT_RATE = (float)System.Convert.ToDouble(battleDef["block_out_rate"]);

    // The action information texts and the special-up name are plain strings.
    BattleDef.ACTION_INFORMATION_TXT_CHANGE_ACTION = (string)battleDef["action_information_txt_change_action"];
    BattleDef.ACTION_INFORMATION_TXT_BALL = (string)battleDef["action_information_txt_ball"];
    BattleDef.DECK_BONUS_SPECIAL_UP_NAME = (string)battleDef["deck_bonus_special_up_name"];


    //-------------------------------
    // shopdef
    IDictionary shopDef = (IDictionary)jsonData["shop_def"];
    // The shop stone costs and box extension size are required integers.
    ShopDef.NEED_STONE_NUM_BOX = System.Convert.ToInt32(shopDef["need_stone_num_box"]);
    ShopDef.NEED_STONE_NUM_AP = System.Convert.ToInt32(shopDef["need_stone_num_ap"]);
    ShopDef.BOX_EXT_NUM = System.Convert.ToInt32(shopDef["box_ext_num"]);

    //アイテム一覧.
    IDictionary itemDef = (IDictionary)jsonData["item_list_def"];
    // Only the attention text is read from the item list block.
    ItemListDef.ATTENTION_TEXT = (string)itemDef["attention_text"];

    //ボードDef.
    if (jsonData.Contains("board_def"))
    {
      IDictionary boardDef = (IDictionary)jsonData["board_def"];
      if (boardDef.Contains("daily_max_like_count"))
      {
        BoardLikeStatus.dailyMaxLikeCount = System.Convert.ToInt32(boardDef["daily_max_like_count"]);
      }
      if (boardDef.Contains("empty_text"))
      {
        BoardLikeRankingWindow.emptyText = System.Convert.ToString(boardDef["empty_text"]);
      }
      if (boardDef.Contains("schedule_update_text"))
      {
        BoardLikeRankingWindow.updateText = System.Convert.ToString(boardDef["schedule_update_text"]);
      }
      if (boardDef.Contains("ranking_reward_flag"))
      {
        BoardLikeRankingWindow.rewardFlag = System.Convert.ToBoolean(boardDef["ranking_reward_flag"]);
      }
    }

    //代表権.
    IDictionary conventionDef = (IDictionary)jsonData["champion_def"];

    // The championship block is required, with a recovery time, cost and eleven text settings.
    ConventionDef.POINT_RECOVER_TIME = System.Convert.ToInt32(conventionDef["ticket_recovery_hour"]);
    ConventionDef.POINT_RECOVER_COST = System.Convert.ToInt32(conventionDef["ticket_recovery_need_coins"]);
    ConventionDef.BATTLE_RESULT_POINT_CONTENT = System.Convert.ToString(conventionDef["battle_result_point_content_text"]);
    ConventionDef.BATTLE_POINT_NAME = System.Convert.ToString(conventionDef["point_name"]);
    ConventionDef.BATTLE_TOTAL_POINT_NAME = System.Convert.ToString(conventionDef["total_point_name"]);
    ConventionDef.BATTLE_RESUTART_CONTENT_TEXT = System.Convert.ToString(conventionDef["battle_restart_content_text"]);
    ConventionDef.HISTORY_EMPTY_CONTEXT = System.Convert.ToString(conventionDef["no_point_text"]);
    ConventionDef.CHAMPION_NAME = System.Convert.ToString(conventionDef["champion_name"]);
    ConventionDef.TICKET_NAME = System.Convert.ToString(conventionDef["ticket_name"]);
    ConventionDef.RANKING_EMPTY_TEXT = System.Convert.ToString(conventionDef["ranking_empty_text"]);
    ConventionDef.TOP_BGM = System.Convert.ToString(conventionDef["top_bgm"]);
    ConventionDef.BATTLE_BGM = System.Convert.ToString(conventionDef["battle_bgm"]);
    ConventionDef.BATTLE_BG = System.Convert.ToString(conventionDef["battle_bg"]);
    ConventionDef.BATTLE_RETIRE_TEXT = System.Convert.ToString(conventionDef["battle_retire_text"]);

    // When explanatory_text_list is absent, the previously stored scene texts are kept.
    if (conventionDef.Contains("explanatory_text_list"))
    {
      foreach (IDictionary dic in (IList)conventionDef["explanatory_text_list"])
      {
        int scene = System.Convert.ToInt32(dic["scene_id"]);
        string str = System.Convert.ToString(dic["explanatory_txt"]);
        // Texts are indexed by scene_id, so an id outside the EXPLANATORY_TXT bounds fails.
        ConventionDef.EXPLANATORY_TXT[scene] = str;
      }
    }

    // チャンピオンパワー設定.
    AppMgr.conventionPowerRange.Clear();
    // champion_power_range is required and is rebuilt on every call.
    foreach (IDictionary conventionPowerData in (IList)conventionDef["champion_power_range"])
    {
      TrainingDef.PointRange value = new TrainingDef.PointRange();
      value.range = System.Convert.ToInt32(conventionPowerData["range"]);
      value.value = (float)System.Convert.ToDouble(conventionPowerData["power"]);
      // The server sends the champion power as a multiplier, and it is stored as the bonus above
      // 1. For example, power 1.25 becomes 0.25 and power 1.0 becomes 0. The event power ranges
      // read in ParseWebCallBackEvent keep the raw value, so the two lists are not on the same
      // scale.
      value.value -= 1;

      AppMgr.conventionPowerRange.Add(value);
    }

    //-------------------------------
    GuildDef.SCHOOL_COLOR_LIST.Clear();
    // ギルドDef
    if (jsonData.Contains("guild_def"))
    {
      IDictionary guildDef = (IDictionary)jsonData["guild_def"];
      foreach (IDictionary guild in (IList)guildDef["school_color_list"])
      {
        int schoolId = System.Convert.ToInt32(guild["id"]);
        string colorCode = System.Convert.ToString(guild["color"]);
        GuildDef.SCHOOL_COLOR_LIST.Add(schoolId, colorCode);
      }
      if (guildDef.Contains("rank_max"))
      {
        // When rank_max is absent, the previous maximum is kept.
        GuildDef.RANK_MAX = System.Convert.ToInt32(guildDef["rank_max"]);
      }
    }

    //レイドDef
    IDictionary boardRaidDef = (IDictionary)jsonData["raid_def"];
    // The raid bonuses go through Convert.ToSingle.
    RaidDef.DONPISHA_BONUS = System.Convert.ToSingle(boardRaidDef["donpisha_bonus"]);
    RaidDef.NICE_BONUS = System.Convert.ToSingle(boardRaidDef["nice_bonus"]);
    RaidDef.MISS_BONUS = System.Convert.ToSingle(boardRaidDef["miss_bonus"]);

    //-------------------------------
    // serverdefineにサーバー側データをセットする
    ServerDefine.Instance.set(jsonData);
  }

  /// <summary>
  /// Parses raw JSON and hands it to inputItem.
  /// </summary>
  public static void ParseWebCallBackItem(string text)
  {
    // デバッグ用のコールバック関数
    Dictionary<string, object> jsonData = Json.Deserialize(text) as Dictionary<string, object>;

    inputItem(jsonData);
  }

  /// <summary>
  /// Adds item counts and item master entries to AppMgr. Both keys must exist in the dictionary,
  /// but either may hold null, in which case that part is skipped.
  /// </summary>
  public static void inputItem(Dictionary<string, object> jsonData)
  {
    if ((IList)jsonData["item_list"] != null) {
      foreach (IDictionary personalData in (IList)(jsonData["item_list"]))
      {
        // Counts are keyed by item master id, and each value is the amount the player owns.
        int itemMasterID = System.Convert.ToInt32(personalData["item_master_id"]);
        int value = System.Convert.ToInt32(personalData["value"]);

        // Item counts are only cleared in webCallBackPrelogin, so a repeated item id throws here.
        AppMgr.userData.itemValueList.Add(itemMasterID, value);
      }
    }

    if ((IList)jsonData["item_master_data"] != null) {
      foreach (IDictionary personalData in (IList)(jsonData["item_master_data"]))
      {
        MasterDataItem data = new MasterDataItem();

        data.itemID = System.Convert.ToInt32(personalData["id"]);
        data.iconID = System.Convert.ToInt32(personalData["item_icon_img_id"]);
        data.itemName = (string)personalData["name"];
        data.itemExplanatory = (string)personalData["content"];
        data.atlasName = (string)personalData["atlas_name"];
        data.spriteName = (string)personalData["sprite_name"];
        data.itemType = (MasterDataItem.ItemType)System.Convert.ToInt32(personalData["type"]);
        data.percentFlag = System.Convert.ToBoolean(personalData["percentage_flag"]);
        data.itemValue = System.Convert.ToInt32(personalData["item_value"]);
        // An item with no end_date gets DateTime.MinValue through Convert.ToDateTime(null). The
        // gacha parser, by contrast, swaps a missing end date for MaxValue.
        data.endDate = System.Convert.ToDateTime(personalData["end_date"]);

        // Item master data likewise throws on a repeated id.
        AppMgr.itemMasterDataDictionary.Add(data.itemID, data);
      }
    }
  }

  /// <summary>
  /// Rebuilds the event data from the login event list. It reads the power and gauge ranges, then
  /// for each event the point rewards, fever count, guerrilla schedule, trainings and special-up
  /// memories. Only the training, special training and club diary types are parsed, and every event
  /// is stored by id.
  /// </summary>
  public void ParseWebCallBackEvent(IList jsonData, IList jsonEventBonusRange, IList jsonTeamGaugeUpRange)
  {
    // The event map is replaced with a new dictionary, and the fever and guerrilla maps are
    // emptied, each time this method runs.
    AppMgr.eventTrainingDataList = new Dictionary<int, EventTrainingData>();
    AppMgr.eventTrainingDataList.Clear();
    AppMgr.eventFeverCountList.Clear();
    AppMgr.eventTrainingGuerrillaDataList.Clear();

    // With no event list, the event maps stay cleared but the power and gauge range lists keep
    // their previous contents.
    if (jsonData == null)
    {
      return;
    }


    // These ranges are read only when an event list exists, and both range lists must be present
    // then.
    AppMgr.eventTrainingPowerRange.Clear();
    foreach (IDictionary playerPowerData in jsonEventBonusRange)
    {
      TrainingDef.PointRange value = new TrainingDef.PointRange();
      value.range = System.Convert.ToInt32(playerPowerData["range"]);
      // The event power is stored as sent. Power 1.25 stays 1.25.
      value.value = (float)System.Convert.ToDouble(playerPowerData["power"]);
      AppMgr.eventTrainingPowerRange.Add(value);
    }

    AppMgr.exciteModeResultTeamGaugeRange.Clear();
    foreach (IDictionary gaugeRangeData in jsonTeamGaugeUpRange)
    {
      TrainingDef.PointRange value = new TrainingDef.PointRange();
      value.range = System.Convert.ToInt32(gaugeRangeData["range"]);
      // Gauge ranges keep the raw power in the same way.
      value.value = (float)System.Convert.ToDouble(gaugeRangeData["power"]);
      AppMgr.exciteModeResultTeamGaugeRange.Add(value);
    }

    // ユーザーデータ
    foreach (IDictionary iDictionary in jsonData)
    {
      EventTrainingData data = new EventTrainingData();

      // Id, type, dates, point and next point are read for every event, whatever its type.
      int eventID = System.Convert.ToInt32(iDictionary["event_id"]);

      EventData.EventType eventType = (EventData.EventType)System.Convert.ToInt32(iDictionary["event_type"]);

      System.DateTime startDate = System.Convert.ToDateTime(iDictionary["start_date"]);

      System.DateTime endDate = System.Convert.ToDateTime(iDictionary["end_date"]);

      int totalPoint = System.Convert.ToInt32(iDictionary["point"]);

      int nextPoint = System.Convert.ToInt32(iDictionary["next_point"]);

      switch (eventType)
      {
        case EventData.EventType.TRAINIG:
        case EventData.EventType.SP_TRAINING:
        case EventData.EventType.CLUB_DIARY:

          // 基本データ取得
          data.eventID = eventID;
          data.eventType = eventType;
          data.startDate = startDate;
          data.endDate = endDate;
          data.totalPoint = totalPoint;
          data.nextPoint = nextPoint;

          // ポイント報酬取得
          if (iDictionary.Contains("point_reward_list"))
          {
            foreach (IDictionary pointRewardJsonData in (IList)iDictionary["point_reward_list"])
            {
              TrainingDef.PointRewardData pointRewardData = new TrainingDef.PointRewardData();

              pointRewardData.data.rewardType = (TrainingDef.RewardType)System.Convert.ToInt32(pointRewardJsonData["reward_type"]);

              pointRewardData.data.rewardItemID = System.Convert.ToInt32(pointRewardJsonData["reward_item_id"]);

              pointRewardData.data.rewardValue = System.Convert.ToInt32(pointRewardJsonData["reward_value"]);

              pointRewardData.data.rewardName = (string)pointRewardJsonData["reward_name"];

              pointRewardData.needPoint = System.Convert.ToInt32(pointRewardJsonData["point"]);

              pointRewardData.loopPoint = System.Convert.ToInt32(pointRewardJsonData["loop_point"]);

              // Item rewards keep their item text, and memory rewards keep their memory data.
              // Other reward types keep neither.
              switch (pointRewardData.data.rewardType)
              {
                case TrainingDef.RewardType.ITEM:
                  pointRewardData.context = (string)pointRewardJsonData["item_content"];
                  break;
                case TrainingDef.RewardType.MEMORY:
                  if (pointRewardJsonData["memory_reward_data"] != null)
                  {
                    IDictionary memoryRewardData = (IDictionary)pointRewardJsonData["memory_reward_data"];
                    pointRewardData.data.rewardMemoryData = new MemoryData();
                    pointRewardData.data.rewardMemoryData.setRewardJsonData(memoryRewardData);
                  }

                  break;
              }

              data.pointRewardList.Add(pointRewardData);
            }
          }

          // フィーバー回数の取得
          if (iDictionary.Contains("fever_count"))
          {
            AppMgr.eventFeverCountList[eventID] = System.Convert.ToInt32(iDictionary["fever_count"]);
          }

          // オフライン・オンライン情報の取得
          if (iDictionary.Contains("guerrilla_data"))
          {
            // The guerrilla schedule is kept per event and filled by each entry's setJsonData.
            IList jsonGuerrillaList = (IList)iDictionary["guerrilla_data"];
            List<EventData.GuerrillaData> eventGuerrillaList = new List<EventData.GuerrillaData>();

            foreach (IDictionary jsonGuerrillaData in jsonGuerrillaList)
            {
              EventData.GuerrillaData guerrillaData = new EventData.GuerrillaData();

              guerrillaData.setJsonData(jsonGuerrillaData);

              eventGuerrillaList.Add(guerrillaData);
            }

            // Guerrilla lists are keyed by event id, so a repeated event id throws here before the
            // map below would.
            AppMgr.eventTrainingGuerrillaDataList.Add(eventID, eventGuerrillaList);
          }


          if (iDictionary.Contains("training_list"))
          {
            // イベントトレーニング内容.
            foreach (IDictionary eventTrainingListJsonData in (IList)iDictionary["training_list"])
            {
              EventTrainingData.EventTrainingMenuInfo eventTrainingData = new EventTrainingData.EventTrainingMenuInfo();

              eventTrainingData.trainingData.trainingID = System.Convert.ToInt32(eventTrainingListJsonData["event_training_id"]);
              eventTrainingData.trainingData.trainingName = (string)eventTrainingListJsonData["training_name"];
              eventTrainingData.trainingLevelName = (string)eventTrainingListJsonData["level_name"];
              eventTrainingData.trainingData.cost = System.Convert.ToInt32(eventTrainingListJsonData["use_ap"]);
              // A training is new only when is_new equals NewFlag.NEW, and cleared only when
              // is_clear equals ClearFlag.CLEAR.
              eventTrainingData.trainingData.isNew = (System.Convert.ToInt32(eventTrainingListJsonData["is_new"]) == (int)TrainingDef.NewFlag.NEW) ? true : false;
              eventTrainingData.trainingData.isClear = (System.Convert.ToInt32(eventTrainingListJsonData["is_clear"]) == (int)TrainingDef.ClearFlag.CLEAR) ? true : false;
              if (eventTrainingListJsonData.Contains("ranking_content_text"))
              {
                // RANKING_CONTENT_TEXT is a single global, so each training entry that carries the
                // key overwrites it and the last one read wins.
                TrainingDef.RANKING_CONTENT_TEXT = (string)eventTrainingListJsonData["ranking_content_text"];
              }
              // The unlock point and reward point are required for every event training.
              eventTrainingData.trainingData.unLockPoint = System.Convert.ToInt32(eventTrainingListJsonData["un_lock_point"]);
              eventTrainingData.rewardPoint = System.Convert.ToInt32(eventTrainingListJsonData["reward_point"]);
              eventTrainingData.trainingData.battleBGMID = System.Convert.ToInt32(eventTrainingListJsonData["battle_bgm_id"]);
              eventTrainingData.trainingData.trainingType = (TrainingDef.TrainingMenuType)System.Convert.ToInt32(eventTrainingListJsonData["training_type"]);
              // Progress fields are read only for non-zero training types. Type 0 keeps the
              // defaults.
              if (eventTrainingData.trainingData.trainingType != 0)
              {
                eventTrainingData.trainingData.progressNow = System.Convert.ToInt32(eventTrainingListJsonData["progress_now"]);
                eventTrainingData.trainingData.progressMax = System.Convert.ToInt32(eventTrainingListJsonData["progress_max"]);
              }

              // 報酬リストの格納
              eventTrainingData.rewardList = new List<TrainingDef.RewardData>();
              foreach (IDictionary eventRewardJsonData in (IList)eventTrainingListJsonData["reward_list"])
              {
                TrainingDef.RewardData rewardData = new TrainingDef.RewardData();
                rewardData.rewardType = (TrainingDef.RewardType)System.Convert.ToInt32(eventRewardJsonData["reward_type"]);
                rewardData.rewardItemID = System.Convert.ToInt32(eventRewardJsonData["reward_item_id"]);
                rewardData.rewardValue = System.Convert.ToInt32(eventRewardJsonData["reward_value"]);
                if (eventRewardJsonData["memory_reward_data"] != null)
                {
                  IDictionary memoryRewardData = (IDictionary)eventRewardJsonData["memory_reward_data"];
                  rewardData.rewardMemoryData = new MemoryData();
                  rewardData.rewardMemoryData.setRewardJsonData(memoryRewardData);
                  rewardData.rewardName = rewardData.rewardMemoryData.memoryName;
                }
                else
                {
                  rewardData.rewardName = (string)eventRewardJsonData["reward_name"];
                }
                eventTrainingData.rewardList.Add(rewardData);
              }

              // フィーバー回数の取得
              if (!(AppMgr.eventFeverCountList.ContainsKey(eventID) && AppMgr.eventFeverCountList[eventID] != 0))
              {
                AppMgr.eventFeverCountList[eventID] = 0;
                if (eventTrainingListJsonData["fever_count"] != null)
                {
                  AppMgr.eventFeverCountList[eventID] = System.Convert.ToInt32(eventTrainingListJsonData["fever_count"]);
                }
              }

              // キャラ経験値ボーナスリストの格納
              eventTrainingData.trainingData.charaExpBonusList = new Dictionary<int, TrainingData.TrainingMenuInfo.CharaExpData>();
              // The character exp bonuses follow the same rules as in inputTraining: a non-object
              // value is skipped, and the highest rate per character wins.
              if (eventTrainingListJsonData.Contains("chara_exp_bonus"))
              {
                IDictionary charaExpBonusObject = eventTrainingListJsonData["chara_exp_bonus"] as IDictionary;
                if (charaExpBonusObject != null)
                {
                  foreach (IDictionary bonusData in (IList)charaExpBonusObject["list"])
                  {
                    TrainingData.TrainingMenuInfo.CharaExpData newData = new TrainingData.TrainingMenuInfo.CharaExpData();
                    newData.rate = System.Convert.ToSingle(bonusData["bonus_rate"]);
                    // The same Int16 conversion applies here, so chara_id must fit in a short.
                    int charaID = System.Convert.ToInt16(bonusData["chara_id"]);

                    if (!eventTrainingData.trainingData.charaExpBonusList.ContainsKey(charaID))
                    {
                      eventTrainingData.trainingData.charaExpBonusList.Add(charaID, newData);
                    }
                    else
                    {
                      TrainingData.TrainingMenuInfo.CharaExpData oldData = eventTrainingData.trainingData.charaExpBonusList[charaID];
                      if (oldData.rate < newData.rate)
                      {
                        eventTrainingData.trainingData.charaExpBonusList.Remove (charaID);
                        eventTrainingData.trainingData.charaExpBonusList.Add (charaID, newData);
                      }
                    }
                  }

                  eventTrainingData.trainingData.charaExpBonusText = System.Convert.ToString(charaExpBonusObject["text"]);
                }
              }

              // ダイアログ用の
              data.eventTrainingList.Add(eventTrainingData.trainingData.trainingID, eventTrainingData);
            }
          }

          // Special-up memories are optional for each event.
          if (iDictionary.Contains("special_up_list"))
          {
            // イベント期間中の特別アップメモリー内容.
            foreach (IDictionary eventspecialUPListJsonData in (IList)iDictionary["special_up_list"])
            {
              TrainingDef.EventSpecialUPData eventspecialUPData = new TrainingDef.EventSpecialUPData();

              eventspecialUPData.eventID = System.Convert.ToInt32(eventspecialUPListJsonData["event_id"]);
              eventspecialUPData.memoryID = System.Convert.ToInt32(eventspecialUPListJsonData["memory_id"]);
              eventspecialUPData.bonus_rate = (float)System.Convert.ToDouble(eventspecialUPListJsonData["bonus_rate"]);

              // Special-up entries are keyed by memory id, so one memory may appear only once per
              // event.
              data.memorySpecialUPList.Add(eventspecialUPData.memoryID, eventspecialUPData);
            }
          }
          break;
        default:
          break;
      }
      // Every event is stored under its id, including types this switch does not parse. Those keep
      // default fields, so eventID inside them is unset. A repeated event_id throws.
      AppMgr.eventTrainingDataList.Add(eventID, data);
    }

  }

  /// <summary>
  /// setUserData starts this after it has stored memories, decks and items. It waits for the sound
  /// load and then changes to the home scene.
  /// </summary>
  public IEnumerator GoHomeScene()
  {
    // サウンドをロード.
    yield return StartCoroutine(objSound.LoadSound(null));

    // Homeに遷移する
    changeScene(SurfDef.Scene.SCENE_HOME);

    // The loading circle is hidden after the scene change is requested.
    hideCircleLoading();
  }

  /// <summary>
  /// Reads the main asset list's FileVersion and compares it with the stored CACHE_LIST_FILE value.
  /// When the list is newer and there is storage room, it sets assetLoadFlg and queues every bundle
  /// that is not cached yet. For example, stored 12 and file 13 queues bundles, while stored 13 and
  /// file 13 queues nothing.
  /// </summary>
  private IEnumerator analysisFileListGet(string msg)
  {
    int assetBundleUpDateCheackId = EncryptPlayerPrefs.GetInt(SurfDef.PLAYER_PREFS_NAME[(int)SurfDef.PLAYER_PREFS_TYPE.CACHE_LIST_FILE]);
    int fileVersion = 0;

    // キャッシュリストのバージョンチェック
    Dictionary<string, object> jsonData = Json.Deserialize(msg) as Dictionary<string, object>;

    // FileVersion must be a whole number for the long unboxing to work.
    fileVersion = (int)(long)jsonData["FileVersion"];
    // The download manager receives the file version even when nothing is queued.
    AssetDownloadMgr.fileVersion = fileVersion;
    AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "cachelistFileVersion:" + fileVersion);
    AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "assetBundleUpDateCheackId:" + assetBundleUpDateCheackId);

    // Assets are queued only when the bundled list's FileVersion is newer than the stored one.
    // Clearing the stored key in the cache-clear button forces this path on the next login.
    if (fileVersion > assetBundleUpDateCheackId)
    {
      AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "analysisFileListGet:1" + fileVersion);
      // On low storage the method stops before assetLoadFlg is set. setUserData will then go home
      // without the download scene.
      if (Utility.getMobileStorageMb() <= AppMgr.storageMinCheckSize)
      {
        AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "analysisFileListGet:2" + fileVersion);
        AppMgr.storageMaxError();
        yield break;
      }

      AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "analysisFileListGet:3" + fileVersion);

      // setUserData reads this flag, which is why setLoginData must finish this coroutine before
      // any path reaches setUserData.
      assetLoadFlg = true;

      // Assets is required and each entry needs ABName and Name. Only the bundle name decides
      // whether the asset is queued.
      foreach (Dictionary<string, object> asset in (IList)jsonData["Assets"])
      {
        ASSET assetData = new ASSET();
        assetData.bundleName = (string)asset["ABName"];
        assetData.name = (string)asset["Name"];

        // キャッシュ済みかのチェック
        while (AssetBundleManager.AssetBundleManifestObject == false)
        {
          // Waits one frame at a time until the manifest is loaded, because the cache check needs
          // it.
          yield return null;
        }

        if (AssetBundleManager.isCachedAssetBundle(assetData.bundleName) == false)
        {
          // Queued assets are appended to the download manager's list.
          AssetDownloadMgr.downloadAssetList.Add(assetData);
        }

      }
    }
  }

  /// <summary>
  /// Does the same work for the tutorial asset list. It compares against the stored TUTORIAL_ASSET
  /// value and fills the tutorial download manager.
  /// </summary>
  private IEnumerator analysisTutorialFileListGet(string msg)
  {
    int assetBundleUpDateCheackId = EncryptPlayerPrefs.GetInt(SurfDef.PLAYER_PREFS_NAME[(int)SurfDef.PLAYER_PREFS_TYPE.TUTORIAL_ASSET]);
    int fileVersion = 0;

    // キャッシュリストのバージョンチェック
    Dictionary<string, object> jsonData = Json.Deserialize(msg) as Dictionary<string, object>;

    // FileVersion must be a whole number here too.
    fileVersion = (int)(long)jsonData["FileVersion"];
    TutorialAssetDownloadMgr.fileVersion = fileVersion;
    AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "cachelistFileVersion:" + fileVersion);
    AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "assetBundleUpDateCheackId:" + assetBundleUpDateCheackId);

    if (fileVersion > assetBundleUpDateCheackId)
    {
      // On low storage the tutorial flag stays false and the storage error is shown.
      if (Utility.getMobileStorageMb() <= AppMgr.storageMinCheckSize)
      {
        AppMgr.storageMaxError();
        yield break;
      }

      // This flag sends players who have not cleared the tutorial to the tutorial asset download
      // instead of straight into the tutorial.
      assetLoadFlg_Tutorial = true;

      foreach (Dictionary<string, object> asset in (IList)jsonData["Assets"])
      {
        ASSET assetData = new ASSET();
        assetData.bundleName = (string)asset["ABName"];
        assetData.name = (string)asset["Name"];

        // キャッシュ済みかのチェック
        while (AssetBundleManager.AssetBundleManifestObject == false)
        {
          yield return null;
        }

        if (AssetBundleManager.isCachedAssetBundle(assetData.bundleName) == false)
        {
          TutorialAssetDownloadMgr.downloadAssetList.Add(assetData);
        }
      }
    }
    yield break;
  }

  string getBetweenString(string _textAll, string _textStart, string _textEnd)
  {
    string result = string.Empty;

    // The value is the text after the first occurrence of the start marker, up to the first end
    // marker after it. With "a:1,b:2," and markers "b:" and "," the result is "2". The end marker
    // must follow the start marker.
    int start = _textAll.IndexOf(_textStart);
    result = _textAll.Remove(0, start + _textStart.Length);
    int end = result.IndexOf(_textEnd);
    // Remove drops the end marker and everything after it.
    result = result.Remove(end, result.Length - end);

    return result;
  }

  /// <summary>
  /// Cuts the tips block out of the file text and turns each line into a TipsData. For example, the
  /// line "character_id:3,tips_name:Guide,title:Serve,text:Aim low," gives character 3, window
  /// title "Guide", title "Serve" and contents "Aim low".
  /// </summary>
  public IEnumerator loadStreamingTipsText(string _msg)
  {
    int length = _msg.Length;
    // The tips file must contain these exact CRLF-terminated markers. Only the lines between the
    // header and the trailer are parsed, one tip per line.
    int index = _msg.IndexOf("<<Tipsデータ一覧>>\r\n") + ("<<Tipsデータ一覧>>\r\n").Length;
    int count = length - index;
    // Everything after the header is kept, and the trailer is then searched for in that remainder.
    string tipsDataText = _msg.Substring(index, count);
    index = tipsDataText.IndexOf("\r\n<<Tipsデータ末尾>>");
    tipsDataText = tipsDataText.Substring(0,index);
    // Splitting on CRLF gives one entry per tip line. An empty line would fail the character_id
    // parse.
    string[] tipsArray = tipsDataText.Split(new string[] { "\r\n" }, System.StringSplitOptions.None);
    // The tip list is emptied before refilling, so each load replaces all tips.
    TipsMgr.tipsDataList.Clear();

    for (int j = 0; j < tipsArray.Length; j++)
    {
      string dataText = tipsArray[j];
      // Each line is read as "key:value," pairs. A value runs to the next comma, so values cannot
      // contain commas and "text:" needs a trailing comma too. character_id must be an integer.
      int data = int.Parse(getBetweenString(dataText, "character_id:", ","));
      string textTipsName = getBetweenString(dataText, "tips_name:", ",");
      string textTitle = getBetweenString(dataText, "title:", ",");
      string textTips = getBetweenString(dataText, "text:", ",");
      TipsDef.TipsData addData = new TipsDef.TipsData()
      {
        characterID = data,
        windowTitle = textTipsName,
        title = textTitle,
        contents = textTips
      };
      TipsMgr.tipsDataList.Add(addData);
    }
    yield return 0;
  }

  /// <summary>
  /// Downloads the rules text and splits it into use, settlement and transaction sections stored in
  /// AppMgr.ruleData. For example, "$USE_RULE\nA\n$SETTLEMENT_RULE\nB\n$TRANSACTION_RULE\nC" gives
  /// "\nA" as use rules, "\nB" as settlement rules and "\nC" as transaction rules.
  /// </summary>
  public IEnumerator loadRuleTxt()
  {
    // The download is skipped only when all three rule texts are already non-empty. If one is
    // missing, all of them are fetched again.
    if (AppMgr.ruleData != null
      && AppMgr.ruleData.useRuleTxt != null && AppMgr.ruleData.useRuleTxt != string.Empty
      && AppMgr.ruleData.transactionRuleTxt != null && AppMgr.ruleData.transactionRuleTxt != string.Empty
      && AppMgr.ruleData.settlementRuleTxt != null && AppMgr.ruleData.settlementRuleTxt != string.Empty)
    {
      yield break;
    }

    // A new RuleData replaces the old one, so a partial earlier download is discarded.
    AppMgr.ruleData = new RuleData();

    string fileName = "rule_txt_android.txt";
    string path = string.Empty;

    path = AppMgr.GetRuleTextAddr() + fileName;
    // The tick count makes every request URL unique, so an HTTP cache never returns an old rules
    // file.
    path = path + "?" + System.DateTime.Now.Ticks;

    WWW request = new WWW(path);
    string msg = string.Empty;

    // 完了まで待つ
    yield return request;

    // A null error means the download succeeded and its text is used.
    if (request.error == null)
    {
      AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "rule text DL OK name=" + path);
      msg = request.text;
    }
    else
    {
      // On a download error the message stays empty, and the parsing below still runs on that
      // empty text.
      StartCoroutine(AppMgr.SetError(request.error, SurfDef.ErrorType.NULL));
    }

    int tmpIndentionCharMax = 0;
    string ansMsg = string.Empty;

    // The pass count is fixed at 100 regardless of file size. Comment lines and sections together
    // must fit in that many passes.
    for (int i = 0; i < 100; i++)
    {
      int tmpCommandFlg = msg.IndexOf("/*");
      if (tmpCommandFlg != -1)
      {
        tmpIndentionCharMax = msg.IndexOf('\n');

        msg = msg.Substring(tmpIndentionCharMax + 1);
      }
      else
      {

        // Sections are taken in a fixed priority whatever their order in the file: $USE_RULE
        // first, then $SETTLEMENT_RULE, then $TRANSACTION_RULE. Each pass cuts the text after the
        // marker it found, so later markers are still present for the next pass.
        int useIndex = msg.IndexOf("$USE_RULE");
        int transIndex = msg.IndexOf("$TRANSACTION_RULE");
        int settIndex = msg.IndexOf("$SETTLEMENT_RULE");

        if (useIndex != -1)
        {
          msg = msg.Substring(useIndex + "$USE_RULE".Length);
        }
        else if (settIndex != -1)
        {
          msg = msg.Substring(settIndex + "$SETTLEMENT_RULE".Length);
        }
        else if (transIndex != -1)
        {
          msg = msg.Substring(transIndex + "$TRANSACTION_RULE".Length);
        }

        // 次の見出しの手前までを本文とする
        tmpIndentionCharMax = msg.IndexOf('$');

        // 余る部分あり
        if (tmpIndentionCharMax != -1)
        {

          // The body runs up to the character before the next '$'. The one character just before
          // the marker is dropped along with it, for example the line break that precedes the next
          // heading.
          ansMsg = msg.Substring(0, tmpIndentionCharMax - 1);

          if (useIndex != -1)
          {
            AppMgr.ruleData.useRuleTxt = ansMsg;
            AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "use rule load ok");
          }
          else if (settIndex != -1)
          {
            AppMgr.ruleData.settlementRuleTxt = ansMsg;
            AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "settlement rule load ok");
          }
        }
        // 余る部分なし
        else
        {

          // Text with no '$' left is stored as the transaction rules. This branch also runs on the
          // passes after all markers are consumed and on an empty download, so the transaction
          // section has to be the last section in the file.
          ansMsg = msg.Substring(0, msg.Length);

          AppMgr.ruleData.transactionRuleTxt = ansMsg;
        }
      }
    }
  }

  /// <summary>
  /// Stores the parsed asset-bundle versions. The as cast stores null when the text is not a JSON
  /// object.
  /// </summary>
  private IEnumerator DeserializeAssetBundleVersionJsonAndSave(string msg)
  {
    AppMgr.assetBundleVersions = Json.Deserialize(msg) as Dictionary<string, object>;

    yield return 0;
  }

  /// <summary>
  /// Opens the serverUrlGooglePlay address received at login. It is the OK action of the
  /// required-update message.
  /// </summary>
  public void storeSiteOpen()
  {
    string storeUrl = null;

    storeUrl = AppMgr.serverUrlGooglePlay;

    Application.OpenURL(storeUrl);
  }
  /// <summary>
  /// Makes sure the rules text is loaded, then builds the rules panel once and fills it with the
  /// use rules.
  /// </summary>
  private IEnumerator PushRuleBtn()
  {

    yield return StartCoroutine(loadRuleTxt());

    if (ruleWindow == null)
    {
      rule = Instantiate(Resources.Load<RulePanel>("Prefab/Common/RulePanel")) as RulePanel;
      rule.transform.parent = objNGUIRoot.transform;
      rule.transform.localScale = Vector3.one;
      rule.transform.localPosition = Vector3.zero;
      ruleWindow = rule.gameObject;

      yield return StartCoroutine(rule.setData(RulePanel.RuleType.USE));
    }
  }

  /// <summary>
  /// Builds the account-choice modal for login results 2 to 4. It sets the message and button
  /// wiring for that result, fills the account summaries, removes any open rules panel and hides
  /// the loading circle. The caller decides when the modal is shown.
  /// </summary>
  public GameObject createMessageModal(int loginResultType, string loginResultTxt, IDictionary normalIdUserData = null, IDictionary deviceIdUserData = null)
  {
    // The prefab is loaded by the name in TitleDef.MESSAGE_PREFAB_NAME under the title prefab
    // folder.
    GameObject instance = Instantiate(Resources.Load("Prefab/Title/" + TitleDef.MESSAGE_PREFAB_NAME)) as GameObject;

    // 親を設定
    instance.transform.parent = objNGUIRoot.transform;
    instance.transform.localScale = Vector3.one;
    instance.transform.localPosition = Vector3.zero;
    // The modal is renamed to the prefab name so it can be found by that name.
    instance.name = TitleDef.MESSAGE_PREFAB_NAME;

    UILabel uiLabel = instance.transform.FindChild("Text").GetComponent<UILabel>();
    uiLabel.text = loginResultTxt;

    switch (loginResultType)
    {
      //端末ID変更検知
      case 2:
        // Result 2 offers both accounts. Each button name is matched in tapBtn, so renaming a
        // button breaks its action.
        uiLabel.gameObject.transform.localPosition = TitleDef.DEVICE_ID_CHANGE_POPUP_TEXT_POS;
        instance.transform.FindChild("Btn_SelectNormal").GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "tapBtn"));
        instance.transform.FindChild("Btn_SelectDevice").GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "tapBtn"));
        instance.transform.FindChild("Btn_SelectNormal").gameObject.SetActive(true);
        instance.transform.FindChild("Btn_SelectDevice").gameObject.SetActive(true);
        instance.transform.FindChild("SelectDataFrame").gameObject.SetActive(true);
        instance.transform.FindChild("SelectDataFrame/NormalUserDataFrame/NameLabel").GetComponent<UILabel>().text = (string)normalIdUserData["name"];
        // The rank and last login values are cast to string, so the server must send lv as a JSON
        // string. A number would fail the cast.
        instance.transform.FindChild("SelectDataFrame/NormalUserDataFrame/RankLabel").GetComponent<UILabel>().text = "ランク" + (string)normalIdUserData["lv"];
        instance.transform.FindChild("SelectDataFrame/NormalUserDataFrame/LastLoginDateLabel").GetComponent<UILabel>().text = (string)normalIdUserData["last_login_date"];
        instance.transform.FindChild("SelectDataFrame/DeviceUserDataFrame/NameLabel").GetComponent<UILabel>().text = (string)deviceIdUserData["name"];
        instance.transform.FindChild("SelectDataFrame/DeviceUserDataFrame/RankLabel").GetComponent<UILabel>().text = "ランク" + (string)deviceIdUserData["lv"];
        instance.transform.FindChild("SelectDataFrame/DeviceUserDataFrame/LastLoginDateLabel").GetComponent<UILabel>().text = (string)deviceIdUserData["last_login_date"];
        break;
      //端末IDがない時
      case 3:
        uiLabel.gameObject.transform.localPosition = TitleDef.DEVICE_ID_NONE_POPUP_TEXT_POS;
        // Result 3 shows only the device id change button.
        instance.transform.FindChild("Btn_DeviceIdChange").GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "tapBtn"));
        instance.transform.FindChild("Btn_DeviceIdChange").gameObject.SetActive(true);
        break;
      //問い合わせID取得&ターン機能
      case 4:
        uiLabel.gameObject.transform.localPosition = TitleDef.DEVICE_ID_CHANGE_POPUP_TEXT_POS;
        instance.transform.FindChild("Btn_SelectNew").GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "tapBtn"));
        instance.transform.FindChild("Btn_SelectOld").GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "tapBtn"));
        instance.transform.FindChild("Btn_SelectNew").gameObject.SetActive(true);
        instance.transform.FindChild("Btn_SelectOld").gameObject.SetActive(true);
        instance.transform.FindChild("SelectDataFrame").gameObject.SetActive(true);
        // Result 4 hides the normal-id summary and shows only the device account next to the new
        // and old buttons.
        instance.transform.FindChild("SelectDataFrame/NormalUserDataFrame").gameObject.SetActive(false);
        instance.transform.FindChild("SelectDataFrame/DeviceUserDataFrame/NameLabel").GetComponent<UILabel>().text = (string)deviceIdUserData["name"];
        instance.transform.FindChild("SelectDataFrame/DeviceUserDataFrame/RankLabel").GetComponent<UILabel>().text = "ランク" + (string)deviceIdUserData["lv"];
        instance.transform.FindChild("SelectDataFrame/DeviceUserDataFrame/LastLoginDateLabel").GetComponent<UILabel>().text = (string)deviceIdUserData["last_login_date"];
        break;
      //OK
      case 1:
      //新規
      case 5:
      //ERROR
      case 0:
      //ここに来たらバグ
      default:
        // Other results show an error, but the modal is still returned.
        StartCoroutine(AppMgr.SetError("createMessageModal error loginResultType=" + loginResultType, SurfDef.ErrorType.NULL));
        break;
    }

    // An open rules panel is removed so it does not cover the modal.
    if (rule != null)
    {
      Destroy(rule.gameObject);
    }

    hideCircleLoading();

    return instance;
  }

  /// <summary>
  /// Handles every title button through one method, switching on the name of the button whose click
  /// is being handled. Each case is tied to a button's object name in the scene or prefab.
  /// </summary>
  public void tapBtn()
  {
    // Taps are ignored while initFlg is set, that is before initialisation and while a login
    // request is in flight.
    if (initFlg)
    {
      return;
    }

    switch (UIButton.current.name)
    {
      case "RuleBtn":
        if (m_RuleWebViewPanel == null)
        {
          // The web view is created on the first tap and reused afterwards.
          m_RuleWebViewPanel = RuleWebViewPanel.createInstance(objNGUIRoot.transform, 100);
        }
        m_RuleWebViewPanel.setURL("https://legal.example/terms");
        m_RuleWebViewPanel.openWebView();
        break;
      case "RuleOKBtn":
        // Consent is stored before continuing, so the next launch skips the popup.
        EncryptPlayerPrefs.Set(SurfDef.PLAYER_PREFS_NAME[(int)SurfDef.PLAYER_PREFS_TYPE.RULE_CONF_FLAG], 1);
        // Results 2 to 4 show the account modal, and results 1 and 5 continue with setUserData.
        // Any other stored result only saves the consent flag.
        switch (this.RuleConfLoginResultType) {
          //端末ID変更検知
          case 2:
          //端末IDがない時
          case 3:
          //問い合わせID取得&ターン機能
          case 4:
            this.ruleConfPopUp.closeWindow ();
            // The modal built hidden in setLoginData appears only once consent is given.
            messageModal.gameObject.SetActive(true);
            break;
          //OK
          case 1:
          //新規
          case 5:
            // setUserData runs before the popup closes, using the user data saved in setLoginData.
            setUserData (this.ruleConfNormalIdUserData);
            this.ruleConfPopUp.closeWindow ();
            break;
        }
        break;
      case "RuleCancelBtn":
        // Cancelling consent reloads the title scene.
        changeScene(SurfDef.Scene.SCENE_TITLE);
        break;
      case "InquiryBtn":
        // The inquiry window shows the padded user id that webCallBackPrelogin placed in its
        // field.
        inquiryWindow.openWindow();
        break;
      case "CopyID":
        // The id copied is the same padded text shown in the ID label.
        Utility.setClipBoard(MyID);
        CopyCompleateWindow.openWindow();
        break;
      case "Inquiry":
        // The inquiry window closes before the contact page opens in the browser.
        inquiryWindow.closeWindow();
        Application.OpenURL("http://faq.example/contact/faq_list/1763");
        break;
      case "CopyCompleteCloseBtn":
        CopyCompleateWindow.closeWindow();
        break;
      case "CacheBtn":
        chacheClearWindow.openWindow();
        break;
      case "CacheClearOKBtn":
        // Deleting the stored list versions makes the next login queue every asset again.
        if (EncryptPlayerPrefs.GetInt(SurfDef.PLAYER_PREFS_NAME[(int)SurfDef.PLAYER_PREFS_TYPE.CACHE_LIST_FILE]) > 0)
        {
          EncryptPlayerPrefs.DeleteKey(SurfDef.PLAYER_PREFS_NAME[(int)SurfDef.PLAYER_PREFS_TYPE.CACHE_LIST_FILE]);
        }
        if (EncryptPlayerPrefs.GetInt(SurfDef.PLAYER_PREFS_NAME[(int)SurfDef.PLAYER_PREFS_TYPE.TUTORIAL_ASSET]) > 0)
        {
          EncryptPlayerPrefs.DeleteKey(SurfDef.PLAYER_PREFS_NAME[(int)SurfDef.PLAYER_PREFS_TYPE.TUTORIAL_ASSET]);
        }
        // Caching.CleanCache returns false while cached bundles are in use. The window then stays
        // open and the player can try again.
        if (Caching.CleanCache())
        {
          chacheClearWindow.closeWindow();
        }
        break;
      case "CacheClearCancelBtn":
        chacheClearWindow.closeWindow();
        break;
      case "PopUpExplantoryCloseBtn":
        // Closing the download confirmation from setUserData leads here and opens the download
        // scene.
        changeScene(SurfDef.Scene.SCENE_ASSET_DOWNLOAD);
        break;
      case "ChangeBtn":
        // The change button moves to the device change scene.
        changeScene(SurfDef.Scene.SCENE_CHANGE_DEVICE);
        break;
      case "Btn_SelectNormal":
        webSelectNormalOrDevice(TitleDef.SelectNormalOrDeviceType.NORMAL_ID);
        // The modal closes with its reverse tween when it has one, and is simply hidden otherwise.
        // The request is already sent at that point.
        TweenScale normalIdTween = messageModal.GetComponent<TweenScale>();

        if (normalIdTween)
        {
          normalIdTween.PlayReverse();
        }
        else
        {
          messageModal.SetActive(false);
        }
        break;
      case "Btn_SelectDevice":
        // The device account is kept. The modal closes the same way as for the normal account.
        webSelectNormalOrDevice(TitleDef.SelectNormalOrDeviceType.DEVICE_ID);
        TweenScale deviceIdTween = messageModal.GetComponent<TweenScale>();

        if (deviceIdTween)
        {
          deviceIdTween.PlayReverse();
        }
        else
        {
          messageModal.SetActive(false);
        }

        break;
      case "Btn_DeviceIdChange":
        // The device id change request is sent first, then the modal closes.
        webDeviceIdChange();
        TweenScale deviceIdChangetween = messageModal.GetComponent<TweenScale>();

        if (deviceIdChangetween)
        {
          deviceIdChangetween.PlayReverse();
        }
        else
        {
          messageModal.SetActive(false);
        }
        break;
      case "Btn_SelectNew":
        // A new account is requested and the modal closes.
        webSelectNewOrOld(TitleDef.SelectNewOrOldType.NEW);
        TweenScale newTween = messageModal.GetComponent<TweenScale>();

        if (newTween)
        {
          newTween.PlayReverse();
        }
        else
        {
          messageModal.SetActive(false);
        }
        break;
      case "Btn_SelectOld":
        // The old account is requested and the modal closes.
        webSelectNewOrOld(TitleDef.SelectNewOrOldType.OLD);
        TweenScale oldTween = messageModal.GetComponent<TweenScale>();

        if (oldTween)
        {
          oldTween.PlayReverse();
        }
        else
        {
          messageModal.SetActive(false);
        }
        break;
    }
  }

  /// <summary>
  /// Handles the back key on the title. It removes the rules panel, closes the three title popups,
  /// opens the quit popup and logs the asset-bundle sprites.
  /// </summary>
  public override void tapBackKeyMgr()
  {
    // Destroying the panel does not clear rule or ruleWindow. The rule field then compares equal
    // to null after the frame ends.
    if (rule != null)
    {
      Destroy(rule.gameObject);
    }

    if (inquiryWindow != null)
    {
      // Each popup is closed only when the field was set by webCallBackPrelogin.
      inquiryWindow.closeWindow();
    }
    if (chacheClearWindow != null)
    {
      chacheClearWindow.closeWindow();
    }
    if (CopyCompleateWindow != null)
    {
      CopyCompleateWindow.closeWindow();
    }
    if (CopyCompleateWindow != null)
    {
      gameQuitPopUp.openWindow();
    }
    // Every asset-bundle sprite is logged with its atlas when the back key is pressed.
    foreach (ABSprite sprite in ABSprite.m_InstanceList)
    {
      AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "s:" + sprite.spriteName + ",a:" + (sprite.atlas != null ? sprite.atlas.name : "null"));
    }
  }

}

/*
 * Drives the footer navigation bar. Awake finds the buttons and their child widgets by hierarchy
 * path, skins them for the leader's school and the current ball, sets the training-event label,
 * and subscribes to campaign status changes. Update re-checks the guild button's lock state and
 * beta badge on each frame. The exception is while collideEnable(true) has greyed out and blocked
 * the bar. tapBtn routes a press, by the pressed object's name, to a scene change or the team
 * menu. Other screens call setGashaData, setTrainingEvent, btnColorChange and setPanelDepth to
 * refresh it.
 */
using UnityEngine;
using System.Collections.Generic;


public class Footer : MonoBehaviour {

  // ---------------------------------------------------- // 定数

  public const string BALL_IMG_NAME = "footer_icon_05_";


  // ---------------------------------------------------- // public変数

  public UIButton HomeBtn;
  public UIButton TrainingBtn;
  public UIButton TeamBtn;
  public UIButton LeagueBtn;
  public FooterLeagueBtn FLeagueBtn;
  public UIButton GashaBtn;
  public UIButton ShopBtn;
  /// <summary>
  /// GuildBtn is the reference that caluculationGuildOpen greys out and enables; btnList, used by
  /// collideEnable and btnColorChange, is filled separately by path in Awake.
  /// </summary>
  public UIButton GuildBtn;
  public UIButton CloseBtn;
  public TeamOrganizeMenu TeamMenu;
  public UILabel eventTrainingLabel;
  public UILabel eventTrainingGrayLabel;


  // ---------------------------------------------------- // private变数

  private UIPanel             panel;
  /// <summary>
  /// Balloon on the gasha button; setGashaData writes its count and collideEnable tints it.
  /// </summary>
  private CountBallon         gashaBallon;
  /// <summary>
  /// The seven footer buttons, added in Awake; collideEnable and btnColorChange iterate this list,
  /// while tapBtn goes by GameObject name instead.
  /// </summary>
  private List<UIButton>      btnList = new List<UIButton>();
  /// <summary>
  /// Holds the direct children of each button in btnList. An entry can be null when a child has no
  /// UIWidget, so collideEnable skips nulls.
  /// </summary>
  private List<UIWidget>      colorChangeBtnList = new List<UIWidget>();
  private TeamOrganizeMenu    teamOrganizeMenu;
  /// <summary>
  /// Overlay object that collideEnable activates together with the grey-out.
  /// </summary>
  private GameObject          allCollide;

  // イベントガチャ
  public GameObject           eventGashaObj;
  public static int           eventGashaID = 0;
  /// <summary>
  /// Shared by all footers; a non-empty value makes setGashaData show the event gasha object and
  /// text.
  /// </summary>
  public static string        eventGashaTxt = string.Empty;
  public List<UILabel>        eventGashaLabelList = new List<UILabel>();

  // イベントショップ.
  public List<UILabel>        eventShopLabelList = new List<UILabel>();

  // イベントチーム編成.
  public List<UILabel>        eventTeamLabelList = new List<UILabel>();

  // ギルド.
  public TweenPosition m_guildBetaTween;
  public UILabel m_guildBetaLabel;
  public UILabel m_guildBetaLabel2;
  /// <summary>
  /// Mirrors the last collideEnable argument; while true, caluculationGuildOpen leaves the guild
  /// button untouched so it stays grey.
  /// </summary>
  bool m_IsBtnCollisionOn = false;

  //----------------------------------------------------------------------------
  // 初期化処理.
  // 外部から呼ばれてはいけない、一連処理の共通部分的なもの.
  // @param nothing
  //----------------------------------------------------------------------------
  void Awake()
  {
    // panel取得.
    panel = this.gameObject.GetComponent<UIPanel>();

    // ボール.
    gashaBallon = this.gameObject.transform.
                    FindChild("Object/GashaBtn/Balloon").
                    GetComponent<CountBallon>();

    // 各ボタン.
    btnList.Add(this.gameObject.transform.
                        FindChild("Object/HomeBtn").
                        GetComponent<UIButton>());
        btnList.Add(this.gameObject.transform.
                        FindChild("Object/TrainingBtn").
                        GetComponent<UIButton>());
        btnList.Add(this.gameObject.transform.
                        FindChild("Object/TeamOrganizeBtn").
                        GetComponent<UIButton>());
    btnList.Add(this.gameObject.transform.
                        FindChild("Object/LeagueBtn").
                        GetComponent<UIButton>());
    btnList.Add(this.gameObject.transform.
                        FindChild("Object/GashaBtn").
                        GetComponent<UIButton>());
    btnList.Add(this.gameObject.transform.
                        FindChild("Object/ShopBtn").
                        GetComponent<UIButton>());
    btnList.Add(this.gameObject.transform.
                        FindChild("Object/GuildBtn").
                        GetComponent<UIButton>());

        // ボール.
    UISprite sprite = this.gameObject.transform.
                                 FindChild("Object/GashaBtn/GashaSprite_1").
                                 GetComponent<UISprite>();
    // "00" pads the ID to two digits, e.g. ballID 3 gives "footer_icon_05_03"; both gasha sprites
    // get the same name.
    sprite.spriteName = BALL_IMG_NAME + AppMgr.ballID.ToString("00");
    sprite = this.gameObject.transform.
                       FindChild("Object/GashaBtn/GashaSprite_2").
                       GetComponent<UISprite>();
    sprite.spriteName = BALL_IMG_NAME + AppMgr.ballID.ToString("00");

    // 色が変わるボタン.
    foreach(UIButton btn in btnList) {
      // Only direct children are collected; deeper descendants are not tinted by collideEnable.
      for (int i = 0; i < btn.transform.childCount; i++) {
        colorChangeBtnList.Add(btn.transform.GetChild(i).
                                       GetComponent<UIWidget>());
      }
    }

    // 編成メニュー.
    teamOrganizeMenu = this.gameObject.transform.
                            FindChild("TeamOrganizeMenu").
                            GetComponent<TeamOrganizeMenu>();

        allCollide = this.gameObject.transform.FindChild("Object/AllCollide").gameObject;

        // Must run after btnList is filled, because btnColorChange only restyles buttons already
        // in the list.
        btnColorChange();
    setTrainingEvent();

    
    // First delegate: on campaign status change, shows the team-event labels with the campaign's
    // footer text, but only after the tutorial is cleared. Second delegate: hides and empties
    // them.
    this.StartCoroutine(AppMgr.setCallBackOnCampaignStatusChanged(
      delegate(SurfDef.CampaignData campaignData)
      {
        if (TutorialMgr.Instance.isCleared())
        {
          foreach (UILabel label in eventTeamLabelList)
          {
            label.gameObject.SetActive(true);
            label.text = campaignData.footerTeamText;
          }
        }
      },
      delegate()
      {
        foreach (UILabel label in eventTeamLabelList)
        {
          label.gameObject.SetActive(false);
          label.text = string.Empty;
        }
      },
      false)
    );

    // ギルドベータ.
    m_guildBetaLabel.text = GuildDef.FOTTER_TEXT;
        m_guildBetaLabel2.text = GuildDef.FOTTER_TEXT;

    // チュートリアルおわってないとだめ.
    if( m_guildBetaLabel.text == string.Empty ) m_guildBetaTween.gameObject.SetActive(false);

  }

    void Update()
    {
      // Runs on each frame, so guild lock and badge follow the clock without any external call.
      caluculationGuildOpen();
    }
    
  //---------------------------------------------
  // ギルドオープンの時間を計算.
  //---------------------------------------------
  private void caluculationGuildOpen()
  {
    // チュートリアルがとばれて カジノに飛ばされた場合の対処.
    // チュートリアルが終わっていない場合は問答無用で消す.
    if( TutorialMgr.Instance.isCleared() ){
        // コリジョンオンの間にこの処理が走る時がある.
        // 共闘を受けて終了.
       
        // コリジョンがかかっていないときに処理.
        if (!m_IsBtnCollisionOn)
        { 
                    
            // ギルド解放時間の計算.
            int releaseTime = Mathf.FloorToInt( (float)(AppMgr.m_GuildReleaseStartDate - AppMgr.nowDateTime).TotalSeconds );

            // マイナスかどうか.
            if( releaseTime > 0 ){
                // プラスだったらオープン前.
                GuildBtn.setBtnColorInChild(Color.gray, true);
                GuildBtn.isEnabled = false;
                m_guildBetaTween.gameObject.SetActive(false);
            }else{
                // マイナスの場合オープン中.
                GuildBtn.setBtnColorInChild(Color.white, true);
                GuildBtn.isEnabled = true;
                // The badge is hidden first and re-shown below only when both conditions hold, so
                // it disappears as soon as the text is empty or the raid end date has passed.
                m_guildBetaTween.gameObject.SetActive(false);

                // ベータ終了チェック
                // リストがからではなく　時間が終了していない場合ベータを表示する.
                    System.TimeSpan betaEndTime = AppMgr.m_RaidEndDate - AppMgr.nowDateTime;
                    if (GuildDef.FOTTER_TEXT != string.Empty && Mathf.FloorToInt((float)betaEndTime.TotalSeconds) > 0)
                    {
                        m_guildBetaTween.gameObject.SetActive(true);
                        // ベータの文字はデータをリロードしないと更新できない.
                        m_guildBetaLabel.text = GuildDef.FOTTER_TEXT;
                        m_guildBetaLabel2.text = GuildDef.FOTTER_TEXT;
                    }
            }

            
        } 
    }else{
      // チュートリアル中はtweenは動かない.
      m_guildBetaTween.gameObject.SetActive(false);
    }


    


  }

  //----------------------------------------------------------------------------
  // トレーニングのイベント中かどうかをセットする.
  //----------------------------------------------------------------------------
  public void setTrainingEvent()
  {
    // イベント中データが存在するかチェック.
    bool isEvent = false;
    // isEvent becomes true if any training event has now strictly between its start and end; the
    // endpoints themselves don't count. An empty dictionary leaves it false.
    foreach (EventTrainingData eventTrainingData
             in AppMgr.eventTrainingDataList.Values)
    {
      if (   eventTrainingData.startDate < AppMgr.nowDateTime
          && eventTrainingData.endDate > AppMgr.nowDateTime)
      {
        isEvent = true;
        break;
      }
    }

    // An uncleared tutorial overrides any running event.
    if (TutorialMgr.Instance.isCleared() == false) {
      isEvent = false;
    }

    // チュートリアル中かどうかor呼ばれていない(isEvent==false) ならオフにする.
    eventTrainingLabel.gameObject.SetActive(isEvent);

    // Only eventTrainingLabel's active state is toggled above; eventTrainingGrayLabel only gets
    // its text here.
    if (isEvent == true)
    {
      eventTrainingLabel.text = HeaderDef.FOOTER_EVENT_TXT;
      eventTrainingGrayLabel.text = HeaderDef.FOOTER_EVENT_TXT;

      // ゲリラの場合は専用のテキスト
      if(EventData.getGuerrilla(-1).eventData != null)
      {
        eventTrainingLabel.text = HeaderDef.FOOTER_EVENT_GUERRILLA_TXT;
        eventTrainingGrayLabel.text = HeaderDef.FOOTER_EVENT_GUERRILLA_TXT;
      }
    }
  }


  //----------------------------------------------------------------------------
  // ガチャデータをセットする.
  //----------------------------------------------------------------------------
  public void setGashaData(int count)
  {
    // With event gasha text set, the event object and labels are shown and the balloon gets 0
    // instead of the caller's count; otherwise the object is hidden and the count passes through.
    if ((string.IsNullOrEmpty(eventGashaTxt) == false))
    {
      eventGashaObj.SetActive(true);

      foreach (UILabel label in eventGashaLabelList)
      {
        label.text = eventGashaTxt;
      }
      count = 0;
    }
    else
    {
      eventGashaObj.SetActive(false);
    }
    gashaBallon.setCount(count);
  }


  //----------------------------------------------------------------------------
  // 外部から呼ばれる処理はここから.
  // setPanelDepth: パネルのdepthをセットする.
  // depth: セットする値.
  //----------------------------------------------------------------------------
  public void setPanelDepth(int depth)
  {
    panel.depth = depth;
  }

  //----------------------------------------------------------------------------
  // フッターのコリジョンをオン・オフする.
  // true がオン.
  //----------------------------------------------------------------------------
  public void collideEnable(bool enable)
  {
    // true greys out and disables the whole bar and blocks guild updates; false restores white and
    // re-enables it.
    m_IsBtnCollisionOn = enable;
    allCollide.SetActive(enable);

    // color
    Color col = Color.white;
    if (enable) col = Color.gray;

    // ボール.
    gashaBallon.setColor(col);

    // ボタン.
    foreach(UIButton btn in btnList)
    {
      // isEnabledは子オブジェクトのシェーダーが変化しない.
      btn.enabled = !enable;
      btn.setBtnColorInChild(col, true);
    }
    foreach (UIWidget widget in colorChangeBtnList)
    {
      // Skips children found without a UIWidget in Awake.
      if (widget == null) continue;
      widget.color = col;
    }
  }


  //---------------------------------------------------------------------------.
  //　ボタンの色を学園に主人公の学園に変更する.
  //---------------------------------------------------------------------------.
  public void btnColorChange()
  {
    // If the leader character is missing from charaDataList, the button sprites are left
    // unchanged.
    if (AppMgr.charaDataList.ContainsKey(AppMgr.userData.leaderCharaID) == false) {
      return;
    }
    int schoolType = AppMgr.charaDataList[AppMgr.userData.leaderCharaID].schoolType;
    btnColorChange(schoolType);
  }
  public void btnColorChange(int schoolType)
  {
    // E.g. schoolType 2 gives "footer_btn_02", set as the normal sprite of each button in btnList.
    string btnImgName = "footer_btn_" + schoolType.ToString("00");
    foreach (UIButton btn in btnList)
    {
      btn.normalSprite = btnImgName;
    }
  }


  //----------------------------------------------------------------------------
  // 各ボタンをタッチしたときの処理.
  //            addHandlerArray[n]で指定する.
  //----------------------------------------------------------------------------
  public void tapBtn()
  {
    SceneMgr scene = AppMgr.getSceneBaseManager();
    // Matches on the hierarchy name of the button that raised the click, so "TeamOrganizeBtn" is
    // used rather than the field name TeamBtn; unknown names do nothing.
    switch (UIButton.current.name)
    {
    case "HomeBtn":
      // Pressing the button for the scene already shown does nothing, avoiding a reload of the
      // same scene.
      if (AppMgr.nowScene == SurfDef.Scene.SCENE_HOME) break;
      scene.changeScene(SurfDef.Scene.SCENE_HOME);
      break;
    case "TrainingBtn":
      if (AppMgr.nowScene == SurfDef.Scene.SCENE_TRAINING) break;
      scene.changeScene(SurfDef.Scene.SCENE_TRAINING);
      break;
    case "TeamOrganizeBtn":
      // The menu object is activated before OpenWindow, since it may be inactive until first use.
      teamOrganizeMenu.gameObject.SetActive(true);
      teamOrganizeMenu.OpenWindow();
      break;
    case "LeagueBtn":
      if (AppMgr.nowScene == SurfDef.Scene.SCENE_LEAGUE) break;
      scene.changeScene(SurfDef.Scene.SCENE_LEAGUE);
      break;
    case "GashaBtn":
      if (AppMgr.nowScene == SurfDef.Scene.SCENE_GASHA) break;
      scene.changeScene(SurfDef.Scene.SCENE_GASHA);
      break;
    case "ShopBtn":
      if (AppMgr.nowScene == SurfDef.Scene.SCENE_SHOP) break;
      scene.changeScene(SurfDef.Scene.SCENE_SHOP);
      break;
    case "GuildBtn": 
      if (AppMgr.nowScene == SurfDef.Scene.SCENE_GUILD) break;
      scene.changeScene(SurfDef.Scene.SCENE_GUILD);
      break;
    }
  }
  
}

/*
 * Shows a raid result window. It fetches the player's earned raid points and rewards from the
 * server, then steps through them one popup at a time. Create builds the window from a prefab and
 * fills its fixed labels, and setData posts the request. The reply is parsed by setJson into
 * cumulative (prize_list) and drop (drop_list) reward lists, and then StartPointRoll begins the
 * sequence. ProductionPointRoll is re-entered after each popup closes or each screen tap, and four
 * cursor fields record how far it has got. When there is nothing left to show, the window runs
 * m_Cb and destroys itself.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Window built on TweenWindow; in this class the GameObject is destroyed only by
/// DeleteBattleResult.
/// </summary>
public class RaidGetCompensation : TweenWindow
{
    #region SerializeField

    [SerializeField] public ABSprite m_TopSprite;
    [SerializeField] public GameObject m_GetRaidPointObj;
    [SerializeField] public GameObject m_SpecialBoostPointObj;
    [SerializeField] public GameObject m_GetCumulativeObj;
    [SerializeField] public GameObject m_NextRewardObj;    
    [SerializeField] public PointCounter m_GetRaidPointCounter;
    [SerializeField] public PointCounter m_TotalPointCounter;
    [SerializeField] public PointCounter m_nextPointCounter;
    [SerializeField] public UILabel m_GetPointLabel;
    [SerializeField] public UILabel m_GetBonusPointLabel;
    [SerializeField] public PointCounter m_GetBonusCounter;
    [SerializeField] public UILabel m_GetBonusCounterLabel;
    [SerializeField] public UILabel m_GetTotalPointLabel;
    [SerializeField] public UILabel m_GetPointNameLabel;
    [SerializeField] public UILabel m_GetCumulativeNameLabel;
    [SerializeField] public PointCounter m_GetCumulativeCounter;
    [SerializeField] public UILabel m_NextRewardNameLabel;
    [SerializeField] public PointCounter m_NextRewardCounter;
    [SerializeField] public UIButton m_TouchButton;
    [SerializeField] public ABSprite m_TouchSprite;
    [SerializeField] public TweenAlpha m_TouchTweenAlpha;
    [SerializeField] public TweenScale m_tweenScale;
    [SerializeField] public ABSprite m_BannerSprite;
    [SerializeField] public UIPanel m_RewardWindowPanel;
    [SerializeField] public GameObject m_RewardObj;
    

    #endregion
    #region パブリックメンバ変数

	/// <summary>
	/// Inserted into the server string raid_def/raid_reward_popup_text by String.Format when either
	/// popup is built. It is read but never assigned in this class.
	/// </summary>
	public string pointName;

    #endregion
    #region プライベートメンバ変数

    /// <summary>
    /// Fixed local y positions used only when the bonus point is zero: the raid point block moves
    /// to y 105 and the notes label to y -3, after the bonus labels are collapsed to zero scale.
    /// </summary>
    private static int RAID_FIERCE_FIGHT  = 105;
    private static int RAID_FIERCE_FIGHT2 = -3;
    
    /// <summary>
    /// Filled by setJson; its cumulative and drop lists are only appended to in this class, never
    /// cleared.
    /// </summary>
    private RaidGetRewardData m_GetRewardData       = new RaidGetRewardData();
    private RaidDef.GetRewardInfo getRewardInfo;
    private RaidProgressComplete rewardWindow;
    private UILabel m_RewardNameMainLabel;
    private ASSET assetData;
    /// <summary>
    /// Set true by StartPointRoll and cleared by StartPointCounter once it starts the total
    /// counter, so the total counter starts at most once per StartPointRoll call.
    /// </summary>
    private bool m_needSumRole                      = true;
    /// <summary>
    /// When true, ProductionPointRoll first runs StartPointCounter and waits one second. It starts
    /// true, is set true after the last item of a cumulative entry, and is false otherwise.
    /// </summary>
    private bool m_nextSumRole                      = true;
    [SerializeField] public UITexture m_NextRewardTexture;
    [SerializeField] public UILabel m_NextRewardLabel;
    [SerializeField] public UILabel m_RaidGetPtNotesLabel;

    /// <summary>
    /// rewardCount indexes getStackRewardInfo; m_RewardDspCount indexes the current entry's
    /// pointRewardList.
    /// </summary>
    private int  rewardCount                        = 0;
    private int  m_RewardDspCount                   = 0;
    /// <summary>
    /// dropRewardCount indexes getDropRewardInfo; m_DropRewardDspCount indexes that entry's
    /// rewardList.
    /// </summary>
    private int  dropRewardCount                    = 0;
    private int  m_DropRewardDspCount               = 0;
    private int  m_rollTotalPoint                   = 0;
    public float nextTime                           = 0f;
    public float gaugeTime                          = 0f;
    [SerializeField] public ABSprite m_NextRewardSprite;
    public int   m_BeforePointTemp                  = 0;
    private int  m_resultPointBeforePoint           = 0;
    public GameObject m_MemoryObj;
    private MemoryRarityIconS m_RewardMemoryRarityIcon;
    
    private WebClient webClient;
    /// <summary>
    /// Callbacks executed by DeleteBattleResult just before the window hides and destroys itself; a
    /// null list is skipped.
    /// </summary>
    public List<EventDelegate> m_Cb;

    /// <summary>
    /// Values for m_rewardFlag, which records the kind of popup opened last. StartPointCounter
    /// returns early after a drop popup, and after a cumulative popup while more items remain in
    /// the same entry.
    /// </summary>
    private const int TYPE_CUMULATIVE_REWARD = 0;
    private const int TYPE_DROP_REWARD = 1;
    /// <summary>
    /// Starts at 0, which equals TYPE_CUMULATIVE_REWARD.
    /// </summary>
    private int m_rewardFlag = 0;
    /// <summary>
    /// True while the current cumulative entry still has items left after the popup just opened.
    /// </summary>
    private bool m_dropRewardMultiItem = false;
    /// <summary>
    /// Set on the first pass that finds drop rewards. That pass only arms the touch button, and
    /// later passes open drop popups directly.
    /// </summary>
    private bool m_nextClickFlag = false;

    #endregion

    #region パブリックメソッド

    /// <summary>
    /// Plain forward to TweenWindow.Show; setJson calls it only after the not-joined check.
    /// </summary>
    public void Show(){
        base.Show();
    }
    
    /// <summary>
    /// Posts to raid/getreward. With the default -1 it sends id 0 and sum_get 1; otherwise it sends
    /// the given result id and sum_get 0. The reply arrives later in webCallBackGetReward.
    /// </summary>
    public void setData( int _resultId = -1 ){
       webClient = WebClient.GetComponent();
       
       WWWForm form    = new WWWForm();
       if( _resultId == -1 ){
          form.AddField( "id", "0");
          form.AddField( "sum_get", "1" );
       }else{
          form.AddField( "id", _resultId);
          form.AddField( "sum_get", "0" );
       }
       webClient.callWebApi(AppMgr.GetWebServerApiAddr()+"raid/getreward", webCallBackGetReward, form);
    }
    /// <summary>
    /// Deserializes the response text with MiniJSON and hands the resulting dictionary to setJson.
    /// </summary>
    void webCallBackGetReward(string _text){
        Dictionary<string, object> json = MiniJSON.Json.Deserialize( _text ) as Dictionary<string, object>;
         setJson( json );
    }
    /// <summary>
    /// Each top-level key is optional and copied only when present, so an absent key leaves the
    /// field's earlier value. A true not_join_flg ends the window through DeleteBattleResult before
    /// it is ever shown.
    /// </summary>
    void setJson(Dictionary<string, object> _jsonData){
        if(_jsonData.ContainsKey("not_join_flg") && Convert.ToBoolean(_jsonData["not_join_flg"])){
            DeleteBattleResult();
            return;
        }

        Show();

        if(_jsonData.ContainsKey("add_pt")){
            m_GetRewardData.getRewardInfo.getRaidPoint = Convert.ToInt32( _jsonData["add_pt"] );
        }
        if(_jsonData.ContainsKey("total_pt")){
           m_GetRewardData.getRewardInfo.getAcquisitionRaidPoint = Convert.ToInt32(_jsonData["total_pt"]);
        }
        if(_jsonData.ContainsKey("upper_lv")){
          m_GetRewardData.getRewardInfo.upperLv  = Convert.ToInt32( _jsonData["upper_lv"] );
        }
        if(_jsonData.ContainsKey("event_id")){
          m_GetRewardData.getRewardInfo.eventId  = Convert.ToInt32( _jsonData["event_id"] );
          
          if(m_BannerSprite != null){
             m_BannerSprite.gameObject.SetActive( true );
             m_BannerSprite.spriteName = RaidDef.BANNER_SPRITE_NAME + m_GetRewardData.getRewardInfo.eventId.ToString();
          }
        }
        if(_jsonData.ContainsKey("bonus_point")){
           m_GetRewardData.getRewardInfo.getRaidBonusPoint = Convert.ToInt32( _jsonData["bonus_point"] );
        }
        if(_jsonData.ContainsKey("bonus_name")){
           m_GetRewardData.getRewardInfo.raidBonusName = ( string ) _jsonData["bonus_name"];
        }
        // Each prize_list entry becomes one cumulative reward entry. Its item array, when not
        // null, becomes pointRewardList; when it is null, no list is built here.
        if(_jsonData.ContainsKey("prize_list")){
            foreach (IDictionary list in (IList)_jsonData["prize_list"])
            {
                RaidDef.GetRewardInfoStackPoint getStackPoint = new RaidDef.GetRewardInfoStackPoint();

                getStackPoint.is_get    = Convert.ToBoolean(list["is_get"]);
                getStackPoint.prize_id  = Convert.ToInt32(list["prize_id"]);
                getStackPoint.event_id  = Convert.ToInt32(list["event_id"]);
                getStackPoint.lv        = Convert.ToInt32(list["lv"]);
                getStackPoint.point     = Convert.ToInt32(list["point"]);
                getStackPoint.start_counter_point = Convert.ToInt32(list["start_counter_point"]);
                getStackPoint.end_counter_point   = Convert.ToInt32(list["end_counter_point"]);
                
                if(list["item"] != null){
                    getStackPoint.pointRewardList = new List<TrainingDef.PointRewardData>();
                    foreach (IDictionary item in (IList)list["item"]){
                        TrainingDef.PointRewardData tempPointRewardData = new TrainingDef.PointRewardData();
                        tempPointRewardData.setData(item);
                        getStackPoint.pointRewardList.Add( tempPointRewardData );
                    }
                }
                m_GetRewardData.getStackRewardInfo.Add( getStackPoint );
            }
        }
        // Each drop_list entry's reward_list is read as a single object, so every drop entry
        // carries at most one reward. tt only numbers entries for the debug log.
        if(_jsonData.ContainsKey("drop_list")){
            int tt = 0;
            foreach (IDictionary list in (IList)_jsonData["drop_list"])
            {
                AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "SET = " + tt );
                RaidDef.GetDropRewardInfo getDropReward = new RaidDef.GetDropRewardInfo();

                getDropReward.event_id = Convert.ToInt32( list["event_id"] );
                if( list["reward_list"] != null){
                    getDropReward.rewardList = new List<TrainingDef.RewardData>();
                    IDictionary item = (IDictionary)list["reward_list"];
                    TrainingDef.RewardData tempRewardData = new TrainingDef.RewardData();
                    tempRewardData.rewardItemID = Convert.ToInt32(item["reward_item_id"]);
                    tempRewardData.rewardName  =  Convert.ToString(item["reward_name"]);
                    tempRewardData.rewardValue =   Convert.ToInt32(item["reward_value"]);
                    tempRewardData.rewardType =   (TrainingDef.RewardType)Convert.ToInt32(item["reward_type"]);
                    // Memory rewards carry extra data that MemoryData parses; other reward types
                    // leave rewardMemoryData unset.
                    if( item["memory_reward_data"] != null){
                        IDictionary memoryReward = (IDictionary)item["memory_reward_data"];
                        tempRewardData.rewardMemoryData = new MemoryData();
                        tempRewardData.rewardMemoryData.setRewardJsonData( memoryReward );
                    }
                    getDropReward.rewardList.Add(tempRewardData);
                }
                m_GetRewardData.getDropRewardInfo.Add( getDropReward );
                tt++;
            }
        }

        m_GetPointLabel.text = m_GetRewardData.getRewardInfo.getRaidPoint.ToString();

        // A zero bonus hides both bonus labels by scaling them to zero, not by deactivating them,
        // and moves the point block and notes label to the fixed positions.
        if( m_GetRewardData.getRewardInfo.getRaidBonusPoint != 0 ){
            m_GetBonusPointLabel.text  = m_GetRewardData.getRewardInfo.raidBonusName; 
            m_GetBonusCounterLabel.text    = m_GetRewardData.getRewardInfo.getRaidBonusPoint.ToString();
        }else{
            m_GetBonusPointLabel.transform.localScale   = Vector3.zero;
            m_GetBonusCounterLabel.transform.localScale = Vector3.zero;
            
            m_GetRaidPointObj.transform.localPosition = new Vector3( 0, RAID_FIERCE_FIGHT, 0 );
            m_RaidGetPtNotesLabel.transform.localPosition = new Vector3( 0, RAID_FIERCE_FIGHT2, 0 );
        }
        
        // Parsing is done; the reward sequence starts, or the window closes at once if both lists
        // are empty.
        StartPointRoll();
    }

    /// <summary>
    /// Loads the window prefab from Resources and places it under _parent at the given local
    /// position with zero scale, then activates the parent. OnValidate is called directly so the
    /// localized labels are filled before first display.
    /// </summary>
    public static RaidGetCompensation Create( Transform _parent, Vector3 _position ){
        string filePath = "Prefab/Raid/Dynamic/";
        filePath += "RaidGetCompensation";
        RaidGetCompensation instance = Instantiate( Resources.Load<RaidGetCompensation>(filePath) );
        instance.gameObject.transform.parent        = _parent;
        instance.gameObject.transform.localScale    = Vector3.zero;
        instance.gameObject.transform.localPosition = _position;
        instance.gameObject.transform.parent.gameObject.SetActive( true );
        instance.OnValidate();
        return instance;
    }

    /// <summary>
    /// Logs once and yields a single frame.
    /// </summary>
    IEnumerator initCoroutine(){
       AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "SET = ");
       yield return 0;
    }

    /// <summary>
    /// Fills the four fixed labels from ServerDefine strings. Create calls it explicitly, and Unity
    /// also calls it in the editor.
    /// </summary>
    public void OnValidate(){
        m_GetPointNameLabel.text       = ServerDefine.Instance.getString( "raid_def/raid_get_pt" );
        m_GetCumulativeNameLabel.text  = ServerDefine.Instance.getString( "raid_def/raid_get_cumulative_pt" );
        m_NextRewardNameLabel.text     = ServerDefine.Instance.getString( "raid_def/raid_get_next_pt" );
        m_RaidGetPtNotesLabel.text     = ServerDefine.Instance.getString( "raid_def/raid_get_pt_notes" );
    }
    
    void Update(){
    }

    /// <summary>
    /// Shows the previous total, total_pt minus add_pt (for example 1500 − 300 = 1200). Then starts
    /// the point counter with 0 and add_pt.
    /// </summary>
    public void StartGetRaidPointCounter(){
        int temp = m_GetRewardData.getRewardInfo.getAcquisitionRaidPoint - m_GetRewardData.getRewardInfo.getRaidPoint;
        m_GetTotalPointLabel.text = temp.ToString();
        m_GetRaidPointCounter.startCounter( 0, m_GetRewardData.getRewardInfo.getRaidPoint, 1, -1);
    }

    /// <summary>
    /// Skipped after any drop popup, between items of one cumulative entry, and when there are no
    /// rewards at all.
    /// </summary>
    public void StartPointCounter(){

       if( m_rewardFlag       == TYPE_DROP_REWARD )return;
       if( m_rewardFlag       == TYPE_CUMULATIVE_REWARD && m_dropRewardMultiItem )return;
       if( m_GetRewardData.getDropRewardInfo.Count <= 0 && m_GetRewardData.getStackRewardInfo.Count <= 0)return;
       
      if( m_needSumRole == true){
         // Previous total, e.g. total_pt 1500 and add_pt 300 give 1200; the counter receives the
         // new total and this value.
         m_BeforePointTemp = m_GetRewardData.getRewardInfo.getAcquisitionRaidPoint - m_GetRewardData.getRewardInfo.getRaidPoint;
         m_TotalPointCounter.startCounter( m_GetRewardData.getRewardInfo.getAcquisitionRaidPoint, m_BeforePointTemp, 1, -1);
         m_needSumRole = false;
      }

      // The next-reward counter starts only when rewardCount is inside the list and that entry has
      // items; it receives the entry's end and start counter points.
      if( m_GetRewardData.getStackRewardInfo.Count <= rewardCount ) return;
      if( m_GetRewardData.getStackRewardInfo[rewardCount].pointRewardList.Count <= 0)return;
      m_nextPointCounter.startCounter( m_GetRewardData.getStackRewardInfo[rewardCount].end_counter_point, m_GetRewardData.getStackRewardInfo[rewardCount].start_counter_point, 1, -1);
    }

    /// <summary>
    /// Replaces any open popup with a fresh AchievementWindow under m_RewardWindowPanel and fills
    /// it from the item at rewardCount / m_RewardDspCount. ProductionPointRoll calls it before
    /// advancing those cursors, so it shows the item they point to at that moment. The OK button's
    /// handlers are cleared first, so closeRewardPopUp is its only handler.
    /// </summary>
    public void createRewardPopup(){

       if(rewardWindow != null){
          UnityEngine.Object.Destroy( rewardWindow.gameObject );
       }

        rewardWindow = UnityEngine.Object.Instantiate( Resources.Load<RaidProgressComplete>( "Prefab/Raid/Dynamic/AchievementWindow" ) as RaidProgressComplete );

         rewardWindow.transform.parent        = m_RewardWindowPanel.transform.transform;
         rewardWindow.transform.localPosition = Vector3.zero;
         rewardWindow.transform.localScale    = new Vector3( 1, 1, 1 );
         rewardWindow.gameObject.SetActive( true );
         rewardWindow.tapFirst();
         rewardWindow.SetPopUpBtnText("閉じる");
         rewardWindow.SetPopUpNameText(String.Format(ServerDefine.Instance.getString("raid_def/raid_reward_popup_text"), pointName));

        rewardWindow.setInfo( m_GetRewardData.getStackRewardInfo[rewardCount].pointRewardList[m_RewardDspCount].data.rewardItemID,
                                   m_GetRewardData.getStackRewardInfo[rewardCount].pointRewardList[m_RewardDspCount].data.rewardValue,
                                   TrainingDef.AchievementType.EVENT_POINT, String.Empty, false, false, m_GetRewardData.getStackRewardInfo[rewardCount].pointRewardList[m_RewardDspCount].data.rewardType,m_GetRewardData.getStackRewardInfo[rewardCount].pointRewardList[m_RewardDspCount].data.rewardName,m_GetRewardData.getStackRewardInfo[rewardCount].pointRewardList[m_RewardDspCount].data.rewardMemoryData);
        rewardWindow.setName(ServerDefine.Instance.getString( "raid_def/raid_stock_reward" ));
        UIButton okButton = rewardWindow.transform.FindChild( "Window/ProgressComplete/Window/NextTrainingBtn" ).GetComponent<UIButton>();
        okButton.onClick.Clear();
        EventDelegate.Add( okButton.onClick, closeRewardPopUp );
    }

     /// <summary>
     /// Updates the next-reward preview for the item at the current cursors. ITEM shows a sprite,
     /// MEMORY shows a loaded texture and a rarity icon, and any other type hides m_RewardObj.
     /// Nothing changes when rewardCount is past the list or the entry has no items.
     /// </summary>
     private void UpdateNextReward()
     {

         if (m_GetRewardData.getStackRewardInfo.Count <= rewardCount) return;
         if (m_GetRewardData.getStackRewardInfo[rewardCount].pointRewardList.Count <= 0) return;
         switch (m_GetRewardData.getStackRewardInfo[rewardCount].pointRewardList[m_RewardDspCount].data.rewardType)
         {

             case TrainingDef.RewardType.ITEM:
                 m_RewardObj.SetActive(true);
                 if (m_RewardMemoryRarityIcon != null) m_RewardMemoryRarityIcon.gameObject.SetActive(false);
                 m_NextRewardTexture.gameObject.SetActive(false);
                 m_NextRewardLabel.text = m_GetRewardData.getStackRewardInfo[rewardCount].pointRewardList[m_RewardDspCount].data.rewardName
                       + " × " + m_GetRewardData.getStackRewardInfo[rewardCount].pointRewardList[m_RewardDspCount].data.rewardValue;
                 // The icon id is zero-padded to three digits, e.g. 7 becomes item_007.
                 m_NextRewardSprite.spriteName = "item_" + AppMgr.getItemIconId(m_GetRewardData.getStackRewardInfo[rewardCount].pointRewardList[m_RewardDspCount].data.rewardItemID).ToString("000");
                 m_NextRewardSprite.gameObject.SetActive(true);
                 break;
             case TrainingDef.RewardType.MEMORY:
                 m_RewardObj.SetActive(true);
                 m_NextRewardSprite.gameObject.SetActive(false);
                 m_NextRewardLabel.text = m_GetRewardData.getStackRewardInfo[rewardCount].pointRewardList[m_RewardDspCount].data.rewardName
                       + " × " + m_GetRewardData.getStackRewardInfo[rewardCount].pointRewardList[m_RewardDspCount].data.rewardValue.ToString();
                 assetData = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_S, m_GetRewardData.getStackRewardInfo[rewardCount].pointRewardList[m_RewardDspCount].data.rewardMemoryData, -1);
                 // The rarity icon is created once at (-216, -60) under m_MemoryObj and reused;
                 // the other branches only deactivate it.
                 if (m_RewardMemoryRarityIcon == null)
                 {
                     m_RewardMemoryRarityIcon = MemoryRarityIconS.createInstance(m_MemoryObj.transform, new Vector3(-216, -60));
                 }
                 m_RewardMemoryRarityIcon.gameObject.SetActive(true);
                 m_RewardMemoryRarityIcon.setRarity(m_GetRewardData.getStackRewardInfo[rewardCount].pointRewardList[m_RewardDspCount].data.rewardMemoryData.rarity, true);
                 // The texture is loaded by a coroutine, so it appears after this method has
                 // returned.
                 StartCoroutine(Utility.texture2DSetUITexture(m_NextRewardTexture, assetData, true));
                 m_NextRewardTexture.gameObject.SetActive(true);
                 break;
             default:
                 m_RewardObj.SetActive(false);
                 if (m_RewardMemoryRarityIcon != null) m_RewardMemoryRarityIcon.gameObject.SetActive(false);
                 m_NextRewardTexture.gameObject.SetActive(false);
                 m_NextRewardLabel.text = string.Empty;
                 m_NextRewardSprite.spriteName = "item_999";
                 m_NextRewardSprite.gameObject.SetActive(true);
                 break;
         }
     }

     /// <summary>
     /// ProductionPointRoll has already advanced the cursors, so UpdateNextReward here previews the
     /// next item. If the item at those cursors is MEMORY and the texture is visible, the bundle
     /// recorded in assetData by the last memory preview is unloaded before the preview loads
     /// again. The roll then resumes and both timers reset.
     /// </summary>
     void closeRewardPopUp()
     {
         if (rewardWindow != null)
         {

             if(m_GetRewardData.getStackRewardInfo.Count > rewardCount){
                if( m_GetRewardData.getStackRewardInfo[rewardCount].pointRewardList.Count > 0 ){
                      if (m_GetRewardData.getStackRewardInfo[rewardCount].pointRewardList[m_RewardDspCount].data.rewardType == TrainingDef.RewardType.MEMORY && m_NextRewardTexture.gameObject.activeSelf)
                     {
                         AssetBundleManager.UnloadAssetBundle(assetData.bundleName);
                         Resources.UnloadUnusedAssets();
                     }
                 }
             }
             UpdateNextReward();


             rewardWindow.closeWindow();
             StartCoroutine(ProductionPointRoll());

             nextTime = 0f;
             gaugeTime = 0f;
         }
     }


    /// <summary>
    /// Closes the drop popup and resumes the roll; the drop cursors were advanced when the popup
    /// opened.
    /// </summary>
    void closeDropRewardPopUp(){
       rewardWindow.closeWindow();
       StartCoroutine( ProductionPointRoll() );
    }

    /// <summary>
    /// Same window setup as createRewardPopup, but filled from the drop reward at dropRewardCount /
    /// m_DropRewardDspCount with EVENT_CLEAR. Its OK button calls closeDropRewardPopUp.
    /// </summary>
    private void createDropRewardPopup(){
       if(rewardWindow != null){
          UnityEngine.Object.Destroy( rewardWindow.gameObject );
       }
       
        rewardWindow = UnityEngine.Object.Instantiate( Resources.Load<RaidProgressComplete>( "Prefab/Raid/Dynamic/AchievementWindow" ) as RaidProgressComplete );

         rewardWindow.transform.parent        = m_RewardWindowPanel.transform.transform;
         rewardWindow.transform.localPosition = Vector3.zero;
         rewardWindow.transform.localScale    = new Vector3( 1, 1, 1 );
         rewardWindow.gameObject.SetActive( true );
         rewardWindow.tapFirst();
         rewardWindow.SetPopUpBtnText("閉じる");
         rewardWindow.SetPopUpNameText(String.Format(ServerDefine.Instance.getString("raid_def/raid_reward_popup_text"), pointName));
         
         rewardWindow.setInfo( m_GetRewardData.getDropRewardInfo[dropRewardCount].rewardList[m_DropRewardDspCount].rewardItemID,
                                   m_GetRewardData.getDropRewardInfo[dropRewardCount].rewardList[m_DropRewardDspCount].rewardValue, 
                                   TrainingDef.AchievementType.EVENT_CLEAR, String.Empty, false, false, m_GetRewardData.getDropRewardInfo[dropRewardCount].rewardList[m_DropRewardDspCount].rewardType, m_GetRewardData.getDropRewardInfo[dropRewardCount].rewardList[m_DropRewardDspCount].rewardName,m_GetRewardData.getDropRewardInfo[dropRewardCount].rewardList[m_DropRewardDspCount].rewardMemoryData);
        rewardWindow.setName(ServerDefine.Instance.getString( "raid_def/raid_drop_reward" ));
        UIButton okButton = rewardWindow.transform.FindChild( "Window/ProgressComplete/Window/NextTrainingBtn" ).GetComponent<UIButton>();
        okButton.onClick.Clear();
        EventDelegate.Add( okButton.onClick, closeDropRewardPopUp );
    }

    /// <summary>
    /// Starts each round of the sequence, and also serves as the tap handler. It ends the window
    /// when there are no rewards, or when both cursors have reached the end of their lists.
    /// Otherwise it locks the touch button, refreshes the preview, re-arms the total counter and
    /// starts ProductionPointRoll.
    /// </summary>
    public void StartPointRoll(){

       if( m_GetRewardData.getDropRewardInfo.Count <= 0 && m_GetRewardData.getStackRewardInfo.Count <= 0){
        DeleteBattleResult();
        return;
       }
       
       if( m_GetRewardData.getDropRewardInfo.Count <= dropRewardCount && m_GetRewardData.getStackRewardInfo.Count <= rewardCount){
        DeleteBattleResult();
        return;
       }


       m_TouchButton.enabled = false;
       m_TouchButton.onClick.Clear();
       m_TouchSprite.gameObject.SetActive( false ); 
        
       UpdateNextReward();

       m_rollTotalPoint = m_GetRewardData.getRewardInfo.getAcquisitionRaidPoint - m_GetRewardData.getRewardInfo.getRaidPoint;
       m_needSumRole = true;

       StartCoroutine( ProductionPointRoll()  );
    }

    /// <summary>
    /// Runs one step of the sequence. A cumulative entry that is obtained (is_get) and still has
    /// items opens a popup for the current item, advances the cursors and ends this pass until the
    /// popup closes. Otherwise the pass turns to drop rewards: the first time it only arms the
    /// touch button, and each later pass opens one drop popup. With no drops left, it moves past
    /// the current cumulative entry and waits for a tap.
    /// </summary>
    private IEnumerator ProductionPointRoll(){
        if(m_nextSumRole){
           StartPointCounter();
           yield return new WaitForSeconds(1);
        }
         
       if( m_GetRewardData.getStackRewardInfo.Count > rewardCount){
           if(m_GetRewardData.getStackRewardInfo[rewardCount].is_get){
               if( m_GetRewardData.getStackRewardInfo[rewardCount].pointRewardList.Count > m_RewardDspCount){    
                 m_rewardFlag = TYPE_CUMULATIVE_REWARD;
                 createRewardPopup();
                    // Example: for an entry with 3 items, item 0 is shown and the cursor moves to
                    // 1 with m_nextSumRole false. After item 2, rewardCount moves on and
                    // m_nextSumRole becomes true, so the next pass restarts the counters.
                    if(m_GetRewardData.getStackRewardInfo[rewardCount].pointRewardList.Count > m_RewardDspCount + 1){
                       m_nextSumRole = false;
                       m_RewardDspCount++;
                       m_dropRewardMultiItem    = true;
                    }else{
                        m_nextSumRole = true;
                        rewardCount++;
                        m_RewardDspCount = 0;
                        m_dropRewardMultiItem = false;
                    }
                yield break;
            }
         }
       }


        // Cleared so that drop passes and the next tap-started pass skip StartPointCounter and the
        // one-second wait.
        m_nextSumRole = false;
       if( m_GetRewardData.getDropRewardInfo.Count > dropRewardCount ){
        
          if( m_nextClickFlag == false ){
             m_nextClickFlag = true;
             m_TouchButton.enabled = true;
             EventDelegate.Set( m_TouchButton.onClick, StartPointRoll );
             m_TouchSprite.gameObject.SetActive( true );
             yield return 0;
          }else{
             m_rewardFlag = TYPE_DROP_REWARD;
             createDropRewardPopup();
             // Advances within the drop entry, or moves to the next entry and resets the item
             // cursor.
             if( m_GetRewardData.getDropRewardInfo[dropRewardCount].rewardList.Count > m_DropRewardDspCount + 1 ){
                 m_DropRewardDspCount++;
             }else{
                 dropRewardCount++;
                 m_DropRewardDspCount = 0;
             }
          }

      }else{
         // Moves past a cumulative entry that was not obtained or had no items left. The next
         // StartPointRoll then looks at the following entry or ends the window.
         rewardCount++;
         m_TouchSprite.spriteName = SurfDef.TAP_SPRITE[0];
         m_TouchSprite.gameObject.SetActive( true ); 
         EventDelegate.Set( m_TouchButton.onClick, ProductionEndTouch );
         m_TouchButton.enabled = true;

         yield return 0;
      }
    }

   /// <summary>
   /// Tap handler set when no drop rewards remain; it starts a new round through StartPointRoll.
   /// </summary>
   private void ProductionEndTouch(){
    StartPointRoll();
    m_TouchButton.onClick.Clear();
   }

    /// <summary>
    /// Runs the m_Cb callbacks if set, hides the window, then destroys its GameObject. It is
    /// reached on a not-joined reply, on empty reward lists, and when both cursors are exhausted.
    /// </summary>
    void DeleteBattleResult()
    {
        if( m_Cb != null )
        {
            EventDelegate.Execute( m_Cb );
        }

        Hide();
        UnityEngine.Object.Destroy( gameObject );
    }

   /// <summary>
   /// Yields once per frame for the given count, then calls the action. A count of 0 or less calls
   /// it on the first step without yielding.
   /// </summary>
   private IEnumerator delayMethod( int _delayFrameCount, Action _action){
      int i = 0;
      while( i < _delayFrameCount ){ yield return null; i++; };
      _action();
    }
    #endregion


}

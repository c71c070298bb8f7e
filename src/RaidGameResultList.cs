/*
 * Shows the list of raid results and lets rewards be claimed one at a time or all at once. Create
 * instantiates the prefab, grays the bulk button and calls setData, which posts to
 * "raid/resultlist". webCallBackGameResultList fills m_RaidGameResultDataList and the header
 * labels. Update then starts createGameResult, which builds rows in batches of
 * GAME_RESULT_LOAD_VALUE, one row per frame, while m_IsCreating blocks new batches and button
 * taps. A row's button calls tapResult, and the bulk button reaches multiGetPresent through
 * tapBtn. Both open a RaidGetCompensation, then update row markers, m_GotReward and the bulk
 * button state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class RaidGameResultList : TweenWindow {


    // ゲームリザルトリスト
    private int m_BossLvClear;
    /// <summary>
    /// Rows keyed by resultId. createGameResult destroys a later row whose id is already present
    /// instead of adding it.
    /// </summary>
    private Dictionary<int, RaidGameResult> m_RaidGameResultList = new Dictionary<int, RaidGameResult>();
    /// <summary>
    /// All results from the last response, in server order. Rows are built from these entries
    /// lazily, batch by batch.
    /// </summary>
    public List<RaidDef.GameResultData> m_RaidGameResultDataList = new List<RaidDef.GameResultData>();
    private List<RaidDef.GameResultData> m_ResultRewardGetList = new List<RaidDef.GameResultData>();
    /// <summary>
    /// Count of entries of m_RaidGameResultDataList already processed into rows, duplicates
    /// included. Update compares it with the list size.
    /// </summary>
    private int m_RaidGameResultViewCount;

    // UIクラス
    public Camera RadarCamera;

    //受け取り可能ならtrue、そうでなければfalse
    private bool m_ResultRewardGetListEnable;

    public UIPanel m_Compensation;
    public UIPanel m_Panel;
    public UIPanel m_rewardScrollPanel;
    public UILabel m_nonResult;
    public UILabel m_StatusLabel;
    public GameObject m_StatusObj;
    public UILabel m_CautionLabel;
    public UIGrid m_ScrollGrid;
    public UIScrollBar m_ScrollBar;
    public CountBallon m_CountBalloon;
    public UIScrollView m_rewardScroll;
    public TweenScale m_ScaleTween;

    //和アイテム数表示
    public UILabel m_PresentValueLabel;


    SceneMgr m_SceneManager;

    //一括受け取りボタン
    public UIButton m_MultiGetBtn;
    //当たり判定
    public BoxCollider m_MultiGetBtnCollision;
    //備考欄部
    public ABSprite m_MultiGetSprite;
    public UILabel   m_MultiGetLabel;
    public UILabel   m_MultiGetExplanationLabel;
    public UILabel   m_MultiGetValueLabel;

    //リザルトが一つも無かったときに表示するウィンドウ
    private PopUpExplanatory noResultPopUpWindow;
    //ポップアップが閉じきった時に呼び出すイベント
    public EventDelegate.Callback m_NoPresentPopUpCloseEvent;

    // 開いているかどうか
    public bool m_IsOpen = false;

    //ゲームリザルト説明ラベル
    public UILabel m_TitleLabel;

    //生成中かどうか
    private bool m_IsCreating = false;

    /// <summary>
    /// Caution text from "wording_message". It keeps its old value when a response omits the key.
    /// </summary>
    private string m_CautionText = string.Empty;

    //レイド報酬受け取りクラス
    public RaidGetCompensation m_RaidGetCompensation;

    //ウィンドウ移動クラス
    public TweenPosition m_WindowTweenPosition;

    //通信クラス
    private WebClient webClient;

    /// <summary>
    /// 受け取り報酬数
    /// </summary>
    public int m_GotReward = 0;

    /// <summary>
    /// アイテム名、アイテムタイプのテーブル
    /// </summary>
    private static Dictionary<string, int> ITEM_NAME_AND_TYPE_PAIR_TABLE;

    //リザルトリスト作成
    List<RaidGameResult> gemeResults = new List<RaidGameResult>();


    public void Show() {
        base.Show();
        // Puts this panel one depth below the reward scroll panel, so the scrolled rows draw above
        // it.
        m_Panel.depth = m_rewardScrollPanel.depth - 1;
	}

    void Awake() {
        // The claim count starts at zero for each instance; GetRewardNum subtracts it.
        m_GotReward = 0;
    }

    public void updateBalloon(int presentNum) {

        // The balloon is optional; without it the count is ignored.
        if (m_CountBalloon == null){ 
            return;
        }
        m_CountBalloon.setCount(presentNum);
    }

    /// <summary>
    /// ゲームリザルト作成
    /// </summary>
    IEnumerator createGameResult() {
        Vector3 tmpPos = new Vector3();
        // Builds at most GAME_RESULT_LOAD_VALUE rows, starting at the current view count, and
        // stops early at the end of the data.
        for (int i = m_RaidGameResultViewCount; i < m_RaidGameResultViewCount + RaidDef.GAME_RESULT_LOAD_VALUE; ++i) {
            if (m_RaidGameResultDataList.Count <= i) {
                break;
            }
            RaidGameResult gemeResult = Instantiate(Resources.Load<RaidGameResult>("Prefab/Raid/Dynamic/RaidGameResult"));
            gemeResult.transform.parent = m_ScrollGrid.transform;
            gemeResult.transform.localScale = Vector3.one;
            // Rows are placed by their index, e.g. index 3 sits at y = -3 * GAME_RESULT_HEIGHT, so
            // each batch continues below the previous one.
            tmpPos.y = -RaidDef.GAME_RESULT_HEIGHT * i;
            gemeResult.transform.localPosition = tmpPos;
            gemeResult.setData(m_RaidGameResultDataList[i]);

            //リストへ追加
            gemeResults.Add(gemeResult);

            UIButton tapBtn = gemeResult.m_GetBtn;
            //選択
            gemeResult.setNotJoinObj(false);
            gemeResult.setAlreadyObj(false);
            gemeResult.setDsp(false);

            if (m_RaidGameResultDataList[i].bossEndFlg == 1) {
                //終了
                switch (m_RaidGameResultDataList[i].rewardState) {
                    //応援
                    case 0:
                        gemeResult.setDsp(true);
                        if(!m_ResultRewardGetListEnable){
                            m_ResultRewardGetListEnable=true;
                        }
                        break;
                    //受け取り済み
                    case 1:
                        gemeResult.setAlreadyObj(true);
                        break;
                    //参加無し
                    case 2:
                        gemeResult.setNotJoinObj(true);
                        break;
                }
            }
            // bossEndFlg also chooses the label: 1 shows win, and other values show lose.
            gemeResult.setWinLose(m_RaidGameResultDataList[i].bossEndFlg);
            tapBtn.onClick.Add(new EventDelegate(this, "tapResult"));
            // The EventDelegate builds one parameter for tapResult's argument, and setting its obj
            // to this row passes the row on click. Reading onClick[0] relies on the new prefab's
            // button having no delegate before this one.
            EventDelegate.Parameter param = tapBtn.onClick[0].parameters[0];
            param.obj = gemeResult;
            if (!m_RaidGameResultList.ContainsKey(gemeResult.m_gemeResultData.resultId)) {
                m_RaidGameResultList.Add(gemeResult.m_gemeResultData.resultId, gemeResult);
            } else {
                gemeResults.Remove(gemeResult);
                Destroy(gemeResult.gameObject);
            }

            // Yields once per row, spreading the instantiation over frames.
            yield return 0;
        }
        // 表示リスト数更新
        m_RaidGameResultViewCount = Mathf.Min(m_RaidGameResultDataList.Count, m_RaidGameResultViewCount + RaidDef.GAME_RESULT_LOAD_VALUE);

        changeMultiBtnView(m_ResultRewardGetListEnable);

        // Clearing the flag lets Update start the next batch and lets tapBtn act again.
        m_IsCreating = false;
        yield return 0;
    }

    /// <summary>
    /// 報酬受取ボタンタッチ処理
    /// （一つ）
    /// </summary>
    public void tapResult(RaidGameResult result) {
        //受け取りリストに追加
        m_ResultRewardGetList.Add(result.m_gemeResultData);

        // Opens the reward UI for this result id, then marks the matching rows claimed in
        // getBtnOne.
        m_RaidGetCompensation = RaidGetCompensation.Create(m_Compensation.transform, Vector3.zero);
        //報酬受け取りUI生成
        m_RaidGetCompensation.setData(result.m_gemeResultData.resultId);
        getBtnOne(result.m_gemeResultData.resultId);

    }

    /// <summary>
    /// 報酬受取ボタンタッチ処理
    /// （複数）
    /// </summary>
    public void multiGetPresent() {
        //報酬受け取りUI生成
        m_RaidGetCompensation = RaidGetCompensation.Create(m_Compensation.transform, Vector3.zero);
        //報酬受け取りUI生成
        m_RaidGetCompensation.setData(-1);
        getBtnAll();
    }


    private void changeMultiBtnView(bool _enable) {
        // Switches the UIButton component on or off and tints the sprite, the button's children
        // and the label white when enabled or gray when not.
        m_MultiGetBtn.enabled = _enable;
        Color newColor = new Color();
        if (_enable) {
            newColor = Color.white;
        } else {
            newColor = Color.gray;
        }
        m_MultiGetSprite.color = newColor;
        m_MultiGetBtn.setBtnColorInChild(newColor, true);
        m_MultiGetLabel.color = newColor;

    }

    /// <summary>
    /// Raidの報酬受取処理
    /// </summary>
    public static RaidGameResultList Create(Transform parent, Vector3 position) {
        // Prefab取得
        string path = "Prefab/Raid/Dynamic/";
        path += "RaidGameResultList";
        RaidGameResultList raidGameResultList = Instantiate(Resources.Load<RaidGameResultList>(path));
        // 表示位置調整
        raidGameResultList.gameObject.transform.parent = parent;
        raidGameResultList.gameObject.transform.localScale = Vector3.one;
        raidGameResultList.gameObject.transform.localPosition = position;
        raidGameResultList.m_TitleLabel.text = ServerDefine.Instance.getString("raid_def/raid_result_string");

        // Starts grayed until a built batch finds an ended row with an unclaimed reward.
        raidGameResultList.changeMultiBtnView(false);
        //データの設定
        raidGameResultList.setData();

        return raidGameResultList;
    }

    /// <summary>
    /// Raidの報酬受取処理に必要なデータ作成処理
    /// </summary>
    public void setData() {
        m_ScaleTween = this.gameObject.GetComponent<TweenScale>();
        webClient = WebClient.GetComponent();
        // Reset so the bulk button is enabled only from rows built after this request.
        m_ResultRewardGetListEnable = false;

        m_IsOpen = true;

        WWWForm form = new WWWForm();

        string url = AppMgr.GetWebServerApiAddr() + "raid/resultlist";
        webClient.callWebApi(
            url,
            webCallBackGameResultList,
            form
        );
    }

    /// <summary>
    /// Raidの報酬受取処理コールバック関数
    /// </summary>
    /// <param name="text"></param>
    public void webCallBackGameResultList(string text) {
        // サーバから返されたJSONデータをデシリアライズ
        Dictionary<string, object> jsonData = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;

        // Each response replaces the previous list rather than extending it. "boss_lv_clear" must
        // be present, or the indexer throws.
        m_RaidGameResultDataList.Clear();

        //boss_lv_clear
        m_BossLvClear = System.Convert.ToInt32(jsonData["boss_lv_clear"]);

        if (jsonData.ContainsKey("wording_message")) {
            // Cast directly to string, so a value of another type throws InvalidCastException.
            m_CautionText = (string)jsonData["wording_message"];

        }

        // 存在確認 jsonData["result_list"]
        if (jsonData.ContainsKey("result_list")) {
            // IDictionaryにnullが入る場合はnullチェック
            if ((IList)jsonData["result_list"] != null) {
                RaidDef.GameResultData resultData = new RaidDef.GameResultData();
                // リスト取得
                foreach (IDictionary resultList in (IList)jsonData["result_list"]) {
                    resultData.resultId = System.Convert.ToInt32(resultList["appear_id"]);
                    resultData.bossId = System.Convert.ToInt32(resultList["boss_id"]);
                    resultData.iconId = System.Convert.ToInt32(resultList["icon_id"]);
                    resultData.lv = System.Convert.ToInt32(resultList["boss_lv"]);
                    resultData.bossName = (string)resultList["boss_name"];
                    // Convert.ToDateTime parses the limit time with the current culture. The row
                    // shows this time as the match end.
                    resultData.bossAppearDate = System.Convert.ToDateTime(resultList["boss_limit_time"]);
                    resultData.bossEndFlg = System.Convert.ToInt32(resultList["boss_end_flg"]);
                    resultData.rewardState = System.Convert.ToInt32(resultList["boss_state"]);
                    m_RaidGameResultDataList.Add(resultData);
                }
            }
        } else {
            // Logged when result_list is missing. The list stays empty, and the no-result message
            // is shown below.
            AppMgr.DebugLog(SurfDef.DebugLogType.ERROR
            , "server data get Failed... jsonData[present_list]");
        }

        //リザルトが一つも無かったとき、メッセージを表示する
        if (m_RaidGameResultDataList.Count <= 0) {
            // With no results the message is shown through its scale. Otherwise the message is
            // hidden, the window is activated and the caution text is applied.
            m_nonResult.transform.localScale = Vector3.one;
            m_nonResult.text = ServerDefine.Instance.getString("raid_def/raid_result_non");
        } else {
            m_nonResult.transform.localScale = Vector3.zero;

            this.gameObject.SetActive(true);
            m_CautionLabel.text = m_CautionText;
        }

        // A boss_lv_clear of 0 hides the status block. Other values fill the server format string
        // with the level.
        if (m_BossLvClear == 0) {
            m_StatusLabel.text = string.Empty;
            m_StatusObj.SetActive(false);
        } else {
            m_StatusObj.SetActive(true);
            m_StatusLabel.text = string.Format(ServerDefine.Instance.getString("raid_def/boss_lv_clear"), m_BossLvClear.ToString());
        }
        StartCoroutine(delayMethod(1, () => {
            m_ScrollGrid.Reposition();
        }));
    }


    /// <summary>
    /// 報酬Prefab削除(外部から呼び出し)
    /// </summary>
    public void resultEnd() {

    }
    //画面を閉じる
    public void closeWindow() {
        m_IsOpen = false;
    }

  
    

    // 生成処理中はボタンを操作できないようにします
    public void tapBtn() {
        // Taps are ignored while a batch is being built.
        if (m_IsCreating) {
            return;
        }

        // Routes by the tapped button's GameObject name. "OKBtn" does nothing here.
        switch (UIButton.current.name) {
            //一括受取
            case "MultiGetBtn":
                multiGetPresent();
                break;
            //OKボタン
            case "OKBtn":
                break;
        }
    }
    public void activeOff() {
        //生成したリザルトリスト削除
        // 子オブジェクトを削除
        NGUITools.DestroyChildren(m_ScrollGrid.transform);

        //リストのクリア
        m_RaidGameResultList.Clear();
        gemeResults.Clear();
        m_RaidGameResultViewCount = 0;

        //ScrollViewのリセット
        m_ScrollBar.value = 0.01f;//リセット
        m_MultiGetBtnCollision.enabled = true;

        //閉じている態のフラグ
        closeWindow();
        //UI非表示
        this.gameObject.SetActive(false);
    }


    /// <summary>レイド報酬一つタップ時処理
    /// リザルトリストの表示変更
    /// </summary>
    /// <param name="id"></param>
    void getBtnOne(int id) {
        // Marks rows with this id claimed. In the same pass it checks whether any ended row still
        // has rewardState 0, which decides the bulk button state.
        int gemeResultsCount = gemeResults.Count;
        bool noneReceivable = true;

        for (int i = 0; i < gemeResultsCount; i++) {
            if (gemeResults[i].m_gemeResultData.resultId == id) {
                gemeResults[i].m_gemeResultData.rewardState = 1;
                gemeResults[i].setDsp(false);
                gemeResults[i].setAlreadyObj(true);
            }
            if (gemeResults[i].m_gemeResultData.bossEndFlg == 1
                && gemeResults[i].m_gemeResultData.rewardState == 0
                ) {
                noneReceivable = false;
            }
        }

        if (!noneReceivable) {
            m_ResultRewardGetListEnable = true;
        } else {
            m_ResultRewardGetListEnable = false;
        }

        // Counts one claim per call, whatever the number of rows that matched.
        m_GotReward++;
        changeMultiBtnView(m_ResultRewardGetListEnable);
        
    }
    /// <summary>
    /// レイド報酬全受け取り
    /// リザルトリスト全てを表示変更
    /// </summary>
    void getBtnAll() {
        //リザルトリスト作成
        for (int i = 0; i < gemeResults.Count; i++){
            // Only ended rows change. Unclaimed ones become claimed, and each adds one to
            // m_GotReward. The claim button is hidden on every ended row.
            if(gemeResults[i].m_gemeResultData.bossEndFlg == 1){
                if (gemeResults[i].m_gemeResultData.rewardState == 0){
                    gemeResults[i].setAlreadyObj(true);
                    gemeResults[i].m_gemeResultData.rewardState = 1;
                    m_GotReward++;
                }
                gemeResults[i].setDsp(false);
            }
        }

        m_ResultRewardGetListEnable=false;
        changeMultiBtnView(m_ResultRewardGetListEnable);
    }

    // 指定したフレーム数待ってから実行
    IEnumerator delayMethod( int _delayFrameCount, System.Action _action ) {
        for (int i = 0; i < _delayFrameCount; ++i) {
            yield return null;
        }

        _action();
    }

    /// <summary>
    /// 未受け取りの報酬数を返す
    /// </summary>
    public int GetRewardNum() {
        // Counts entries of m_RaidGameResultDataList with rewardState 0 and subtracts m_GotReward,
        // e.g. 5 such entries and 2 claims give 3.
        int jobCount = 0;

        foreach (RaidDef.GameResultData data in m_RaidGameResultDataList) {
            if (data.rewardState == 0) {
                jobCount++;
            }
        }
        return jobCount - m_GotReward;
      
    }

	void Start () {
	
	}

    void Update() {
        // No batch starts while one is running, or once every entry has been processed.
        if (m_IsCreating) {
            return;
        }

        if (m_RaidGameResultViewCount >= m_RaidGameResultDataList.Count) {
            return;
        }

        // Batches start without any scrolling while the view count is at most
        // GAME_RESULT_FORCLOAD_VALUE.
        if (m_RaidGameResultViewCount <= RaidDef.GAME_RESULT_FORCLOAD_VALUE) {
            m_IsCreating = true;
            StartCoroutine(createGameResult());
            return;
        }

        // Later batches start only when the scrollbar value reaches 1, the end of the scroll.
        if (m_RaidGameResultViewCount > 0 && m_ScrollBar.value < 1f) {
            return;
        }

        m_IsCreating = true;
        StartCoroutine(createGameResult());
    }
}

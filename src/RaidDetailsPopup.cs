/*
 * Builds and fills the raid detail popup. Create instantiates the prefab under a parent. setData
 * either posts to the "raid/top" API or uses JSON it is handed, and setDetailData turns that JSON
 * into reward arrays, stacked point rewards and at most one banner. raidDetailSetData then
 * rebuilds every row of m_Table from those values. The event point total is kept in m_TotalPoint
 * between setDetailData and UpdateView, which writes it to the label. Because destroyed rows stay
 * until the frame ends, the table layout is recomputed at once and again five frames later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RaidDetailsPopup : TweenWindow {

    // UIクラス
    public UITable m_Table;
    public UIScrollView m_ScrollView;
    public UIScrollBar m_ScrollBar;
    public UILabel m_TotalPointLabel;

    public TweenPosition m_TweenPos;
    /// <summary>
    /// Event point total read from "event_pt". setDetailData sets it, UpdateView shows it, and it
    /// is handed to the stacked-reward rows.
    /// </summary>
    private int m_TotalPoint;

    /// <summary>
    /// Raidの詳細画面 
    /// </summary>
    public void Show() {
        base.Show();
        // Lays out the table rows again and returns the scroll view to its start each time the
        // window opens.
        m_Table.Reposition();
        m_ScrollView.ResetPosition();
    }
    /// <summary>
    /// Raidの詳細画面(生成)
    /// </summary>
    public static RaidDetailsPopup Create(Transform parent, Vector3 position) {
        // Prefab取得
        string path = "Prefab/Raid/Dynamic/";
        path += "RaidDetails";
        // Loads the prefab from Resources at "Prefab/Raid/Dynamic/RaidDetails" and clones it. The
        // parent, unit scale and local position are set afterwards, so the given position is in
        // the parent's space.
        RaidDetailsPopup raidDetailsPopup = Instantiate(Resources.Load<RaidDetailsPopup>(path));
        // 表示位置調整
        raidDetailsPopup.gameObject.transform.parent = parent;
        raidDetailsPopup.gameObject.transform.localScale = Vector3.one;
        raidDetailsPopup.gameObject.transform.localPosition = position;
        raidDetailsPopup.m_ScrollView.ResetPosition();
        return raidDetailsPopup;
    }

    /// <summary>
    /// Raidの詳細表示に必要なPrefabとデータの設定
    /// </summary>
    public void setData(Dictionary<string, object> _jsonData = null) {
        // With no JSON given, the data is requested from the server and setDetailData runs later
        // from webCallBackDetail. Otherwise setDetailData runs at once on the given dictionary.
        if (_jsonData == null) {
            // 通信
            WebClient client = WebClient.GetComponent();
            WWWForm form = new WWWForm();
            form.AddField("get_prize_list", 1);
            client.callWebApi(AppMgr.GetWebServerApiAddr() + "raid/top", webCallBackDetail, form);
        } else {
            setDetailData(_jsonData);
        }
    }

    /// <summary>
    /// Raidの詳細に表示するデータの通信結果の処理
    /// </summary>
    public void webCallBackDetail(string text) {
        // サーバから返されたJSONデータをデシリアライズ
        Dictionary<string, object> jsonData = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;

        // The as cast yields null when the text is not a JSON object, and setDetailData then fails
        // on its first key lookup.
        setDetailData(jsonData);
    }

    /// <summary>
    /// Raidの詳細に表示するPrefabを作成する
    /// </summary>
    public void setDetailData(Dictionary<string, object> _jsonData) {
        TrainingDef.RewardData[] rewardData = new TrainingDef.RewardData[0];
        TrainingDef.PointRewardData[] pointRewardData = new TrainingDef.PointRewardData[0];
        RaidDef.RaidRewardAddData[] raidRewardAddData = new RaidDef.RaidRewardAddData[0];
        List<RaidDef.RaidRewardAddData> tmpRaidRewardData = new List<RaidDef.RaidRewardAddData>();
        List<TrainingDef.RewardData> tmpRewardData = new List<TrainingDef.RewardData>();
        List<TrainingDef.PointRewardData> tmpRprewardData = new List<TrainingDef.PointRewardData>();
        RaidDef.RaidBannerData raidBannerData;
        raidBannerData = new RaidDef.RaidBannerData();

        string imageCaption = string.Empty;
        // "event_name", "event_id", "event_content" and "event_pt" are read without ContainsKey
        // checks, so each must be present or the Dictionary indexer throws. Only the list sections
        // below are guarded.
        string textCaption = System.Convert.ToString(_jsonData["event_name"]);
        // The sprite name is the prefix followed by the event id, e.g. id 12 gives
        // BANNER_SPRITE_NAME + "12".
        string spriteName = RaidDef.BANNER_SPRITE_NAME + System.Convert.ToString(_jsonData["event_id"]);
        string text = System.Convert.ToString(_jsonData["event_content"]);

        // eventId stays 0 when there is no prize_list. Otherwise it ends as the event_id of the
        // last prize entry read.
        int eventId = 0;
        int point = 0;
        int lppPoint = 0;
        m_TotalPoint = System.Convert.ToInt32(_jsonData["event_pt"]);

        // Flattens every drop entry's reward_list into two parallel lists, one RewardData and one
        // RaidRewardAddData per reward in the same order, so index i in both arrays describes the
        // same reward. Entries whose reward_list is null add nothing.
        if (_jsonData.ContainsKey("drop_list")) {
            IList dropLists = (IList)_jsonData["drop_list"];
            int index = 0;
            // リスト取得
            foreach (IDictionary dropList in dropLists) {
                if (dropList["reward_list"] != null) {
                    foreach (IDictionary data in (IList)dropList["reward_list"]) {
                        TrainingDef.RewardData getRewardData;
                        getRewardData = new TrainingDef.RewardData();
                        getRewardData.rewardItemID = System.Convert.ToInt32(data["reward_item_id"]);
                        getRewardData.rewardName = System.Convert.ToString(data["reward_name"]);
                        getRewardData.rewardValue = System.Convert.ToInt32(data["reward_value"]);
                        getRewardData.rewardType = (TrainingDef.RewardType)System.Convert.ToInt32(data["reward_type"]);
                        // Memory data is attached only when the reward carries memory_reward_data;
                        // otherwise rewardMemoryData is left as the constructor made it.
                        if (data["memory_reward_data"] != null) {
                            getRewardData.rewardMemoryData = new MemoryData();
                            IDictionary memoryRewardData = (IDictionary)data["memory_reward_data"];
                            getRewardData.rewardMemoryData.setRewardJsonData(memoryRewardData);

                        }
                        RaidDef.RaidRewardAddData addData;
                        addData = new RaidDef.RaidRewardAddData();
                        addData.item_content = System.Convert.ToString(data["item_content"]);
                        tmpRaidRewardData.Add(addData);
                        tmpRewardData.Add(getRewardData);
                        index++;
                    }
                }
            }

            // データリフォーム
            rewardData = new TrainingDef.RewardData[index];
            raidRewardAddData = new RaidDef.RaidRewardAddData[index];
            index = 0;
            foreach (TrainingDef.RewardData data in tmpRewardData) {
                rewardData[index] = data;
                index++;
            }
            index = 0;
            foreach (RaidDef.RaidRewardAddData data in tmpRaidRewardData) {
                raidRewardAddData[index] = data;
                index++;
            }
        }
        // 積み上げ報酬
        if (_jsonData.ContainsKey("prize_list")) {
            IList prizeLists = (IList)_jsonData["prize_list"];
            int index = 0;
            // リスト取得
            foreach (IDictionary prizeList in prizeLists) {
                // The point and loop_point of each prize entry are copied onto every reward inside
                // it, so all rewards of one entry share the same needed point.
                eventId = System.Convert.ToInt32(prizeList["event_id"]);
                point = System.Convert.ToInt32(prizeList["point"]);
                lppPoint = System.Convert.ToInt32(prizeList["loop_point"]);
                if(prizeList["reward_list"] != null) {
                    foreach (IDictionary data in (IList)prizeList["reward_list"]) {
                        TrainingDef.PointRewardData getRewardData;
                        getRewardData = new TrainingDef.PointRewardData();
                        getRewardData.setData(data);
                        getRewardData.needPoint = point;
                        getRewardData.loopPoint = lppPoint;
                        tmpRprewardData.Add(getRewardData);
                        index++;
                    }
                }
            }
            // データリフォーム
            pointRewardData = new TrainingDef.PointRewardData[index];
            index = 0;
            foreach (TrainingDef.PointRewardData data in tmpRprewardData) {
                pointRewardData[index] = data;
                index++;
            }
        }
        // バナーデータ
        if (_jsonData.ContainsKey("event_list")) {
            IList bannerLists = (IList)_jsonData["event_list"];
            // バナーが存在しない
            if (bannerLists.Count == 0) {
                raidBannerData.exists = false;
            } else {
                // リスト取得
                foreach (IDictionary bannerList in bannerLists) {
                    raidBannerData.exists = true;
                    raidBannerData.gashaId = System.Convert.ToInt32(bannerList["gasha_id"]);
                    raidBannerData.id = System.Convert.ToInt32(bannerList["id"]);
                    raidBannerData.explanation = System.Convert.ToString(bannerList["text"]);
                    raidBannerData.nextScene = (SurfDef.Scene)System.Convert.ToInt32(bannerList["nextSceneId"]);
                    raidBannerData.eventId = System.Convert.ToInt32(bannerList["eventId"]);
                    raidBannerData.webUrl = System.Convert.ToString(bannerList["web_url"]);
                    raidBannerData.announceId = System.Convert.ToInt32(bannerList["announce_id"]);
                    break;
                }
            }
        } else {
            raidBannerData.exists = false;
        }
        raidDetailSetData(imageCaption, spriteName, textCaption, text, rewardData, pointRewardData, eventId, raidRewardAddData, raidBannerData);
    }

    /// <summary>
    /// Raidの詳細に表示するPrefabに必要なデータを作成する
    /// </summary>
    void raidDetailSetData(string _imageCaption, string _spriteName, string _textCaption, string _text, TrainingDef.RewardData[] _rewardData, TrainingDef.PointRewardData[] _pointRewardData, int _evetId, RaidDef.RaidRewardAddData[] _raidRewardAddData, RaidDef.RaidBannerData _raidBannerData) {
        // 子オブジェクトを削除
        foreach (Transform child in m_Table.transform) {
            // Destroy removes the old rows only at the end of the frame, so they are still under
            // m_Table during the first layout below. The delayed reposition runs after they are
            // gone.
            Destroy(child.gameObject);
        }

        // 冒頭画像Prefab作成
        RaidContent.createImageContent(m_Table.transform, _textCaption, _spriteName);

        // 説明文
        RaidContent.createTextContent(m_Table.transform, string.Empty, _text);

        // バナー
        if (_raidBannerData.exists) {
            RaidContent.createBanner(m_Table.transform, _raidBannerData);
        }

        // 通常ドロップ報酬
        RaidContent.createCaptionContent(m_Table.transform, ServerDefine.Instance.getString("raid_def/raid_drop_reward_caption"));
        // Receives the two parallel arrays built in setDetailData, whose entries match by index.
        RaidContent.createReward(m_Table.transform, _rewardData, _raidRewardAddData);

        RaidContent.createTextContent(m_Table.transform, string.Empty, ServerDefine.Instance.getString("raid_def/raid_drop_notes"));

        // 積み上げ報酬
        RaidContent.createCaptionContent(m_Table.transform, ServerDefine.Instance.getString("raid_def/raid_stack_reward_caption"));
        // Stacked rows receive the event id of the last prize entry and the current point total.
        RaidContent.createStackedReward(m_Table.transform, _pointRewardData, _evetId, m_TotalPoint);
        // 説明文
        RaidContent.createTextContent(m_Table.transform, string.Empty, ServerDefine.Instance.getString("raid_def/stok_drop_notes"));


        UpdateView();

        // 初期画面がOFFになるため再描画
        m_Table.Reposition();
        m_ScrollView.ResetPosition();

        // Runs a second layout after five frames, once the destroyed rows have been removed and
        // the new rows exist.
        StartCoroutine(delayMethod(5, () => {
            m_Table.Reposition();
            m_ScrollView.ResetPosition();
        }));
    }

    // 指定したフレーム数待ってから実行
    IEnumerator delayMethod(int _delayFrameCount, System.Action _action) {
        // Each yield null waits one frame. With a count of 0 the action runs at once, because
        // StartCoroutine executes the coroutine up to its first yield immediately.
        for (int i = 0; i < _delayFrameCount; ++i) {
            yield return null;
        }

        _action();
    }

    // ポイント総数の更新
    public void UpdateView() {
        // 合計ポイント
        m_TotalPointLabel.text = string.Format(ServerDefine.Instance.getString("raid_def/raid_current_point_format"), m_TotalPoint.ToString("N0"));
    }


	void Start () {
	
	}
	
	void Update () {
	
	}
}

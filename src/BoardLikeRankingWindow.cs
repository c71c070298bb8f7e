/*
 * Ranking window with four lists: total and weekly, each split into a top list and a now list,
 * shown under switchable tabs. Start wires each tab button, gives every grid the same rank-order
 * comparer, fills the empty labels from the static emptyText, hides the reward button unless
 * rewardFlag is set, and requests the ranking. The parsed response goes to setRankingData, which
 * creates BoardLikeRankingItem rows in each grid, toggles the empty labels, shows updateText and
 * refreshes the TOP labels. Start reads the static fields, so they need values before it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoardLikeRankingWindow : TweenWindow
{

    // タブ要素
    [Serializable]
    public class TabData
    {
        public UIButton tabButton;
        public GameObject tabGlay;
        public GameObject panelObject;
        public UIScrollView scrollView;
        /// <summary>
        /// Scroll bar value saved when the tab loses focus and applied when a tab is selected.
        /// </summary>
        public float scrollValue;

        /// <summary>
        /// MemberwiseClone copies the references and scrollValue, so the clone points at the same
        /// button, panel and scroll view.
        /// </summary>
        public TabData Clone() { return (TabData)this.MemberwiseClone(); } // 浅いコピー
    }

    public static string emptyText = null; // 表示しておく文章
	public static string updateText;       // 更新日時の設定
    public static bool rewardFlag;

    public List<TabData> tabList;   // タブのボタンを入れておく
    public UIButton rewardButton;
    public UILabel updateLabel;
    public UIGrid totalTopRankingGrid;
    public UIGrid totalNowRankingGrid;
    public UIGrid weeklyTopRankingGrid;
    public UIGrid weeklyNowRankingGrid;
    public UILabel totalTopEmptyLabel;
    public UILabel totalNowEmptyLabel;
    public UILabel weeklyTopEmptyLabel;
    public UILabel weeklyNowEmptyLabel;
    [Space]
    public int totalTopMax;
    public UILabel totalTopRankMaxLabel;
    public int weeklyTopMax;
    public UILabel weeklyTopRankMaxLabel;

    private static EventDelegate.Callback cbGetRanking; // ランキング取得時のコールバック

	// Use this for initialization
    void Start()
    {
        foreach (TabData tab in tabList)
        {
            // A fresh local is made on each pass, so each delegate captures its own tab object
            // rather than the loop variable.
            TabData temp = tab.Clone();
            EventDelegate.Add(tab.tabButton.onClick,
                delegate() { SetTab(temp); });
        }

        // One comparer is shared by all four grids; it is used when a grid sorts with its custom
        // sort.
        this.totalTopRankingGrid.onCustomSort = this.totalNowRankingGrid.onCustomSort
            = this.weeklyTopRankingGrid.onCustomSort = this.weeklyNowRankingGrid.onCustomSort = sortComparison;

        // All four empty labels show the same static text.
        totalTopEmptyLabel.text = totalNowEmptyLabel.text = weeklyTopEmptyLabel.text = weeklyNowEmptyLabel.text = BoardLikeRankingWindow.emptyText;

        if(!BoardLikeRankingWindow.rewardFlag)
        {
            // 報酬のUIを消す
            this.rewardButton.gameObject.SetActive(false);
        }

        // The initial request passes no callback.
        callUpdateRanking(WebClient.GetComponent());
    }
	/// <summary>
	/// タブを選択した時の処理
	/// </summary>
	private void SetTab(TabData tapTab)
	{ 
		// 選択しているもの以外をグレーに
		foreach (TabData tab in this.tabList)
		{
			// Every tab is first greyed, hidden and has its scroll value saved; only then is the
			// chosen tab shown.
			tab.tabGlay.SetActive(true);
			tab.panelObject.SetActive(false);
            if (tab.scrollView.verticalScrollBar != null)
            {
                tab.scrollValue = tab.scrollView.verticalScrollBar.value;
            }
		}
		
		// 選択しているものはしっかり目に表示
		tapTab.tabGlay.SetActive(false);  // どれでも効果があるようにactiveの切り替え
		tapTab.panelObject.SetActive(true);
        if (tapTab.scrollView.verticalScrollBar != null)
        {
            // The scroll value is applied only when the view has a vertical scroll bar.
            tapTab.scrollView.verticalScrollBar.value = tapTab.scrollValue;
        }
	}

    public void OnValidate()
    {
        // 表示の更新
        this.totalTopRankMaxLabel.text = "TOP" + totalTopMax;
        this.weeklyTopRankMaxLabel.text = "TOP" + weeklyTopMax;
    }

    //--------------------------------
    // ランキング更新
    //--------------------------------
    public void callUpdateRanking(WebClient webClient, EventDelegate.Callback cb = null)
    {
        // The form is sent empty; the request carries no fields.
        WWWForm form = new WWWForm();
        webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "board/list/getranking", webCallBackUpdateRanking, form);
        cbGetRanking = cb;
    }

    public void webCallBackUpdateRanking(string text)
    {
        // パース
        var dic = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;

        setRankingData(dic);
    }

    public void setRankingData(Dictionary<string, object> jsonData)
    {
        // The four list keys and both maxima must be present. Rows are appended to whatever each
        // grid already holds.
        this.totalTopMax = System.Convert.ToInt32(jsonData["total_top_rank"]);
        this.weeklyTopMax = System.Convert.ToInt32(jsonData["weekly_top_rank"]);
        #region 他プレイヤー

        // 総合

        foreach (var value in (IList)jsonData["total_top"])
        {
            var val = value as IDictionary;

            BoardLikeRankingItem.Create(totalTopRankingGrid.transform, System.Convert.ToInt32(val["rank"]),
                System.Convert.ToString(val["user_id"]), System.Convert.ToString(val["user_name"]),
                System.Convert.ToString(val["board_name"]), System.Convert.ToInt32(val["like_count"]), System.Convert.ToInt32(val["master_chara_id"]));
        }

        foreach (var value in (IList)jsonData["total_now"])
        {
            var val = value as IDictionary;

            BoardLikeRankingItem.Create(totalNowRankingGrid.transform, System.Convert.ToInt32(val["rank"]),
                System.Convert.ToString(val["user_id"]), System.Convert.ToString(val["user_name"]),
                System.Convert.ToString(val["board_name"]), System.Convert.ToInt32(val["like_count"]), System.Convert.ToInt32(val["master_chara_id"]));
        }

        // 週間

        foreach (var value in (IList)jsonData["weekly_top"])
        {
            var val = value as IDictionary;

            BoardLikeRankingItem.Create(weeklyTopRankingGrid.transform, System.Convert.ToInt32(val["rank"]),
                System.Convert.ToString(val["user_id"]), System.Convert.ToString(val["user_name"]),
                System.Convert.ToString(val["board_name"]), System.Convert.ToInt32(val["like_count"]), System.Convert.ToInt32(val["master_chara_id"]));
        }

        foreach (var value in (IList)jsonData["weekly_now"])
        {
            var val = value as IDictionary;

            BoardLikeRankingItem.Create(weeklyNowRankingGrid.transform, System.Convert.ToInt32(val["rank"]),
                System.Convert.ToString(val["user_id"]), System.Convert.ToString(val["user_name"]),
                System.Convert.ToString(val["board_name"]), System.Convert.ToInt32(val["like_count"]), System.Convert.ToInt32(val["master_chara_id"]));
        }


        #endregion

        this.totalTopRankingGrid.Reposition();
        // Each empty label is shown only when its grid has no child rows after creation.
        this.totalTopEmptyLabel.gameObject.SetActive(this.totalTopRankingGrid.transform.childCount <= 0);
        this.totalNowRankingGrid.Reposition();
        this.totalNowEmptyLabel.gameObject.SetActive(this.totalNowRankingGrid.transform.childCount <= 0);
        this.weeklyTopRankingGrid.Reposition();
        this.weeklyTopEmptyLabel.gameObject.SetActive(this.weeklyTopRankingGrid.transform.childCount <= 0);
        this.weeklyNowRankingGrid.Reposition();
        this.weeklyNowEmptyLabel.gameObject.SetActive(this.weeklyNowRankingGrid.transform.childCount <= 0);

		// The update text comes from the static field, not from the response.
		this.updateLabel.text = BoardLikeRankingWindow.updateText;

        // スクロールは開いた時の状態にリセット
        foreach (BoardLikeRankingWindow.TabData tab in tabList)
        {
            // Every tab's scroll view returns to its start once the new rows are laid out.
            tab.scrollView.ResetPosition();
        }

        // Runs last, so the TOP labels use the maxima read at the start.
        this.OnValidate();
    }

    #region sort
    /// <summary>
    /// Ascending by rank: ranks 3 and 5 give -2, so rank 3 sorts first. Transforms without the
    /// component compare as equal.
    /// </summary>
    private static int sortComparison(Transform _a, Transform _b)
    {
        BoardLikeRankingItem a = _a.gameObject.GetComponent<BoardLikeRankingItem>();
        BoardLikeRankingItem b = _b.gameObject.GetComponent<BoardLikeRankingItem>();
        if (a != null && b != null)
        {
            return a.rank - b.rank;
        }
        return 0;
    }
    #endregion
}

/*
 * Window listing who liked a user's board. callGetLikeHistory posts the target id to the
 * like-history API. The callback parses the JSON, and setLikeHistoryData replaces the grid's rows
 * with BoardLikeHistoryItem instances that point back to this window. Rows call setGreetingFlag
 * after a greeting so that every matching row refreshes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoardLikeHistoryWindow : TweenWindow
{
    public UIScrollView scrollView;
    public UIGrid grid;
    private BoardLikeHistoryItem current; // 現在タッチしている要素を保持
    /// <summary>
    /// Holds the callback from the latest request; each call to callGetLikeHistory overwrites it.
    /// </summary>
    private EventDelegate.Callback callback; // 開く時にコールバックの指定

    public void callGetLikeHistory(WebClient webClient, long targetUserId, EventDelegate.Callback cb = null)
    {
        AppMgr.getSceneBaseManager().openCircleLoading();

        WWWForm form = new WWWForm();
        form.AddField("target_user_id", targetUserId.ToString());
        webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "board/list/getlikehistory", webCallBackGetLikeHistory, form);

        callback = cb;
    }

    public void webCallBackGetLikeHistory(string text)
    {
        AppMgr.getSceneBaseManager().hideCircleLoading();

        var dic = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;

        setLikeHistoryData(dic);

        if(callback != null)
            this.callback();
    }

    public void setLikeHistoryData(Dictionary<string, object> jsonData)
    {
        // Old rows are destroyed first, so repeated loads do not stack. Every history entry must
        // hold all the keys read below, and Convert accepts either string or numeric values.
        NGUITools.DestroyChildren(grid.transform);
        foreach (var history in (IList)jsonData["history"])
        {
            var his = history as IDictionary;

            var itemObj = BoardLikeHistoryItem.Create(grid.transform, System.Convert.ToString(his["user_id"]),
                System.Convert.ToString(his["user_name"]), System.Convert.ToInt32(his["user_rank"]), System.Convert.ToInt32(his["like_count"]),
                System.Convert.ToInt32(his["master_chara_id"]), System.Convert.ToBoolean(his["greeting_flag"]), System.Convert.ToBoolean(his["friend_flag"]),
                System.Convert.ToDateTime(his["create_date"]), System.Convert.ToDateTime(his["last_login_date"]));

            // このウィンドウへの参照
            itemObj.parentWindow = this;
        }

        // Reposition lays out the new rows, and ResetPosition scrolls the view back to its start.
        grid.Reposition();
        scrollView.ResetPosition();
    }
    
    // callbackで呼ぶ用
    public void setGreetingFlag(long userId)
    {
        // Matches by user id, so every row for that user is updated, not only the tapped one.
        foreach(Transform t in this.grid.transform)
        {
            var item = t.GetComponent<BoardLikeHistoryItem>();

            if(item != null && item.userId == userId)
            {
                item.greetingFlag = true;
                item.OnValidate();
            }
        }
    }
}

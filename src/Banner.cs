/*
 * Builds a banner from a prefab and fills it from a dictionary of banner data. On tap, it opens a
 * web page, an announcement window or another scene. setData stores the fields that decide
 * eventBannerTap's action and wires the tap handler plus the caller's press and release events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Banner : MonoBehaviour
{
    public ABSprite bannerSprite;
    public UIButton bannerButton;
    public UILabel explanation;
    public UIEventTrigger tapEvent;
    public UIDragScrollView dragScroll;
    public UIWidget m_TextBg;

    private int id;
    private int eventID;
    private int announce_id;

    private SurfDef.Scene nextScene = SurfDef.Scene.SCENE_NULL;
    private string webUrl = string.Empty;

    public static Banner createInstance( Transform _parentTransform)
    {
        Banner banner = Instantiate<Banner>(Resources.Load<Banner>("Prefab/Common/" + BannerDef.PREFAB_NAME[0]));
        banner.gameObject.transform.parent = _parentTransform;
        banner.gameObject.transform.localPosition = Vector3.zero;
        banner.gameObject.transform.localScale = Vector3.one;

        return banner;
    }

    public void setData(int _objID, IDictionary _jsonBanner, EventDelegate _pressEvent, EventDelegate _releaseEvent)
    {
        string attributeStr = string.Empty;

        // gasha_id, id, text, nextSceneId and eventId are read without a presence check; web_url
        // and announce_id are optional.
        int infoId = System.Convert.ToInt32(_jsonBanner["gasha_id"]);
        if (infoId != 0)
        {
            bool findFlag = false;
            foreach (GashaData data in AppMgr.gashaDataList)
            {
                if (data.gashaId == infoId)
                {
                    findFlag = true;
                    break;
                }
            }
            // A banner for a gasha missing from AppMgr.gashaDataList is hidden and moved to its
            // parent's parent, which takes it out of its current container; the rest of the setup
            // still runs.
            if (!findFlag)
            {
                gameObject.SetActive(false);
                gameObject.transform.parent = gameObject.transform.parent.parent;
            }
        }

        id = _objID;
        // attributeStr stays empty, so the sprite name is just the banner id.
        bannerSprite.spriteName = System.Convert.ToInt32(_jsonBanner["id"]).ToString() + attributeStr;
        explanation.text = System.Convert.ToString(_jsonBanner["text"]);
        nextScene = (SurfDef.Scene)System.Convert.ToInt32(_jsonBanner["nextSceneId"]);
        eventID = System.Convert.ToInt32(_jsonBanner["eventId"]);

        if (_jsonBanner.Contains("web_url"))
        {
            webUrl = System.Convert.ToString(_jsonBanner["web_url"]);
        }

        if(_jsonBanner.Contains("announce_id"))
        {
            announce_id = System.Convert.ToInt32(_jsonBanner["announce_id"]);
        }

        // Example: object id 3 gives the prefab name followed by 03.
        gameObject.name = BannerDef.PREFAB_NAME[0] + _objID.ToString("D2");

        EventDelegate callback = new EventDelegate(this, "eventBannerTap");
        bannerButton.onClick.Add(callback);
        tapEvent.onPress.Add(_pressEvent);
        tapEvent.onRelease.Add(_releaseEvent);
    }

    public void setDragEnable(bool _enable)
    {
        dragScroll.enabled = _enable;
    }

    public int getID()
    {
        return id;
    }

    void eventBannerTap()
    {
        // Precedence is a web URL, then an announcement id, then a scene id; only the first one
        // that applies runs.
        if(webUrl != string.Empty)
        {
            Application.OpenURL(webUrl);
        }
        else if(announce_id > 0)
        {
            // Announcements open only in the home scene; elsewhere the tap does nothing.
            if(AppMgr.nowScene == SurfDef.Scene.SCENE_HOME)
            {
                HomeMgr homeMgr = (HomeMgr)AppMgr.getSceneBaseManager();
                homeMgr.announceWindow.openWindow();
                homeMgr.announceWindow.openWevView(announce_id);
            }
        }
        else if( ((int)nextScene) > 0 && ((int)nextScene) < 34)
        {
            // タブイベント起因アナウンス対策
            if( eventID != 0) {
                // ここに来た時点で遷移を確定しているので、
                // 遷移確定後、情報取得が行われる前に再遷移をすると、１回前のデータで表示してしまう。
                // 暫定処置として、遷移確定時にBannerのイベント情報を代入しておき、
                // Scene遷移後、キャッシュデータから表示する。
                BannerList.eventSceneChangeID = eventID;
            }
            // Only scene values 1 to 33 reach this branch; any other value falls through to the
            // error log.
            AppMgr.getSceneBaseManager().changeScene(nextScene);
        }
        else
        {
            AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "nextSceneID Data None...");
        }
    }
}

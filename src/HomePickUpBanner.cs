/*
 * Collects server banner entries that are running now and have a positive pickup priority, then
 * shows them one at a time as pop-ups in ascending priority order. Call setJsonData before
 * createEventPopUp. Each pop-up gets nextEventPopUp as its callback, which destroys it, drops its
 * entry and opens the next one, or sets the home load phase to END once no entries are left.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class HomePickUpBanner : MonoBehaviour
{

    private PopUpEventBanner eventPopUp;
    private GameObject prentObject;

    /// <summary>
    /// Index into the sorted jsonIDList of the pop-up being shown; it only moves forward, while
    /// shown entries are removed from jsonDataList.
    /// </summary>
    private int nowPopUpID = 0;

    private Dictionary<int, IDictionary> jsonDataList = new Dictionary<int, IDictionary>();
    private List<int> jsonIDList = new List<int>();

    public void setPrentObj(GameObject prentObj)
    {
        this.prentObject = prentObj;
    }

	/// <summary>
	/// バナー用の情報を受け取る
	/// </summary>
	/// <param name="bannerJsonList">サーバーから受け取ったjson</param>
    public void setJsonData(IList bannerJsonList)
    {
        foreach (IDictionary jsonData in bannerJsonList) 
        {
            if(jsonData.Contains("pickup_priority"))
            {
                if(AppMgr.nowDateTime >= Convert.ToDateTime(jsonData["startDate"]) && AppMgr.nowDateTime < Convert.ToDateTime(jsonData["endDate"]))
                {
                    int priorityVal = Convert.ToInt32(jsonData["pickup_priority"]);
                    // The priority is also the dictionary key, so a later entry with the same
                    // priority is dropped; for example, priorities 3, 1, 3 keep two entries and
                    // sort to [1, 3].
                    if (priorityVal > 0 && !jsonDataList.ContainsKey(priorityVal)) 
                    {
                        jsonDataList.Add(priorityVal, jsonData);
                        jsonIDList.Add(priorityVal);
                    }
                }
            }
        }

        jsonIDList.Sort();
    }
    
    public void createEventPopUp()
    {
        if(jsonIDList.Count > 0)
        {
			int jsonId = jsonIDList[nowPopUpID];
			eventPopUp = PopUpEventBanner.createInstance(prentObject, new EventDelegate(nextEventPopUp));
			eventPopUp.setBanner(nowPopUpID, jsonDataList[jsonId]);
        }
    }

    private void nextEventPopUp()
    {
        this.deleteEventPopUp();
        // The remaining dictionary entries are the banners not yet shown, so an empty dictionary
        // means the last one was closed.
        if(jsonDataList.Count > 0)
        {
            createEventPopUp();
        }
        else
        {
            HomeMgr homeMgr = (HomeMgr)AppMgr.getSceneBaseManager();
            homeMgr.loadPhase = HomeDef.LoadPhase.END;
        }
    }

    public void deleteEventPopUp()
    {
        if(eventPopUp == null)
        {
            return;
        }
        if(eventPopUp.gameObject != null)
        {
            int jsonId = jsonIDList [nowPopUpID];
            GameObject.Destroy(eventPopUp.gameObject);
            jsonDataList.Remove(jsonId);
            nowPopUpID += 1;
        }
    }
}

/*
 * Shows one entry of TipsMgr.tipsDataList at a time, in a random order fixed at Awake. It advances
 * every five seconds or on any mouse press, and the owner can fade all its widgets through
 * setAlpha.
 */
#region define
using UnityEngine;
using System.Collections.Generic;
#endregion

public class TipsWindow : MonoBehaviour
{
    #region var
    private UISprite tipsWindowNameSprite;
	private UILabel tipsWindowLabel;
	private UILabel tipsTitleLabel;
	private UILabel tipsContentsLabel;
	private UISprite tipsWindowBackSprite;
	private UISprite tipsCharacterSprite;

	//順番決め
	private List<int> tipsDataOrderIDList = new List<int>();
	private int nowTipsNo;

	private float tipsUpdateTimer = 0;

    private UIWidget[] UIwidgetList;
    #endregion

    #region static function
    //create
    public static GameObject cretareInstance(Transform _trans)
    {
        GameObject Win = Instantiate(Resources.Load("Prefab/Tips/TipsWindow")) as GameObject;
        Win.transform.parent = _trans;
        Win.transform.localPosition = Vector3.zero;
        Win.transform.localScale = Vector3.one;
        return Win;
    }
    #endregion

    #region MonoBehaviour Callbacks
    // Use this for initialization
    void Awake()
	{
		tipsWindowNameSprite = gameObject.transform.FindChild("NameBase").GetComponent<UISprite>();
		tipsWindowLabel = gameObject.transform.FindChild("NameBase/Label").GetComponent<UILabel>();
		tipsTitleLabel = gameObject.transform.FindChild("TitleLabel").GetComponent<UILabel>();
		tipsContentsLabel = gameObject.transform.FindChild("ContentsLabel").GetComponent<UILabel>();
		tipsWindowBackSprite = gameObject.transform.FindChild("BG").GetComponent<UISprite>();
		tipsCharacterSprite = gameObject.transform.FindChild("CharaSprite/Sprite").GetComponent<UISprite>();

        // Cached once, so widgets added or activated later are not faded by setAlpha.
        UIwidgetList = transform.GetComponentsInChildren<UIWidget>();


        for (int i = 0; i < TipsMgr.tipsDataList.Count; i++)
		{
			tipsDataOrderIDList.Add(i);
		}

        // With no tips, the window keeps its prefab text and Update never rotates.
        if (tipsDataOrderIDList.Count <= 0)
        {
            AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "Awake：tipsDataList Count 0");
            return;
        }

		// Swaps each position with a random index from 0 to _max-1, since Random.Range excludes
		// the int maximum. With three tips, [0,1,2] might become [2,0,1], and entry 0 of that
		// order is shown now.
		int _max = tipsDataOrderIDList.Count;
		for (int i = 0; i < tipsDataOrderIDList.Count; i++)
		{
			int _tempValue = tipsDataOrderIDList[i];
			int _randValue = Random.Range(0, _max);
			tipsDataOrderIDList[i] = tipsDataOrderIDList[_randValue];
			tipsDataOrderIDList[_randValue] = _tempValue;
		}
		int tipsNo = tipsDataOrderIDList[0];

		setTipsData(TipsMgr.tipsDataList[tipsNo]);
    }

    // Update is called once per frame
    void Update()
	{
		// A single tip never needs rotating, and this guard also covers an empty list.
		if (TipsMgr.tipsDataList.Count <= 1)
		{
			return;
		}
		if (Input.GetMouseButtonDown(0))
		{
			// Setting the timer to 5 lets this frame's added time push it past 5, so a press
			// switches the tip at once.
			tipsUpdateTimer = 5;
		}

		tipsUpdateTimer += Time.deltaTime;
		if (tipsUpdateTimer > 5)
		{
			tipsUpdateTimer = 0;
			changeTips();
		}
	}

	void changeTips()
    {
		// Reads the shuffled index under the cursor, then advances the cursor and wraps it to 0 at
		// the tip count. With order [2,0,1], successive calls show tips 2, 0, 1, then 2 again.
		int _tipsNo = tipsDataOrderIDList[nowTipsNo];
		nowTipsNo++;
		if (nowTipsNo >= TipsMgr.tipsDataList.Count)
        {
			nowTipsNo = 0;
		}
		setTipsData(TipsMgr.tipsDataList[_tipsNo]);
	}

	void setTipsData(TipsDef.TipsData _data)
    {
        tipsWindowLabel.text = _data.windowTitle;
        tipsTitleLabel.text = _data.title;
        tipsContentsLabel.text = _data.contents;
    }

    public void setAlpha(float _alpha)
    {
        foreach (var v in UIwidgetList)
        {
            v.alpha = _alpha;
        }
    }
    #endregion
}

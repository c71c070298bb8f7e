/*
 * Builds the end-of-season league result screen: league name and dates, the top three players, the
 * player's own class, rank and points, and the reward icons, all read from one JSON dictionary.
 * The order of use is createLeagueResult, then setJsonData, then openWindow. The "NextBtn" tap
 * opens a confirmation popup. Closing that popup plays the class up, down or keep animation from
 * the classes that setJsonData stored. Tapping that animation's background then changes the scene
 * to home through finish.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class LeagueRankingChange : MonoBehaviour {

	public TweenScale allTween;

	public UILabel leagueNameLabel;
	public UILabel leagueSeasonLabel;

	public UILabel firstRankNameLabel;
	public UILabel secondRankNameLabel;
	public UILabel thirdRankNameLabel;

	public UILabel firstRankPointLabel;
	public UILabel secondRankPointLabel;
	public UILabel thirdRankPointLabel;

	public UISprite myClassSprite;
	public UILabel myRankingLabel;
	public UILabel myPointLabel;

	PopUpExplanatory popUp;

	public UILabel rewardItemLabel;
	public UIGrid rewardGrid;

	/// <summary>
	/// Loads the result prefab and puts it under parent, resetting scale to one and position to
	/// zero so the parent's transform values don't distort the layout.
	/// </summary>
	public static LeagueRankingChange createLeagueResult(Transform parent)
	{
		LeagueRankingChange _objResult = (LeagueRankingChange)GameObject.Instantiate( Resources.Load<LeagueRankingChange>("Prefab/League/LeagueTopRankingResult") );
		_objResult.transform.parent = parent;
		_objResult.transform.localScale = Vector3.one;
		_objResult.transform.localPosition = Vector3.zero;
		return _objResult;
	}

	#region MonoBehaviour methods

	void Start () 
	{
	}

	#endregion

	/// <summary>
	/// Before and after league classes, filled by setJsonData and read by tapBtn when the popup
	/// closes; tapBtn must not reach that point before setJsonData has run.
	/// </summary>
	int wasClass,newClass = 0;
	/// <summary>
	/// Chooses the ClassUp prefab when wasRank &lt; newRank, ClassDown when it is greater and
	/// ClassKeep when they are equal, each with its own sound and background type. The window is
	/// created inactive while the loading circle shows, and is only activated by the callback once
	/// its background texture has loaded.
	/// </summary>
	public void upDownEvent(int wasRank,int newRank,EventDelegate.Callback tapCallBack = null)
	{
		SceneMgr _objSceneMgr = AppMgr.getSceneBaseManager();
		_objSceneMgr.openCircleLoading(0.502f);
		GameObject _objWindow = null;
		if(wasRank < newRank)
		{
			_objSceneMgr.objSound.PlaySE( SurfDef.SE.BATTLE_TEAM_PRODUCTION_J, true );
			_objWindow = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/League/ClassUp"));
			_objWindow.SetActive(false);
			StartCoroutine(loadBGTexture(_objWindow.transform.FindChild("Window/Tweens/BG").GetComponent<UITexture>(),SurfDef.BGType.LEAGUE_UP,delegate()
			{
				_objSceneMgr.hideCircleLoading();
				_objWindow.SetActive(true);
			}));
		}
		else
		{
			if(wasRank > newRank  )
			{
				_objSceneMgr.objSound.PlaySE( SurfDef.SE.RANK_UP, true );
				_objWindow = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/League/ClassDown"));
				_objWindow.SetActive(false);
				StartCoroutine(loadBGTexture(_objWindow.transform.FindChild("Window/Tweens/BG").GetComponent<UITexture>(),SurfDef.BGType.LEAGUE_DOWN,delegate()
				{
					_objSceneMgr.hideCircleLoading();
					_objWindow.SetActive(true);
				}));
			}
			else
			{
				_objSceneMgr.objSound.PlaySE( SurfDef.SE.RANK_UP, true );
				_objWindow = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/League/ClassKeep"));
				_objWindow.SetActive(false);
				StartCoroutine(loadBGTexture(_objWindow.transform.FindChild("Window/Tweens/BG").GetComponent<UITexture>(),SurfDef.BGType.LEAGUE_KEEP,delegate()
				{
					_objSceneMgr.hideCircleLoading();
					_objWindow.SetActive(true);
				}));
			}
		}
		// The three branches each assign _objWindow, so it is never null here.
		_objWindow.transform.parent = gameObject.transform;
		_objWindow.transform.localPosition = Vector3.zero;
		_objWindow.transform.localScale = Vector3.one;
		// Sprite suffixes count down from 6: a rank of 2 gives "04" and a rank of 5 gives "01".
		_objWindow.transform.FindChild("Window/Tweens/FirstRank").GetComponent<UISprite>().spriteName = LeagueDef.CLASS_SPRITE_NAME + (6-wasRank).ToString("d2") ;
		_objWindow.transform.FindChild("Window/Tweens/SecondRank").GetComponent<UISprite>().spriteName = LeagueDef.CLASS_SPRITE_NAME + (6-newRank).ToString("d2") ;
		// This nested sprite exists only in some of the prefabs, so it is looked up and set only
		// when present, and it shows the old class.
		Transform nabi = _objWindow.transform.FindChild("Window/Tweens/SecondRank/SecondRank");
		if( nabi ){
			nabi.GetComponent<UISprite>().spriteName = LeagueDef.CLASS_SPRITE_NAME + (6-wasRank).ToString("d2") ;
		}
		// Tapping the background runs tapCallBack, which tapBtn passes as finish.
		EventDelegate.Add(_objWindow.transform.FindChild("Window/Tweens/BG").GetComponent<UIButton>().onClick,tapCallBack);
	}

	/// <summary>
	/// Coroutine that turns the background type into a two-digit BG bundle id, for example 7
	/// becomes "07". It waits for the texture to be applied before calling onFinished, which is
	/// what makes the window in upDownEvent appear.
	/// </summary>
	IEnumerator loadBGTexture(UITexture texture,SurfDef.BGType type,EventDelegate.Callback onFinished)
	{
		ASSET assetData = new ASSET();
		int bgID = (int)type;
		assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.BG, bgID.ToString("00"));
		yield return StartCoroutine(Utility.texture2DSetUITexture(texture, assetData, true, true));

		if(onFinished != null) onFinished();
	}

	public void setJsonData(Dictionary<string,object> jsonData)
	{
		if(leagueNameLabel == null)
			Start();
			leagueNameLabel.text = (string)jsonData["league_name"];

		// These classes are stored for the later upDownEvent call made from tapBtn.
		wasClass = Convert.ToInt32(jsonData["before_league_class"]);
		newClass = Convert.ToInt32(jsonData["after_league_class"]);

		DateTime _startDate = Convert.ToDateTime(jsonData["start_date"]);
		DateTime _endDate = Convert.ToDateTime(jsonData["end_date"]);

		// The weekday name is taken from DAY_WEEK_NAME by DayOfWeek, where Sunday is 0, and hours
		// and minutes are padded, so 9:05 gives "09" and "05".
		leagueSeasonLabel.text = string.Format(LeagueDef.DATE_LABEL,  
		                                   _startDate.Month,_startDate.Day,SurfDef.DAY_WEEK_NAME[(int)_startDate.DayOfWeek],_startDate.Hour.ToString("00"),_startDate.Minute.ToString("00"),
		                                   _endDate.Month,_endDate.Day,SurfDef.DAY_WEEK_NAME[(int)_endDate.DayOfWeek],_endDate.Hour.ToString("00"),_endDate.Minute.ToString("00"));


		// Holds at most the top three entries; when top_list has fewer, the missing slots stay
		// null and their labels show "-".
		IDictionary[] topList = new IDictionary[3];
		int shufuu = 0;
		foreach(IDictionary result in (IList)jsonData["top_list"])
		{
			topList[shufuu] = result;
			shufuu++;
		}

		firstRankNameLabel.text = topList[0] != null ? (string)topList[0]["user_name"] : "-";
		secondRankNameLabel.text = topList[1] != null ? (string)topList[1]["user_name"] : "-";
		thirdRankNameLabel.text = topList[2] != null ? (string)topList[2]["user_name"] : "-";
		// Points must arrive as strings; they are parsed and printed again, so "0120" is shown as
		// "120".
		firstRankPointLabel.text = topList[0] != null ? Convert.ToInt32((string)topList[0]["league_point"]).ToString() : "-";
		secondRankPointLabel.text = topList[1] != null ? Convert.ToInt32((string)topList[1]["league_point"]).ToString() : "-";
		thirdRankPointLabel.text = topList[2] != null ? Convert.ToInt32((string)topList[2]["league_point"]).ToString() : "-";



		// The player's own class sprite uses the class before the season, unlike the 6-minus
		// numbering in upDownEvent.
		myClassSprite.spriteName = LeagueDef.RANK_SPRITE_NAME + Convert.ToInt32(jsonData["before_league_class"]).ToString("d2");
		myRankingLabel.text = string.Format( LeagueDef.LEAGUE_RANK_FORMAT , Convert.ToInt32(jsonData["league_rank"]));
		myPointLabel.text =   Convert.ToInt32(jsonData["league_point"]).ToString();


		//報酬表示
		List<LeagueRewardItemData> _rewardItemList = new List<LeagueRewardItemData>();
		foreach(IDictionary result in (IList)jsonData["reward"] ) //リスト
		{
			LeagueRewardItemData _tmpItem = new LeagueRewardItemData();
			_tmpItem.itemId = Convert.ToInt32(result["reward_item_id"]);
			_tmpItem.rewardType = (LeagueRewardItemData.RewardType)Convert.ToInt32(result["reward_type"]);
			_tmpItem.value = Convert.ToInt32(result["reward_value"]);
			// A memory reward takes its name from the embedded memory data; any other reward takes
			// its name from the item master data by id.
			if(result["reward_memory_data"] != null)
			{
				IDictionary _jsonMemoryData = (IDictionary)result["reward_memory_data"];
				_tmpItem.itemName = (string)_jsonMemoryData["memory_name"];
				_tmpItem.memoryData.memoryName = (string)_jsonMemoryData["memory_name"];
				_tmpItem.memoryData.skillData.skillName = (string)_jsonMemoryData["skill_name"];
				_tmpItem.memoryData.skillData.skillExplnatory = (string)_jsonMemoryData["skill_name"];
				_tmpItem.memoryData.rarity = Convert.ToInt32(_jsonMemoryData["rarity"]);
				_tmpItem.memoryData.direction = (MemoryDef.MemoryDirection)Convert.ToInt32(_jsonMemoryData["direction"]);
			}else{
				_tmpItem.itemName = AppMgr.getItemMasterData(_tmpItem.itemId).itemName;
			}

			_rewardItemList.Add(_tmpItem);
		}
		setRewardData(_rewardItemList);
	}



	/// <summary>
	/// ユーザが受け取ったリザルト
	/// </summary>
	/// <param name="rewardList">reward list.</param>
	public void setRewardData(List<LeagueRewardItemData> rewardList)
	{
		rewardItemLabel.text = string.Empty;
		foreach(LeagueRewardItemData _item in rewardList)
		{
			// One icon is created for each reward. Types other than ITEM and MEMORY still get an
			// icon, but it is left unfilled.
			ConventionHomeRewardIcon _rewardIcon = ConventionHomeRewardIcon.createInstance(rewardGrid.transform);

			switch(_item.rewardType)
			{
			case LeagueRewardItemData.RewardType.ITEM:
				//アイテム取得処理
				_rewardIcon.setInfoItem(_item.itemName,_item.value,_item.itemId);
				break;
			case LeagueRewardItemData.RewardType.MEMORY:
				//メモリア取得処理
				_rewardIcon.setInfoMemory(_item.memoryData.memoryName,_item.value,_item.itemId);
				_rewardIcon.loadMemoryTexture();
				break;
			default:
				break;
			}
		}

		// The grid is repositioned after all icons are added, so that it lays them out in one
		// pass.
		rewardGrid.repositionNow = true;
		rewardGrid.Reposition();
	}

	//button tap
	public void tapBtn()
	{
		// The close button is registered with this same method, so both cases are handled here,
		// keyed by the tapped button's name.
		switch(UIButton.current.name)
		{
			case "NextBtn":
			// The popup is kept in a field because the close case below needs the same instance to
			// close it.
			popUp = PopUpExplanatory.createPopUpExplanatory(AppMgr.getSceneBaseManager().objNGUIRoot.transform,17);
			popUp.setDataTextOnly("確認", LeagueDef.LEAGUE_RESULT_PRESENT_TEXT);
			popUp.openWindow();
			popUp.setCloseBtn(this,"tapBtn");
			break;

		case "PopUpExplantoryCloseBtn":
			popUp.closeWindow();
			//ここでアラート演出
			upDownEvent(wasClass,newClass,finish);
			break;
		}

	}
	public void openWindow()
	{
		allTween.PlayForward();
	}

	public void finish()
	{
		AppMgr.getSceneBaseManager().changeScene(SurfDef.Scene.SCENE_HOME);
	}
}

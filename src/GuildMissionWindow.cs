/*
 * Shows the guild's mission list and lets the player claim mission rewards. open clears the old
 * rows and asks the server for the guild's missions. webCallBackMissionList turns each entry into
 * a MissionData, keeps it in the static m_missionDataList, builds a MissionItem row keyed by its
 * object name in m_MissionList, and slides the window in. Claiming one reward, or up to ten at
 * once, fills m_resultList, and webCallBackPresentPopUp marks those rows ACHIEVED, re-sorts the
 * grid through sortFunction and reports the result in a popup. close hides the window and sets the
 * guild top screen's reward icon from the rows still in CLEAR.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GuildMissionWindow : MonoBehaviour {

	public TweenPosition m_TweenPosition;
	public UIScrollBar	m_ScrollBar;
	public UIGrid	m_Grid;

	/// <summary>
	/// Static, so every instance shares it; open destroys its object whenever one is set.
	/// </summary>
	public static MemoryListDetail m_RewardMemoryDetail;

	/// <summary>
	/// Rows are keyed by their object name ("Mission1", "Mission2", ...), which is how sortFunction
	/// finds the data behind a grid child.
	/// </summary>
	private Dictionary<string,MissionItem> m_MissionList = new Dictionary<string, MissionItem>();

	private PopUpExplanatory m_popup;

	/// <summary>
	/// Static copy of the last mission-list response, cleared by open and refilled by
	/// webCallBackMissionList.
	/// </summary>
	public static List<MissionDef.MissionData> m_missionDataList = new List<MissionDef.MissionData>();

	private List<MissionItem> m_resultList = new List<MissionItem>();

	public void open() {
		m_MissionList.Clear();
		m_resultList.Clear();
		m_missionDataList.Clear();

		// Old rows are removed so that reopening the window does not stack a second copy of the
		// list.
		foreach( Transform child in m_Grid.transform ) {
			Destroy( child.gameObject );
		}

		// The custom sort is set before any rows exist, so every later Reposition orders them with
		// sortFunction.
		m_Grid.onCustomSort = this.sortFunction;
		m_Grid.repositionNow = true;
		m_Grid.Reposition();

		m_ScrollBar.value = 0;

		GuildMgr manager = AppMgr.getSceneBaseManager() as GuildMgr;
		manager.openCircleLoading();

		WWWForm form = new WWWForm();
		form.AddField( "guild_id", AppMgr.userData.m_GuildID );
		manager.webClient = WebClient.GetComponent();
		manager.webClient.callWebApi( AppMgr.GetWebServerApiAddr() + "guild/mission", webCallBackMissionList, form );

		if( m_RewardMemoryDetail != null ) {
			Destroy( m_RewardMemoryDetail.gameObject );
		}
	}

	public void close() {
		foreach( MissionItem mission in m_MissionList.Values ) {
			mission.closePopup();
		}

		updateGetIconView();

		// Handlers are cleared first, so only the deactivation below runs when the reverse tween
		// finishes.
		m_TweenPosition.onFinished.Clear();
		EventDelegate.Add( m_TweenPosition.onFinished, 
						  delegate() {
							  m_TweenPosition.gameObject.SetActive( false );
						  }
		);

		m_TweenPosition.PlayReverse();

		if( m_popup != null ) {
			Destroy( m_popup.gameObject );
		}
	}

	/// <summary>
	/// Builds one row per entry in the response's "list" array, in response order, then lays out
	/// the grid and starts the slide-in tween.
	/// </summary>
	private void webCallBackMissionList( string text ) {
		var dic = MiniJSON.Json.Deserialize( text ) as Dictionary<string,object>;
		m_missionDataList.Clear();

		IList list = (IList)dic["list"];
		foreach( IDictionary data in list ) {
			MissionDef.MissionData mission = new MissionDef.MissionData();
			mission.missionID = System.Convert.ToInt32( data["mission_id"] );
			mission.missionSortType = System.Convert.ToInt32( data["mission_type"] );
			// The icon id is zero-padded to three digits, so an icon id of 7 gives "item_007".
			mission.itemSpriteName = "item_" + AppMgr.getItemIconId( System.Convert.ToInt32( data["reward_id"] ) ).ToString( "000" );
			mission.itemNum = System.Convert.ToInt32( data["reward_num"] );
			mission.rewardType = (MissionDef.RewardType)System.Convert.ToInt32( data["reward_type"] );
			mission.missionName = (string)data["title"];
			// clear_time is optional, so missionClearTime is set only when the entry has it.
			if( data.Contains("clear_time") ) {
				mission.missionClearTime = System.Convert.ToDateTime( data["clear_time"] );
			}

			mission.missionClearState = (MissionDef.MissionState)System.Convert.ToInt32( data["state"] );

			mission.progressNow = System.Convert.ToInt32( data["progress"] );
			mission.progressMax = System.Convert.ToInt32( data["progress_max"] );

			// ITEM rewards read reward_name only when present, while MEMORY rewards always read
			// memory_reward_data and reward_name.
			switch( mission.rewardType ) {
				case MissionDef.RewardType.ITEM:
					if( data.Contains( "reward_name" ) ) {
						mission.itemName = (string)data["reward_name"];
					}
					break;
				case MissionDef.RewardType.MEMORY:
					IDictionary memoryData = (IDictionary)data["memory_reward_data"];
					mission.rewardMemoryData = new MemoryData();
					mission.rewardMemoryData.setRewardJsonData( memoryData );
					mission.itemName = (string)data["reward_name"];

					break;
			}

			m_missionDataList.Add( mission );

			MissionItem missionItem = Instantiate( Resources.Load<MissionItem>( "Prefab/Mission/MissionItem" ) ) as MissionItem;

			// no counts from 1, so the third row becomes "Mission3". Names stay unique within one
			// load because open clears m_MissionList.
			int no = m_MissionList.Count + 1;
			missionItem.gameObject.name = "Mission" + no.ToString();
			missionItem.rewardIconBtn.name = no.ToString();

			missionItem.setData( mission );
			missionItem.transform.parent = m_Grid.transform;
			missionItem.transform.localPosition = Vector3.zero;
			missionItem.transform.localScale = Vector3.one;

			missionItem.setClearState( mission.missionClearState );
			// tapRewardGetBtn parses this object name back into the mission id.
			missionItem.clearButton.gameObject.name = mission.missionID.ToString();
			EventDelegate.Add( missionItem.clearButton.onClick, this.tapRewardGetBtn );

			m_MissionList.Add( missionItem.gameObject.name, missionItem );
		}

		m_Grid.repositionNow = true;
		m_Grid.Reposition();

		m_TweenPosition.gameObject.SetActive( true );

		// Clearing onFinished drops the deactivate handler added by close, which would otherwise
		// hide the window as soon as it slides in.
		m_TweenPosition.onFinished.Clear();
		m_TweenPosition.PlayForward();
		m_ScrollBar.value = 0;

		// Memory reward textures are loaded by coroutines only after every row exists, one
		// coroutine per MEMORY row.
		foreach( var mission in m_MissionList.Values ) {
			if( mission.getData().rewardType == MissionDef.RewardType.MEMORY ) {
				var assetData = Utility.packageMemoryIconAssetData( AssetBundleDef.BundleNameType.MEMORY_S, mission.getData().rewardMemoryData );
				StartCoroutine( mission.loadMemoryTexture( assetData ) );
			}
		}

		GuildMgr manager = AppMgr.getSceneBaseManager() as GuildMgr;
		manager.hideCircleLoading();
	}

	public void tapRewardGetBtn() {
		GuildMgr manager = AppMgr.getSceneBaseManager() as GuildMgr;
		manager.openCircleLoading();

		// The tapped button's object name is the mission id that webCallBackMissionList wrote onto
		// each clear button.
		var key = int.Parse( UIButton.current.name );

		// m_resultList holds the items that webCallBackPresentPopUp marks as claimed; it stays
		// empty when no item has this mission id.
		m_resultList.Clear();
		foreach( MissionItem item in m_MissionList.Values ) {
			if( item.getData().missionID == key ) {
				m_resultList.Add( item );
				break;
			}
		}

		manager.webClient = WebClient.GetComponent();
		WWWForm form = new WWWForm ();
		form.AddField( "guild_id", AppMgr.userData.m_GuildID );
		form.AddField( "mission_id", key );

		manager.webClient.callWebApi( AppMgr.GetWebServerApiAddr() + "guild/missionreward", webCallBackPresentPopUp, form );
		return;
	}
	public void tapBundleButton() {
		m_resultList.Clear();
		foreach( MissionItem item in m_MissionList.Values ) {
			// At most ten CLEAR rows go into one bundled claim; any others stay CLEAR for a later
			// tap.
			if( m_resultList.Count >= 10 ) {
				break;
			}
			if( item.getState() == MissionDef.MissionState.CLEAR ) {
				m_resultList.Add( item );
			}
		}

		GuildMgr manager = AppMgr.getSceneBaseManager() as GuildMgr;
		if( m_resultList.Count > 0 ) {
			// The ids are joined with commas, so rows with ids 3, 7 and 12 send "3,7,12".
			string mission_id_list = string.Empty;
			int i = 0;
			foreach( MissionItem item in m_resultList ) {
				if( i > 0 ) {
					mission_id_list += ",";
				}
				mission_id_list += item.getData ().missionID.ToString();
				i++;
			}

			manager.openCircleLoading();
			manager.webClient = WebClient.GetComponent();
			WWWForm form = new WWWForm();
			form.AddField( "guild_id", AppMgr.userData.m_GuildID );
			form.AddField( "mission_id_list", mission_id_list );

			manager.webClient.callWebApi( AppMgr.GetWebServerApiAddr() + "guild/missionrewardall", webCallBackPresentPopUp, form );
		} else {
			m_popup = PopUpExplanatory.createPopUpExplanatory( manager.objNGUIRoot.transform );
			m_popup.setCloseDestoryWindow();
			m_popup.setDataTextOnly( "確認", "受け取れる報酬がありません" );
			m_popup.openWindow();
		}
		return;
	}

	public void webCallBackPresentPopUp( string text ) {
		var dic = MiniJSON.Json.Deserialize( text ) as Dictionary<string,object>;
		// The response is parsed but not read; every row in m_resultList is switched to ACHIEVED,
		// and Reposition then moves those rows below the others.
		foreach( MissionItem item in m_resultList ) {
			item.setClearState( MissionDef.MissionState.ACHIEVED );
		}

		m_Grid.repositionNow = true;
		m_Grid.Reposition();

		GuildMgr manager = AppMgr.getSceneBaseManager() as GuildMgr;
		manager.hideCircleLoading();

		m_popup = PopUpExplanatory.createPopUpExplanatory( manager.objNGUIRoot.transform );
		m_popup.setCloseDestoryWindow();
		// When more than one reward was claimed, the message starts with the count.
		if( m_resultList.Count > 1 ) {
			m_popup.setDataTextOnly( "確認",  m_resultList.Count.ToString() + "件のミッション達成報酬が\nプレゼントボックスへ送られました。" );
		} else {
			m_popup.setDataTextOnly( "確認", "ミッション達成報酬が\nプレゼントボックスへ送られました。" );
		}

		m_popup.openWindow();

		// The list is cleared so the next claim starts empty.
		m_resultList.Clear();
		return;
	}

	/// <summary>
	/// Orders rows by state first: CLEAR before PROGRESS, and PROGRESS before ACHIEVED. Rows in the
	/// same state are ordered by missionSortType ascending and then by missionID ascending, so two
	/// PROGRESS rows with sort type 1 and ids 7 and 5 put id 5 first.
	/// </summary>
	private int sortFunction( Transform _a, Transform _b ) {
		MissionItem temp;
		MissionDef.MissionData objectDataA;
		MissionDef.MissionData objectDataB;

		// A child whose name is not a key in m_MissionList compares as equal to anything.
		if( m_MissionList.TryGetValue( _a.gameObject.name, out temp ) ) {
			objectDataA = temp.getData();
		} else {
			return 0;
		}

		if( m_MissionList.TryGetValue( _b.gameObject.name, out temp ) ) {
			objectDataB = temp.getData();
		} else {
			return 0;
		}

		switch( objectDataA.missionClearState ) {
			case MissionDef.MissionState.PROGRESS:
				switch( objectDataB.missionClearState ) {
				case MissionDef.MissionState.ACHIEVED:
					return -1;
				case MissionDef.MissionState.CLEAR:
					return 1;
				default:
					break;
			}
				break;

			case MissionDef.MissionState.CLEAR:
				switch( objectDataB.missionClearState ) {
				case MissionDef.MissionState.PROGRESS:
				case MissionDef.MissionState.ACHIEVED:
						return -1;
				default:
					break;
				}
				break;

			case MissionDef.MissionState.ACHIEVED:
				switch( objectDataB.missionClearState ) {
				case MissionDef.MissionState.PROGRESS:
				case MissionDef.MissionState.CLEAR:
					return 1;
				default:
					break;
				}
				break;
		}

		if( objectDataA.missionSortType > objectDataB.missionSortType ) return 1;		// B を先に描画
		else if( objectDataA.missionSortType < objectDataB.missionSortType ) return -1; // A を先に描画

		if( objectDataA.missionID > objectDataB.missionID ) return 1;		// B を先に描画
		else if( objectDataA.missionID < objectDataB.missionID ) return -1; // A を先に描画
		else return 0;
	}

	/// <summary>
	/// Points the header's memory detail chart at the one from MissionMgr.rewardMemoryDetail and
	/// keeps it hidden.
	/// </summary>
	private void tapMenuBtn() {
		Header header = AppMgr.getSceneBaseManager().header;
		if( header.memoryDetailChart != null ) {
			header.memoryDetailChart = null;
		}

		header.memoryDetailChart = MissionMgr.rewardMemoryDetail.memoryStatus.getChart();
		header.memoryDetailChart.gameObject.SetActive( false );
	}

	/// <summary>
	/// Shows the guild top screen's reward icon when any row is still CLEAR, and hides it
	/// otherwise.
	/// </summary>
	private void updateGetIconView(){
		GuildMgr manager = AppMgr.getSceneBaseManager() as GuildMgr;
		foreach( MissionItem item in m_MissionList.Values ) {
			if( item.getState() == MissionDef.MissionState.CLEAR ) {
				manager.m_GuildTop.m_MissionRewardIconSprite.gameObject.SetActive( true );
				return;
			}
		}

		manager.m_GuildTop.m_MissionRewardIconSprite.gameObject.SetActive( false );
	}
}

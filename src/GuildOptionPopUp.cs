/*
 * Guild settings popup with one check button per school and a pair of auto-approval buttons.
 * setInfo builds the school buttons from the school master data and preselects the guild's current
 * school and approval mode. Taps only change local selections. closeBtn sends just the settings
 * that differ from the guild data to the server, and webCallBackOption refreshes the guild data
 * and the top screen from the reply before the popup shrinks away.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildOptionPopUp : MonoBehaviour {
	public TweenScale m_TweenScale;
	public UIGrid m_SchoolGrid;
	public UIScrollBar m_scrollBar;

	private List< GuildOptionBtn > m_SchoolBtnList = new List< GuildOptionBtn >();

	/// <summary>
	/// Selected school id; it stays 0 when no master entry matches the guild's current school.
	/// </summary>
	private int m_SchoolID;

	/// <summary>
	/// ALL_OFF is replaced by ON or OFF in setInfo; with ALL_OFF, closeBtn matches neither case and
	/// treats auto-approval as on.
	/// </summary>
	private GuildDef.OptionApprovalAutoType m_ApprovalAutoFlag = GuildDef.OptionApprovalAutoType.ALL_OFF;
	public UIButton m_ApprovalAutoOnBtn;
	public UIButton m_ApprovalAutoOffBtn;

	public static GuildOptionPopUp createInstance(Transform _parent) {
		string prefabPath = "Prefab/Guild/GuildOptionPopUp";
		
		GuildOptionPopUp popup = Instantiate( Resources.Load< GuildOptionPopUp >( prefabPath ) ) as GuildOptionPopUp;
		popup.transform.parent = _parent;
		popup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;
		return popup;
	}

	public void setInfo() {
		GuildMgr manager = AppMgr.getSceneBaseManager() as GuildMgr;

		foreach( KeyValuePair< int, MasterDataSchool > item in AppMgr.schoolMasterDataList ) {
			GuildOptionBtn btn = GuildOptionBtn.createInstance( m_SchoolGrid.transform );
			btn.setInfo( item.Value.name, false, GuildDef.OptionBtnType.POLITY, Color.gray );
			btn.setTapEvent( this.tapSchoolBtn );
			btn.m_BtnSprite.gameObject.name = item.Value.id.ToString();

			// Only the entry matching the guild's current school starts checked, and its id
			// becomes the initial selection.
			if( manager.m_GuildData.m_SchholID == item.Key ) {
				btn.setBtnActive( true );
				m_SchoolID = item.Key;
			}
			m_SchoolBtnList.Add( btn );
		}

		m_SchoolGrid.repositionNow = true;
		m_SchoolGrid.Reposition();

		if( manager.m_GuildData.m_IsAutoApproval ) {
			m_ApprovalAutoFlag = GuildDef.OptionApprovalAutoType.ON;
			m_ApprovalAutoOnBtn.normalSprite = "check_on";
			m_ApprovalAutoOffBtn.normalSprite = "check_off";
		} else {
			m_ApprovalAutoFlag = GuildDef.OptionApprovalAutoType.OFF;
			m_ApprovalAutoOnBtn.normalSprite = "check_off";
			m_ApprovalAutoOffBtn.normalSprite = "check_on";
		}
	}

	public void open() {
		this.gameObject.SetActive( true );

		m_TweenScale.onFinished.Clear();
		m_TweenScale.PlayForward();
	}
	
	public void closeBtn() {
		GuildMgr manager = AppMgr.getSceneBaseManager() as GuildMgr;

		bool isSetting = false;
		WWWForm form = new WWWForm();
		form.AddField( "guild_id", AppMgr.userData.m_GuildID );
		// guild_id is always sent, but each setting is added only when it changed. When nothing
		// changed, the popup closes without a request.
		if( manager.m_GuildData.m_SchholID != m_SchoolID ) {
			form.AddField( "school_id", m_SchoolID );
			isSetting = true;
		}

		bool isApprovalAuto = true;
		int approvalNum = 0;
		switch( m_ApprovalAutoFlag ) {
			case GuildDef.OptionApprovalAutoType.ON:
				isApprovalAuto = true;
				approvalNum = 1;
				break;

			case GuildDef.OptionApprovalAutoType.OFF:
				isApprovalAuto = false;
				approvalNum = 0;
				break;
		}

		if( manager.m_GuildData.m_IsAutoApproval != isApprovalAuto ) {
			// The local guild data is updated before the request is sent.
			manager.m_GuildData.m_IsAutoApproval = isApprovalAuto;
			form.AddField( "auto_confirm", approvalNum );
			isSetting = true;
		}

		if( isSetting ) {
			manager.openCircleLoading();
			manager.webClient = WebClient.GetComponent();
			manager.webClient.callWebApi( AppMgr.GetWebServerApiAddr() + "guild/setting", webCallBackOption, form );

		} else {
			this.close();
		}
	}

	public void close() {
		m_TweenScale.onFinished.Clear();
		EventDelegate.Add( m_TweenScale.onFinished, 
		                  delegate() {
			this.gameObject.SetActive( false );
		}
		);
		
		m_TweenScale.PlayReverse();
	}

	private void webCallBackOption( string text ) {
		var dic = MiniJSON.Json.Deserialize( text ) as Dictionary<string,object>;

		GuildMgr manager = AppMgr.getSceneBaseManager() as GuildMgr;
		// The reply refreshes both the stored guild data and the guild top screen before the popup
		// closes.
		manager.m_GuildData.setInfo( dic );
		manager.m_GuildTop.setInfo( dic );

		this.close();
		manager.hideCircleLoading();
	}
	
	public void tapApprovalBtn() {
		switch( m_ApprovalAutoFlag ) {
			case GuildDef.OptionApprovalAutoType.ON:
				m_ApprovalAutoFlag = GuildDef.OptionApprovalAutoType.OFF;
				m_ApprovalAutoOnBtn.normalSprite = "check_off";
				m_ApprovalAutoOffBtn.normalSprite = "check_on";
				break;
			
			case GuildDef.OptionApprovalAutoType.OFF:
				m_ApprovalAutoFlag = GuildDef.OptionApprovalAutoType.ON;
				m_ApprovalAutoOnBtn.normalSprite = "check_on";
				m_ApprovalAutoOffBtn.normalSprite = "check_off";
				break;
		}
	}

	public void tapSchoolBtn() {
		int selectSchoolID = int.Parse( UIButton.current.gameObject.name );
		// The id is turned into a list position by subtracting one, so school id 3 selects the
		// third button. This relies on buttons being added in id order starting at 1.
		int index = selectSchoolID - 1;
		
		GuildOptionBtn selectBtn = m_SchoolBtnList[ index ];
		// Tapping the school that is already selected changes nothing; otherwise every button is
		// cleared first, so exactly one stays checked.
		if( selectBtn.isBtnActive == false ) {
			foreach(GuildOptionBtn btn in m_SchoolBtnList) {
				btn.setBtnActive( false );
			}
			
			selectBtn.setBtnActive( true );
			m_SchoolID = selectSchoolID;
		}
	}
}

/*
 * Button for choosing the guild's school when the guild is first created. Pressing it asks for
 * confirmation in a popup. On OK it sends the school to the server, stores the returned guild id
 * in the user data, closes the first-time screens and loads the guild top screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildSchoolSelectBtn : MonoBehaviour {
	public ABSprite m_Sprite;
	public UILabel	m_SchoolLabel;
	
	private PopUpWindow m_ConfirmationPopUp;

	private MasterDataSchool m_schoolData = new MasterDataSchool();

	public static GuildSchoolSelectBtn createInstance(Transform _parent) {
		string prefabPath = "Prefab/Guild/GuildSchoolSelectBtn";
		
		GuildSchoolSelectBtn option = Instantiate( Resources.Load< GuildSchoolSelectBtn >( prefabPath ) ) as GuildSchoolSelectBtn;
		option.transform.parent = _parent;
		option.transform.localPosition = Vector3.zero;
		option.transform.localScale = Vector3.one;
		return option;
	}

	public void setInfo( MasterDataSchool _schoolData ) {
		m_schoolData = _schoolData;
		// The school id is padded to two digits, so id 3 gives "header_present_btn_03".
		m_Sprite.spriteName = "header_present_btn_" + _schoolData.id.ToString("d2");
		m_SchoolLabel.text = _schoolData.name;
	}

	public void pushBtn() {
		// The confirmation popup is created on the first press and reused after that.
		if( m_ConfirmationPopUp == null ) {
			m_ConfirmationPopUp = PopUpWindow.createInstance( AppMgr.getSceneBaseManager().objNGUIRoot.transform, 35 );
		}

		// SCHOOL_COLOR_LIST is indexed by the school id, and its text fills the first slot of the
		// confirmation message, with the school name in the second.
		string explanatory = GuildDef.SCHOOL_COLOR_LIST[ m_schoolData.id ];
		m_ConfirmationPopUp.m_ExplanatoryLabel.color = Color.white;
		m_ConfirmationPopUp.setText( "確認", string.Format( GuildDef.TEXT[17], explanatory, m_schoolData.name ) );
		m_ConfirmationPopUp.setBtnOkEvent( this.pushConfirmationOK );
		m_ConfirmationPopUp.open();
	}

	private void pushConfirmationOK() {
		GuildMgr manager = AppMgr.getSceneBaseManager() as GuildMgr;
		manager.openCircleLoading();

		WWWForm form = new WWWForm();
		form.AddField( "user_id", AppMgr.userData.userID );
		form.AddField( "school_id", m_schoolData.id );
		manager.webClient = WebClient.GetComponent();
		manager.webClient.callWebApi( AppMgr.GetWebServerApiAddr() + "guild/firstcreate", webCallBackPushBtn, form );
	}

	private void webCallBackPushBtn( string text ) {
		var dic = MiniJSON.Json.Deserialize( text ) as Dictionary<string,object>;

		GuildMgr manager = AppMgr.getSceneBaseManager() as GuildMgr;
		manager.openCircleLoading();

		manager.m_GuildFirstObj.SetActive( false );
		
		if( manager.m_GuildFirstSelectPopUp != null) {
			manager.m_GuildFirstSelectPopUp.close();
		}
		
		WWWForm form = new WWWForm();
		// The new guild id from the reply is stored before it is sent to guild/top, whose reply
		// goes to the manager's webCallBackInit.
		AppMgr.userData.m_GuildID = System.Convert.ToInt32(dic[ "guild_id" ]);
		form.AddField( "guild_id", AppMgr.userData.m_GuildID );
		manager.webClient = WebClient.GetComponent();
		manager.webClient.callWebApi( AppMgr.GetWebServerApiAddr() + "guild/top", manager.webCallBackInit, form );
	}
}

/*
 * Drives the guild search option panel, which offers three filters: a toggle list of ten rank
 * bands, a toggle list of schools, and a pair of auto-approval checkboxes. The school list is
 * built from GuildDef.SCHOOL_COLOR_LIST, keeping only schools found in
 * AppMgr.schoolMasterDataList. openWindow calls init, which builds the buttons once and resets
 * every selection each time the panel opens. The tap handlers then update m_RankTop, m_RankBootom,
 * m_schoolID and m_ApprovalAutoFlag. tapSearchBtn turns those fields into a form posted to
 * guild/search, and webCallBackSearch fills and opens the GuildMgr's search result window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// ギルドサーチパネル制御クラス.
/// </summary>
public class GuildSearchPanel : MonoBehaviour {

	#region parameter

	/// <summary>
	/// サーチオプションパネルの表示デプス.
	/// </summary>
	private const int PANEL_DEPTH = 16;

	public TweenPosition m_TweenPosition;				/// 表示アニメーション.
	public UIGrid m_RankGrid;			/// 表示条件グリッド.
	public UIScrollBar m_RankScrollBar;	/// スクロールバー.

	public UIGrid m_SchoolGrid;			/// 所属学部グリッド.
	public UIScrollBar m_SchoolScrollBar;	/// スクロールバー.
	public UIButton m_ApprovalAutoOnBtn;	/// 承認自動受託ボタン.
	public UIButton m_ApprovalAutoOffBtn;	/// 非承認自動受託ボタン.

	/// <summary>
	/// 0 means no school is chosen; otherwise it holds the id parsed from the tapped school
	/// button's object name.
	/// </summary>
	private int m_schoolID = 0;	/// 選択中の学部ID.
	private List<GuildOptionBtn> m_schoolBtnList		= new List<GuildOptionBtn>();	/// 学部ボタンリスト.
	private List<GuildOptionBtn> m_RankBtnList			= new List<GuildOptionBtn>();	/// ランクボタンリスト.
	/// <summary>
	/// Tri-state value: ON and OFF match the two checkboxes, and ALL_OFF means neither is checked,
	/// so no auto_confirm filter is sent. init replaces this initial ALL_OFF with ON.
	/// </summary>
	private GuildDef.OptionApprovalAutoType m_ApprovalAutoFlag = GuildDef.OptionApprovalAutoType.ALL_OFF;
	/// <summary>
	/// Rank bounds of the chosen band, both 0 while no band is selected; tapSearchBtn sends a rank
	/// range only while m_RankTop is above 0.
	/// </summary>
	private int m_RankTop = 0;
	private int m_RankBootom = 0;
	/// <summary>
	/// Static, so it is shared by every panel and overwritten by each createInstance call;
	/// closeWindow and webCallBackSearch read it.
	/// </summary>
	private static GuildMgr m_GuildMgr;		/// ギルドマネージャ.
	#endregion

	#region method
	/// <summary>
	/// Loads the panel prefab from Resources, parents it at zero offset and unit scale, and caches
	/// the scene's GuildMgr for later callbacks.
	/// </summary>
	public static GuildSearchPanel createInstance(Transform _parent)
	{
		string path								= "Prefab/Guild/GuildSearchPanel";
		GuildSearchPanel createObj				= Instantiate (Resources.Load<GuildSearchPanel>(path)) as GuildSearchPanel;
		createObj.transform.parent				= _parent;
		createObj.transform.localPosition		= Vector3.zero;
		createObj.transform.localScale			= Vector3.one;
		m_GuildMgr = (GuildMgr)AppMgr.getSceneBaseManager();

		return createObj;
	}

	private void init()
	{
		if (m_RankBtnList.Count <= 0)
		{
			for (int i = 0, endI = 9;  i <= endI; i++)
			{
				GuildOptionBtn set 	= GuildOptionBtn.createInstance(m_RankGrid.transform);
				// Builds the labels 1 ～ 10, 11 ～ 20 and so on up to 91 ～ 99. top is raised to at
				// least 1 and bottom capped at 99, and top is bumped by one after the first band
				// so bands never overlap; for example, i = 3 gives 31 ～ 40.
				int top 			= i * 10;
				if ( top <= 0 ) { top = 1;}
				int bottom			= (i + 1) * 10;
				if ( bottom > 99 ) { bottom = 99; }
				if ( i > 0 ) { top++; }
				string setLabel		= top.ToString() + " ～ " + bottom.ToString();

				set.setInfo(setLabel, false, GuildDef.OptionBtnType.POLITY, Color.white);
				set.setTapEvent(tapRankBtn);
				// The sprite's object name holds the band index, which tapRankBtn parses back
				// through UIButton.current to index m_RankBtnList.
				set.m_BtnSprite.gameObject.name		= i.ToString();
				m_RankBtnList.Add(set);
			}
		}

		//選択ランク初期化.
		m_RankTop = 0;
		m_RankBootom = 0;

		//リスト再配置.
		m_RankGrid.repositionNow = true;
		m_RankGrid.Reposition();

		//スクロールバー初期化.
		m_RankScrollBar.value	= 0.0f;

		//-------------------------------------

		if (m_schoolBtnList.Count <= 0)
		{
			// Buttons are added only for listed schools present in the master data, in list order;
			// tapSchoolBtn counts in that same order.
			foreach(KeyValuePair<int, string> values in GuildDef.SCHOOL_COLOR_LIST) 
			{
				if (AppMgr.schoolMasterDataList.ContainsKey(values.Key))
				{
					MasterDataSchool school			= AppMgr.schoolMasterDataList[values.Key];
					GuildOptionBtn set 				= GuildOptionBtn.createInstance(m_SchoolGrid.transform);

					set.setInfo(school.name, false, GuildDef.OptionBtnType.POLITY, Color.white);
					set.setTapEvent(tapSchoolBtn);
					set.m_BtnSprite.gameObject.name	= school.id.ToString();
					// Prefixes the school name with this school's SCHOOL_COLOR_LIST value in
					// square brackets.
					set.m_TitleLabel.text = "[" + values.Value + "]" + set.m_TitleLabel.text;
					set.setBtnActive(false);
					m_schoolBtnList.Add(set);
				}
			}
		}
		else
		{
			// On a later opening the existing school buttons are kept and only deselected.
			foreach (GuildOptionBtn set in m_schoolBtnList)
			{
				set.setBtnActive(false);
			}
		}

		//選択学部初期化.
		m_schoolID = 0;

		//リスト再配置.
		m_SchoolGrid.repositionNow = true;
		m_SchoolGrid.Reposition();

		//スクロールバー初期化.
		m_SchoolScrollBar.value	= 0.0f;
		// Every opening starts with the ON box checked and the OFF box cleared.
		m_ApprovalAutoFlag = GuildDef.OptionApprovalAutoType.ON;
		m_ApprovalAutoOnBtn.normalSprite = "check_on";
		m_ApprovalAutoOffBtn.normalSprite = "check_off";
		//-------------------------------------
	}

	/// <summary>
	/// 表示.
	/// </summary>
	public void openWindow()
	{
		m_TweenPosition.gameObject.SetActive(true);
		init();
		// Clearing onFinished keeps a hide callback left by closeWindow from firing when the
		// opening tween ends.
		m_TweenPosition.onFinished.Clear();
		m_TweenPosition.PlayForward();
	}
	
	/// <summary>
	/// 非表示.
	/// </summary>
	public void closeWindow()
	{
		// The callback is attached before the reverse play, so deactivation and the menu depth
		// reset run only once the closing tween has finished.
		m_TweenPosition.onFinished.Clear();
		//フォーカスを戻す処理はここから呼ぶ.
		m_TweenPosition.onFinished.Add(new EventDelegate( () =>
		                                                  {
			m_TweenPosition.gameObject.SetActive(false);
			m_GuildMgr.m_GuildTop.setGuildMenuPopupDepthDefault();
		}));
		m_TweenPosition.PlayReverse();
	}

	/// <summary>
	/// ランクボタンタップ処理.
	/// </summary>
	public void tapRankBtn()
	{
		bool select				= false;
		// Reads back the band index that init wrote into the button's object name.
		int type				= int.Parse(UIButton.current.gameObject.name);
		GuildOptionBtn set		= m_RankBtnList[type];

		if (set.isBtnActive)
		{
			m_RankBootom = 0;
			m_RankTop = 0;
		}
		else
		{
			// Band 3 gives m_RankBootom 31 and m_RankTop 40, band 0 gives 0 and 10, and band 9
			// gives 91 and 100; tapSearchBtn later turns 0 into 1 and 100 into 99.
			m_RankBootom = type * 10;
			m_RankTop = m_RankBootom + 10;
			//1～10を表示するため制御(ここを入れ替えると表示がくずれます)
			if ( type > 0 ) { m_RankBootom++; }
		}
		// The new state is captured before every button is cleared. As a result, tapping the
		// selected band deselects it, while tapping another band moves the single selection there.
		select = !set.isBtnActive;
		set.setBtnActive(!set.isBtnActive);

		//一旦全ボタン非選択.
		foreach (GuildOptionBtn all in m_RankBtnList)
		{
			all.setBtnActive(false);
		}

		//トグル動作で管理.
		if (select)
		{
			set.setBtnActive(true);
		}
	}

	/// <summary>
	/// 学部ボタンタップ処理.
	/// </summary>
	public void tapSchoolBtn()
	{
		int type				= int.Parse(UIButton.current.gameObject.name);
		int cnt					= 0;

		// The button index is the position of the id in SCHOOL_COLOR_LIST, counting only
		// schools that exist in the master data, as init does for m_schoolBtnList.
		foreach (KeyValuePair<int, string> res in GuildDef.SCHOOL_COLOR_LIST) 
		{
			if (res.Key == type)
			{
				break;
			}
			if (AppMgr.schoolMasterDataList.ContainsKey(res.Key))
			{
				cnt++;
			}
		}

		// Tapping the selected school clears m_schoolID; otherwise the tapped id is stored. The
		// button is re-activated afterwards only while an id is held, which gives single-choice
		// toggling.
		GuildOptionBtn set		= m_schoolBtnList[cnt];

		if (set.isBtnActive)
		{
			m_schoolID = 0;
		}
		else
		{
			m_schoolID = type;
		}
		
		set.setBtnActive(!set.isBtnActive);

		//一旦全ボタン非選択.
		foreach (GuildOptionBtn all in m_schoolBtnList)
		{
			all.setBtnActive(false);
		}
		
		//トグル動作で管理.
		if (m_schoolID > 0)
		{
			set.setBtnActive(true);
		}
	}

	/// <summary>
	/// 承認自動受託ボタンタップ.
	/// </summary>
	public void tapApprovalOnBtn()
	{
		// Tapping the checked ON box clears the flag to ALL_OFF. Tapping it from OFF or ALL_OFF
		// checks ON and unchecks OFF, so at most one box is ever checked.
		switch (m_ApprovalAutoFlag)
		{
			case GuildDef.OptionApprovalAutoType.ON:
			m_ApprovalAutoFlag = GuildDef.OptionApprovalAutoType.ALL_OFF;
			m_ApprovalAutoOnBtn.normalSprite = "check_off";
			break;
			case GuildDef.OptionApprovalAutoType.OFF:
			case GuildDef.OptionApprovalAutoType.ALL_OFF:
			m_ApprovalAutoFlag = GuildDef.OptionApprovalAutoType.ON;
			m_ApprovalAutoOnBtn.normalSprite = "check_on";
			m_ApprovalAutoOffBtn.normalSprite = "check_off";
			break;
		}
	}

	/// <summary>
	/// 非承認自動受託ボタンタップ.
	/// </summary>
	public void tapApprovalOffBtn()
	{
		// Mirror of tapApprovalOnBtn for the OFF box.
		switch (m_ApprovalAutoFlag)
		{
			case GuildDef.OptionApprovalAutoType.OFF:
			m_ApprovalAutoFlag = GuildDef.OptionApprovalAutoType.ALL_OFF;
			m_ApprovalAutoOffBtn.normalSprite = "check_off";
			break;
			case GuildDef.OptionApprovalAutoType.ON:
			case GuildDef.OptionApprovalAutoType.ALL_OFF:
			m_ApprovalAutoFlag = GuildDef.OptionApprovalAutoType.OFF;
			m_ApprovalAutoOffBtn.normalSprite = "check_on";
			m_ApprovalAutoOnBtn.normalSprite = "check_off";
			break;
		}
	}

	/// <summary>
	/// 検索ボタンタップ検索ボタンを押した時サーバーへ送信.
	/// </summary>
	public void tapSearchBtn()
	{
		GuildMgr manager 				= (GuildMgr)AppMgr.getSceneBaseManager();
		bool search						= false;
		WWWForm form 					= new WWWForm();
		
		//ランクちぇっく.
		if (m_RankTop > 0)
		{
			// Band 9 yields 100, which is sent as 99, the highest rank shown in the labels.
			if (m_RankTop > 99)
			{
				m_RankTop = 99;
			}
			form.AddField("rank_top", m_RankTop);

			// Band 0 yields a lower bound of 0, which is sent as 1.
			if (m_RankBootom <= 0)
			{
				m_RankBootom = 1;
			}
			form.AddField("rank_bottom", m_RankBootom);
			search = true;

		}

		if (m_schoolID > 0)
		{
			form.AddField("school_id", m_schoolID);
			search = true;
		}

		// ALL_OFF adds no auto_confirm field and does not by itself allow a search.
		switch (m_ApprovalAutoFlag)
		{
			case GuildDef.OptionApprovalAutoType.ON:
			form.AddField("auto_confirm", 1);
			search = true;
			break;
			case GuildDef.OptionApprovalAutoType.OFF:
			form.AddField("auto_confirm", 0);
			search = true;
			break;
		}
		// At least one condition is required; with none, a popup showing GuildDef.TEXT[0] appears
		// instead of a request.
		if (search)
		{
			// The loading indicator opened here is hidden at the end of webCallBackSearch.
			manager.openCircleLoading(0.502f);
			//Webクライアントを取得.
			manager.webClient = WebClient.GetComponent();
			//アドレスへ接続.
			manager.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "guild/search", webCallBackSearch, form);

		}
		else
		{
			//メッセージ出す.
			PopUpExplanatory createObj = PopUpExplanatory.createPopUpExplanatory(manager.objNGUIRoot.transform);
			createObj.setCloseDestoryWindow();
			createObj.setDataTextOnly("確認", GuildDef.TEXT[0]);
			createObj.setPanelDepth(PANEL_DEPTH);
			createObj.openWindow();

		}
	}

	/// <summary>
	/// 検索レスポンス.
	/// </summary>
	/// <param name="text">引数のテキスト.</param>
	private void webCallBackSearch(string text)
	{
		//サーバーのレスポンスをデシリアライズ.
		var ret1 = Json.Deserialize(text) as Dictionary<string, object>;
		//ギルドマネージャ取得.
		var guildMgr = m_GuildMgr;
		// Switches the manager to the result scene before the result window is filled.
		guildMgr.setSceneID(GuildDef.SceneID.SEARCH_RESULT);

		//取得したレスポンスを子に流す.
		if(ret1.ContainsKey("list") != false)
		{
			//アイコンを生成.
			guildMgr.m_GuildSearchResultWindow.createIcon((IList)ret1["list"]);
		}

		// The joined-guild banner starts hidden and is shown only when the response carries a
		// non-empty now_join_guild_name.
		guildMgr.m_GuildSearchResultWindow.m_RequestObj.SetActive(false);
		if(ret1.ContainsKey("now_join_guild_name") != false)
		{
			string guildName = System.Convert.ToString(ret1["now_join_guild_name"]);
			if (guildName != string.Empty)
			{
				guildMgr.m_GuildSearchResultWindow.m_RequestGuildNameLabel.text = string.Format(GuildDef.REQUEST_FORMAT, guildName);
				// Sizes the background sprite to the label width plus 30 so that it fits the
				// formatted guild name.
				guildMgr.m_GuildSearchResultWindow.m_RequestBGSprite.width = guildMgr.m_GuildSearchResultWindow.m_RequestGuildNameLabel.width + 30;

				guildMgr.m_GuildSearchResultWindow.m_RequestObj.SetActive(true);
			}
		}
		/** リザルト画面表示 */
		guildMgr.m_GuildSearchResultWindow.openWindow();
		guildMgr.hideCircleLoading();
	}

	#endregion
}

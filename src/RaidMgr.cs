/*
 * Runs the raid top screen as a small state machine over SCENE_TYPE, and uses m_PreSceneType to
 * decide where the back key returns. Start requests the raid top data, and webCallBackTop hands
 * the reply to the battle window and the details popup. exeFadeInEnd then wires the header once
 * the fade-in finishes. Every screen change goes through changeSceneType, which closes overlays
 * that don't belong to the new state and sets the header title. The present box is the exception:
 * it is layered on top without changeSceneType, and tapBackKey unwinds it. The static
 * createFullScreenPanel lets other components open a memory detail window and move this screen
 * into MEMORY_DETAIL.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class RaidMgr : SceneMgr{

	public enum SCENE_TYPE : int{
		TOP = 0,
		DETAIL,
		REWARD,
		MEMORY_DETAIL,
		MEMORY_SELECT,
		PRESENT_BOX,
	}

	public SCENE_TYPE m_PreSceneType = SCENE_TYPE.TOP;
	public SCENE_TYPE m_SceneType = SCENE_TYPE.TOP;
	private SCENE_TYPE m_PresentPreSceneType = SCENE_TYPE.TOP;

	public RaidBattleWindow		m_BattleWindow;
	public static MemoryListDetail m_DetailWindow = null;
	public RaidDetailsPopup m_DetailPopup;
	private RaidGameResultList m_GameResultList;
	public ABSprite m_GetRewardSpite;

	/// <summary>
	/// Indexed by (int)SCENE_TYPE in changeSceneType, so the order must follow the enum's six
	/// values. Entry 0 is overwritten with the event name in exeFadeInEnd.
	/// </summary>
	public string[] hederTitle = { string.Empty, "激闘詳細", "報酬受け取り", "メモリー詳細", "メモリー選択", "プレゼント", };

	private string m_EventName;

	/// <summary>
	/// Static so that createFullScreenPanel, which has no RaidMgr instance, can switch the live
	/// raid screen into MEMORY_DETAIL.
	/// </summary>
	public static EventDelegate.Callback m_DetailOpenCb = null;

	protected override void Start(){
		base.Start();

		m_DetailOpenCb = () => {
			changeSceneType(SCENE_TYPE.MEMORY_DETAIL);
		};

		WWWForm form = new WWWForm();
		WebClient webClient= WebClient.GetComponent();
		// get_prize_list=1 is sent with the raid/top request, and the reply is handled by
		// webCallBackTop.
		form.AddField("get_prize_list", 1);
		webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "raid/top", webCallBackTop, form);
	}

	public void webCallBackTop(string _text){
		Dictionary<string, object> dic = Json.Deserialize(_text) as Dictionary<string, object>;

		m_BattleWindow.setData(dic);
		m_DetailPopup.setData(dic);

		// Kept so exeFadeInEnd can use it as the back-key label and as the TOP title.
		m_EventName = System.Convert.ToString(dic["event_name"]);
		isNextLoading = false;
	}

	protected override IEnumerator exeFadeInEnd()
	{
		header.setBackKey(tapBackKey, m_EventName);
		// Gives the TOP state the event name as its header title from here on.
		hederTitle[0] = m_EventName;
		EventDelegate.Set(header.presentBtn.onClick, pushPresentBoxBtn);
		header.presentBox.NoPresentPopUpCloseEvent = presentNoPopupCloseEvent;
		m_BattleWindow.m_SceneLoaded = true;

		var atlasAssetList = Utility.packageAtlasData("AtlasBattle");
		// Each atlas is requested with a null callback, so nothing here waits for the downloads.
		foreach (var atlasAsset in atlasAssetList)
		{
			AssetLoader.Instance.Download<UIAtlas>(atlasAsset.bundleName, atlasAsset.name, null);
		}

		yield return StartCoroutine(base.exeFadeInEnd());
		yield return 0;
	}

	public void tapDetailButton(){
		changeSceneType(SCENE_TYPE.DETAIL);
	}

	public void tapRewardButton(){
		changeSceneType(SCENE_TYPE.REWARD);
	}

	public void tapMemoryImage(){
		changeSceneType(SCENE_TYPE.MEMORY_SELECT);
	}

	public void backTopScene(){
		changeSceneType(SCENE_TYPE.TOP);
	}

	void Update(){

	}

	private void changeSceneType(SCENE_TYPE type){
		// The previous state is recorded before anything else, because the DETAIL case and
		// tapBackKey read it.
		m_PreSceneType = m_SceneType;
		m_SceneType = type;

		// The details popup stays open across DETAIL and MEMORY_DETAIL, so a memory detail opened
		// from it returns to the same popup.
		if (m_DetailPopup.isShow && type != SCENE_TYPE.DETAIL && type != SCENE_TYPE.MEMORY_DETAIL) {
			m_DetailPopup.Hide(null);
		}

		if (m_GameResultList != null && type != SCENE_TYPE.REWARD) {
			m_GameResultList.Hide (
				delegate() {
					m_GetRewardSpite.gameObject.SetActive(m_GameResultList.GetRewardNum() > 0);
					GameObject.Destroy (m_GameResultList.gameObject);
					m_GameResultList = null;
				}
			);
		}

		switch (type) {
		case SCENE_TYPE.REWARD:
			if (!m_GameResultList) {
				m_GameResultList = RaidGameResultList.Create (UIRoot.list [0].transform, Vector3.one);
				m_GameResultList.Show ();
			}
			break;

		case SCENE_TYPE.DETAIL:
			// Coming back from MEMORY_DETAIL, the popup was never hidden, so showing it again is
			// skipped.
			if (m_PreSceneType != SCENE_TYPE.MEMORY_DETAIL) {
				m_DetailPopup.Show ();
			}
			break;

		case SCENE_TYPE.MEMORY_DETAIL:
			break;

		case SCENE_TYPE.MEMORY_SELECT:
			header.collideEnableAll (true);
			break;

		case SCENE_TYPE.TOP:
			header.collideEnableAll (false);
			break;
		}

		header.startBackKey (hederTitle [(int)type]);
	}

	public void tapBackKey(){
		switch (m_SceneType) {
		case SCENE_TYPE.TOP:
			backScene (true);
			break;
		case SCENE_TYPE.DETAIL:
			changeSceneType (SCENE_TYPE.TOP);
			break;
		case SCENE_TYPE.REWARD:
			changeSceneType (SCENE_TYPE.TOP);
			break;

		case SCENE_TYPE.PRESENT_BOX:
			// Worked trace for TOP → DETAIL → present box → back. Here m_PreSceneType is DETAIL
			// and m_PresentPreSceneType is TOP. changeSceneType(DETAIL) re-shows the popup, and
			// the next line resets m_PreSceneType to TOP, so a further back from DETAIL still
			// reaches TOP.
			m_SceneType = m_PreSceneType;
			changeSceneType(m_SceneType);
			m_PreSceneType = m_PresentPreSceneType;
			header.hideExplanatory ();
			break;
			
		case SCENE_TYPE.MEMORY_DETAIL:
			// Clears the selected icon's open flag before the static detail window is destroyed.
			// changeSceneType(m_PreSceneType) then returns to DETAIL or MEMORY_SELECT, whichever
			// opened it.
			if(m_BattleWindow.m_MemorySelect.m_selectMemoryIcon != null){
				m_BattleWindow.m_MemorySelect.m_selectMemoryIcon.m_detailOpen = false;
			}

			GameObject.Destroy(m_DetailWindow.gameObject);
			header.collideEnableAll(false);
			changeSceneType(m_PreSceneType);
			break;

		case SCENE_TYPE.MEMORY_SELECT:
			changeSceneType(SCENE_TYPE.TOP);
			m_BattleWindow.m_MemorySelect.Hide(null);
			m_BattleWindow.m_MemorySelect.m_MemorySetConfWindow.backWindow ();
			m_BattleWindow.m_MemorySelect.m_CharaSelect.Hide(null);
			break;
		}

	}

	private void closePopUp(){
		header.collideEnableAll (false, true);
	}

	private void pushPresentBoxBtn(){
		// Bypasses changeSceneType, so popups and result lists stay open beneath the present box.
		header.startBackKey ("プレゼント");
		header.presentBox.openWindow ();
		// Saves two levels of history: the older previous state is stashed so the PRESENT_BOX back
		// path can restore both levels.
		m_PresentPreSceneType = m_PreSceneType;
		m_PreSceneType = m_SceneType;
		m_SceneType = SCENE_TYPE.PRESENT_BOX;
	}

	private void presentNoPopupCloseEvent(){
		header.presentBox.updateBalloon ();
		header.presentBox.closePresnetWindow ();
		header.startBackKey (string.Empty);
		header.setExplanatory (string.Empty);
		// The scene type is still PRESENT_BOX at this point, so tapBackKey takes the restore path.
		tapBackKey ();
	}


	private void longTapCharaIcon(){

	}

	/// <summary>
	/// Works through whatever scene manager is current rather than a RaidMgr instance. It runs
	/// m_DetailOpenCb, if set, to move the raid screen into MEMORY_DETAIL. Any earlier detail
	/// window is replaced.
	/// </summary>
	public static void createFullScreenPanel(MemoryData _data, bool _fullScreen)
	{
		SceneMgr mgr = AppMgr.getSceneBaseManager();
		Header headerObj = mgr.header;

		headerObj.collideEnableAll(true);

		if (m_DetailOpenCb != null)
			m_DetailOpenCb();

		if (m_DetailWindow != null)
			GameObject.Destroy(m_DetailWindow.gameObject);

		m_DetailWindow = MemoryListDetail.createInstance(mgr.objNGUIRoot.transform, MemoryDef.DETAIL_WINDOW_CREATE_POSITION, _fullScreen);
		m_DetailWindow.gameObject.SetActive(true);
		m_DetailWindow.setDetailData(_data, false, false, true);
		m_DetailWindow.openWindow();
		// The fixed depths 13, 14 and 15 stack the panel, the marquee and the full texture in that
		// order.
		m_DetailWindow.panel.depth = 13;
		m_DetailWindow.marqueePanel.depth = 14;
		if (m_DetailWindow.memoryFullTexture != null &&
			m_DetailWindow.memoryFullTexture.GetComponent<UIPanel>())
			m_DetailWindow.memoryFullTexture.GetComponent<UIPanel>().depth = 15;

		Transform bg = m_DetailWindow.transform.FindChild("BG");
		if (bg != null)
			bg.gameObject.SetActive(true);
	}
}

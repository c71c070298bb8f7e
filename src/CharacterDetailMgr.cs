/*
 * Runs a character detail screen. On start it waits for background art, looks up the character
 * chosen by AppMgr.charaDetailID, and builds the list of memories set on that character. It then
 * wires the header buttons and loads either a Live2D model or a standing texture. The sceneType
 * field tracks which sub-view is showing, and preSceneType keeps one step of history. Tap handlers
 * move forward through the sub-views and backKey moves back, each time refreshing the header title
 * and explanatory text from tables indexed by sceneType. Equipment edits and slot unlocks go to
 * the web API, whose callbacks refresh the windows or local counts.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class CharacterDetailMgr : SceneMgr {
	/// <summary>
	/// Character being shown, resolved in initCorutine; it stays null until then, and most handlers
	/// dereference it.
	/// </summary>
	CharaData charaData;
	public CharacterDetailWindow charaWindow;
	CharacterMemorySelect memorySelectWindow;
	TweenPosition mainWindowTween;
	TweenPosition memorySelectWindowTween;
	
	/// <summary>
	/// Current sub-view; it is cast to int to index the title and explanatory text arrays, so each
	/// value used needs an entry in both. Start reads it before anything assigns it, so the default
	/// value picks the first header text.
	/// </summary>
	CharacterDetailDef.CharacterDetailSceneType sceneType;
	/// <summary>
	/// Holds only one level of history; PRESENT_BOX closing copies it straight back into sceneType.
	/// </summary>
	CharacterDetailDef.CharacterDetailSceneType preSceneType;

	/// <summary>
	/// Null when the character's position is SP (a texture is shown instead) or before loading
	/// finishes; show and hide code checks it to choose between this object and charaTexture.
	/// </summary>
	GameObject live2DCharacterObj;                                           
	LAppModel live2dModel;

	public MemoryListDetail memoryDetail;

	public UITexture charaTexture;


	public StatusChangeButton statusChangeButton;
	public ConfirmationWindow memoryConfWindow;
	/// <summary>
	/// Memories with any of their six set-character ids equal to this character's master id;
	/// rebuilt by CreateMemoryDataList.
	/// </summary>
	public List<MemoryData> charaMemoryDataList = new List<MemoryData>();

	public UIPanel renderPanel;
	/// <summary>
	/// renderPanel's active state from before the present box opened, restored when it closes.
	/// </summary>
	bool isRenderPanelPreActive;
	GameObject camera3D; //プレゼントボックス時は3Dカメラを無効化したい(非アクティブ化しても問題無いけど。多分）

    /// <summary>
    /// Last equipment slot tapped, with lastTapType; UpdateIcons replays it to reopen the same
    /// selection.
    /// </summary>
    int lastTapId;
	CharacterEquipmentIconDef.EquipementType lastTapType;

	private PopUpIconList popupEquipmentRelease;
	/// <summary>
	/// Set while a slot unlock animation plays; tapBtn ignores taps until the animation callback
	/// clears it.
	/// </summary>
	public bool equipmentReleaseAnimationFlag = false;

	/// <summary>
	/// True while memoryDetail is open from either tap handler; tapIcon refuses to act while it is
	/// set.
	/// </summary>
	[HideInInspector]
	public bool isOpenMemoryDetailWindow = false;

    protected override void Start(){
		base.Start();
		// The loading circle stays up until initCorutine hides it on either its success or failure
		// path.
		openCircleLoading( 0.502f );
		header.setBackKey( backKey, CharacterDetailDef.CHARACTERDETAIL_TITLE_TXT[(int)sceneType] );
		header.setExplanatory( CharacterDetailDef.CHARACTERDETAIL_EXPLANATORY_TXT[(int)sceneType] );
		charaWindow = objNGUIRoot.transform.FindChild( "CharacterDetailWindow" ).GetComponent<CharacterDetailWindow>();
		mainWindowTween = charaWindow.transform.GetComponent<TweenPosition>();
		memorySelectWindow = objNGUIRoot.transform.FindChild( "MemorySelect" ).GetComponent<CharacterMemorySelect>();
		memorySelectWindowTween = memorySelectWindow.transform.FindChild( "MemorySelectWindow" ).GetComponent<TweenPosition>();
        
		// One detail window is created here and reused by both tapMemoryEquipmentIcon and
		// tapMemoryIcon.
		memoryDetail = MemoryListDetail.createInstance( objNGUIRoot.transform, MemoryDef.DETAIL_WINDOW_CREATE_POSITION, true );
        
        StartCoroutine( initCorutine() );

    }

	/// <summary>
	/// Refills the list from every loaded memory. Because the six slot ids are OR-ed together, a
	/// memory is added once even if several slots match. calcTotalPower runs on each matching
	/// memory so its total is current when the list is used.
	/// </summary>
	private void CreateMemoryDataList(){
		charaMemoryDataList.Clear();
		charaMemoryDataList.Sort( CharacterDetailWindow.SortEquipmentMemory );
		foreach( MemoryData memoryData in AppMgr.memoryDataList.Values ) {
			if( memoryData.setCharaId1 == charaData.masterCharaId ||
				memoryData.setCharaId2 == charaData.masterCharaId ||
				memoryData.setCharaId3 == charaData.masterCharaId ||
				memoryData.setCharaId4 == charaData.masterCharaId ||
				memoryData.setCharaId5 == charaData.masterCharaId ||
				memoryData.setCharaId6 == charaData.masterCharaId ){
				ASSET assetData = new ASSET();
				assetData = Utility.packageMemoryIconAssetData( AssetBundleDef.BundleNameType.MEMORY_S, memoryData );
				memoryData.memoryStatus.calcTotalPower();

				charaMemoryDataList.Add( memoryData );
			}
		}
	}

    private IEnumerator initCorutine(){
		//砂漠画像ロード待ち
		while( !ABSprite.isDisplayComp() ){
			// Polls once per frame until the background sprite reports it is displayed.
			yield return 0;
		}
		charaData = null;
		// On lookup failure it reports the error, clears the loading state and stops, so no window
		// is initialized and no header callback is wired.
		if( !AppMgr.charaDataList.TryGetValue( AppMgr.charaDetailID, out charaData ) ){
			StartCoroutine( AppMgr.SetError( "CharacterData get failed... characterDetailID:" + AppMgr.charaDetailID, SurfDef.ErrorType.NULL ) );
			isNextLoading = false;
			hideCircleLoading();
			yield break;
		}
		CreateMemoryDataList();
        
		// The memory list is built before both windows are initialized with this manager.
		charaWindow.initOrganizeScene( this, charaData );
		memorySelectWindow.initOrganizeScene( this, charaData );

		//ヘッダーのコールバック
		EventDelegate.Add( header.menuBtn.onClick, tapMenuBtn );
		EventDelegate.Add( header.recoverAPBtn.onClick, tapMenuBtn );
		EventDelegate.Add( header.TicketBtn.onClick, tapMenuBtn );

		EventDelegate.Add( header.closeBtn.onClick, tapMenuCloseBtn );
		EventDelegate.Add( header.recoverOKBtn.onClick, tapMenuCloseBtn );
		EventDelegate.Add( header.recoverNGBtn.onClick, tapMenuCloseBtn );
		EventDelegate.Add( header.recoverMAXBtn.onClick, tapMenuCloseBtn );
		EventDelegate.Add( header.apResultBtn.onClick, tapMenuCloseBtn );

		// Model loading is not awaited, so the loading circle is hidden below before the character
		// may appear.
		StartCoroutine( CreateLive2D() );

		charaWindow.getChartChart().progressStart();
		charaWindow.getChartChartChara().progressStart();

		// Looked up by name, so camera3D is null if no object named "3DCamera" exists.
		camera3D = GameObject.Find("3DCamera");

		// Set replaces any handlers already on the present button instead of adding one more.
		EventDelegate.Set(header.presentBtn.onClick, pushPresentBoxBtn);
		header.presentBox.NoPresentPopUpCloseEvent = presentNoPopupCloseEvent;

		isNextLoading = false;
		hideCircleLoading();

		yield return 0;
	}

	public IEnumerator CreateLive2D(){
		// SP characters get the static standing texture; the others hide that texture, switch
		// Live2D to 2D touch mode and load the model bundle.
		BattleDef.CharaPos position = this.charaData.position;
		if( position == BattleDef.CharaPos.SP ){
			//通常立ち絵を表示
			yield return StartCoroutine( this.loadCharaTexture() );

			yield break;
		}

		this.charaTexture.gameObject.SetActive( false );

		//レンダーテクスチャを有効にする
		LAppLive2DManager.Instance.SetTouchMode2D( true );

		ASSET live2DAssetData = new ASSET();
		live2DAssetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.LIVE_2D, charaData.GetLive2DAssetName());
		yield return StartCoroutine( CreateLive2D( live2DAssetData, charaData.masterCharaId.ToString()) );
        
	}
	
	IEnumerator loadCharaTexture(){
		ASSET assetData = new ASSET();
		// The bundle name is the master id padded to three digits, e.g. id 7 gives "007".
		assetData = Utility.packageAssetData( AssetBundleDef.BundleNameType.CHARA_STAND, this.charaData.masterCharaId.ToString( "d3" ) );
		yield return StartCoroutine( Utility.texture2DSetUITexture( charaTexture, assetData, true, true ) );
		// If no texture arrived, the bundle is unloaded and the load restarts on AssetLoader's
		// coroutine runner. This repeats on every failure with no limit, and the caller does not
		// wait for the retry.
		if( charaTexture.mainTexture == null ){
			AssetBundleManager.UnloadAssetBundle( assetData.bundleName );
			AssetLoader.Instance.StartCoroutine( loadCharaTexture() );
		}
	}

	/// <summary>
	/// Downloads the Live2D prefab and, in the callback, replaces any existing model so only one
	/// instance lives at a time.
	/// </summary>
	IEnumerator CreateLive2D(ASSET _assetData, string ObjName = "") {
		Object live2DObj = null;
		yield return AssetLoader.Instance.DownloadCoroutine<Object>(
			_assetData.bundleName,
			_assetData.name,
			delegate (Object temp) {
				if(temp != null){
					live2DObj = temp;
					
					if(this.live2DCharacterObj != null){
						GameObject.Destroy(this.live2DCharacterObj);
					}
					this.live2DCharacterObj = Instantiate(live2DObj) as GameObject;
					this.live2DCharacterObj.transform.localPosition = CharacterDetailDef.LIVE2D_POS;
					this.live2DCharacterObj.transform.localScale = CharacterDetailDef.LIVE2D_SCALE;
					// When the first UIRoot fits width, the alternate IPX position and scale
					// override the defaults set just above.
					if (UIRoot.list[0].fitWidth) {
						this.live2DCharacterObj.transform.localPosition = CharacterDetailDef.LIVE2D_POS_IPX;
						this.live2DCharacterObj.transform.localScale = CharacterDetailDef.LIVE2D_SCALE_IPX;
					}
					this.live2DCharacterObj.name = ObjName;
					// The model renders with the UI/Default shader so it draws through the UI
					// setup.
					this.live2DCharacterObj.GetComponent<Renderer>().material.shader = Shader.Find ("UI/Default");
					
					live2dModel = this.live2DCharacterObj.GetComponent<LAppModelProxy>().GetModel();
				}
				else {
					// A null result unloads the bundle and retries the whole download on
					// AssetLoader's runner.
					AssetBundleManager.UnloadAssetBundle( _assetData.bundleName );
					AssetLoader.Instance.StartCoroutine( CreateLive2D( _assetData ) );
				}
			});
		
		yield return 0;
	}

	

	/// <summary>
	/// 装備変更処理
	/// </summary>
	public void equipMemory(){
		// Sends the full slot layout. main_memory_id is MemoryIDList[0], or 0 when the list is
		// empty. sub_memory_id1 to sub_memory_id(memoryEquipmentCount-1) each get the list entry
		// or 0 when the list is shorter. For example, memoryEquipmentCount 3 and list [10, 20]
		// send main 10, sub1 20, sub2 0. The reply goes to webBackEquipSubmit, which hides the
		// loading circle.
		openCircleLoading( 0.502f );
		WWWForm webForm = new WWWForm();
		webForm.AddField( "user_chara_id", charaData.userCharaId );
		if( charaData.MemoryIDList.Count != 0 ){
			webForm.AddField( "main_memory_id", charaData.MemoryIDList[0] );
		}else{
			webForm.AddField( "main_memory_id", 0 );
		}
        
		for( int i = 1; i < charaData.memoryEquipmentCount; i++ ){
			if( i < charaData.MemoryIDList.Count ){
				if( charaData.MemoryIDList[i] != 0 ){
					webForm.AddField( "sub_memory_id" + i, charaData.MemoryIDList[i] );
				}else{
					webForm.AddField( "sub_memory_id" + i, 0 );
				}
			}else{
				webForm.AddField( "sub_memory_id" + i, 0 );
			}
		}

		// With no dress memory, 0 is sent for the dress slot.
		if( charaData.DressMemory != null ){
			webForm.AddField("dress_memory_id", charaData.DressMemory.userMemoryID );
		}else{
			webForm.AddField("dress_memory_id", 0 );
		}

		webClient.callWebApi( AppMgr.GetWebServerApiAddr() + "character/edit", webBackEquipSubmit, webForm );
	}
	
	protected override IEnumerator exeFadeInEnd(){
		//カードチェックのON、OFFはボタン切り替え終了後に実施
		if(statusChangeButton){
			statusChangeButton.TapChangeButton(true);
		}
		// Refreshes the chart once the fade-in has finished.
		charaWindow.setChart();
		yield return 0;
	}
    
	public CharacterDetailDef.CharacterDetailSceneType getSceneType(){
		return sceneType;
	}

	public void backKey(){
		// The first switch handles leaving the scene or showing and hiding the character for the
		// current view. The second switch moves sceneType back one step and refreshes the header.
		// For example, DETAIL_WINDOW_LONGTAP keeps the character hidden at depth 12, closes the
		// detail, returns to EQUIP_MEMORY_SELECT and re-enables the sort button.
		switch( sceneType ){
			case CharacterDetailDef.CharacterDetailSceneType.EQUIP_MEMORY:
			case CharacterDetailDef.CharacterDetailSceneType.BONDS_SKILL:
			case CharacterDetailDef.CharacterDetailSceneType.BONDS_LV:
				charaWindow.getChartChart().progressStop();
				charaWindow.getChartChartChara().progressStop();
				//チーム編成からの遷移しか存在しないがもしもの為。
				if( previousScene != SurfDef.Scene.SCENE_TEAM_ORGANIZE ){
					AppMgr.teamOrganizePhase = TeamOrganizeDef.SceneStatus.NORMAL;
				}
				backScene( true );
				break;

			case CharacterDetailDef.CharacterDetailSceneType.EQUIP_MEMORY_SELECT:
			case CharacterDetailDef.CharacterDetailSceneType.DETAIL_WINDOW:
				if(live2DCharacterObj != null){
					this.live2DCharacterObj.gameObject.SetActive(true);
				}
				else {
					this.charaTexture.gameObject.SetActive(true);
				}
				// Depth 8 puts the panel back to its normal order with the character visible; the
				// detail and selection views use 12.
				this.renderPanel.depth = 8;
				break;
			
			case CharacterDetailDef.CharacterDetailSceneType.DETAIL_WINDOW_LONGTAP:
				if( live2DCharacterObj != null ) {
					this.live2DCharacterObj.gameObject.SetActive( false );
				} else {
					this.charaTexture.gameObject.SetActive( false );
				}
				this.renderPanel.depth = 12;
				break;
		}
		switch( sceneType ){
			case CharacterDetailDef.CharacterDetailSceneType.EQUIP_MEMORY_SELECT:
				// Slides the main window back in and the selection window out, then restarts the
				// charts through onSelectMemory.
				mainWindowTween.PlayForward();
				memorySelectWindowTween.PlayReverse();
				preSceneType = sceneType;
				sceneType = CharacterDetailDef.CharacterDetailSceneType.EQUIP_MEMORY;
				onSelectMemory();
				break;
			//思い出詳細は一つ前に戻る
			case CharacterDetailDef.CharacterDetailSceneType.DETAIL_WINDOW:
				mainWindowTween.PlayForward();
				memoryDetail.closeWindow();
				isOpenMemoryDetailWindow = false;
				preSceneType = sceneType;
				sceneType = CharacterDetailDef.CharacterDetailSceneType.EQUIP_MEMORY;
				break;
			case CharacterDetailDef.CharacterDetailSceneType.DETAIL_WINDOW_LONGTAP:
				memoryDetail.closeWindow();
				isOpenMemoryDetailWindow = false;
				preSceneType = sceneType;
				sceneType = CharacterDetailDef.CharacterDetailSceneType.EQUIP_MEMORY_SELECT;
				lockIconUpdate();
				memorySelectWindow.DecisionSortBtn();
				memorySelectWindow.sortBtnCollision.enabled = true;
				break;
			case CharacterDetailDef.CharacterDetailSceneType.PRESENT_BOX:
				header.presentBox.updateBalloon();
				header.presentBox.closePresnetWindow();
				// This case returns early because the header text comes from preExplanatoryText,
				// saved when the box opened, not from the table.
				this.sceneType = this.preSceneType;
				camera3D.SetActive(true);
				this.renderPanel.gameObject.SetActive(isRenderPanelPreActive);
				this.UpdateIcons();
				updateCharaMemory();
				header.startBackKey( CharacterDetailDef.CHARACTERDETAIL_TITLE_TXT[(int)sceneType] );
				header.setExplanatory( header.preExplanatoryText );
				return;
			default:
				AppMgr.DebugLog( SurfDef.DebugLogType.ERROR, "unknown sceneType=" + sceneType ); break;
		}
		header.startBackKey( CharacterDetailDef.CHARACTERDETAIL_TITLE_TXT[(int)sceneType] );
		header.setExplanatory( CharacterDetailDef.CHARACTERDETAIL_EXPLANATORY_TXT[(int)sceneType] );
	}

	/// <summary>
	/// ロックアイコンの更新
	/// </summary>
	private void lockIconUpdate() {
		memorySelectWindow.UpdateLockIcon();
	}

	/// <summary>
	/// ハードウエア戻るキーを押した時の処理を行う
	/// </summary>
	public override void tapBackKeyMgr(){
		//チーム編成からの遷移しか存在しないがもしもの為。
		if( previousScene != SurfDef.Scene.SCENE_TEAM_ORGANIZE ){
			AppMgr.teamOrganizePhase = TeamOrganizeDef.SceneStatus.NORMAL;
		}
		// The hardware back key leaves the whole scene whatever sub-view is open, unlike backKey,
		// which steps back one view.
		backScene( false );
	}

	public void tapMemoryEquipmentIcon( CharacterEquipmentIcon _icon ){
		// An empty slot has no memory data, so the tap does nothing.
		if( _icon.getMemoryData() == null ){
			return;
		}
        // Slides the main window out and enters DETAIL_WINDOW; backKey's DETAIL_WINDOW case undoes
        // each step, including the character hidden below.
        mainWindowTween.PlayReverse();
		memoryDetail.gameObject.SetActive( true );
		memoryDetail.setDetailData( _icon.getMemoryData(), false, false, true );
		memoryDetail.openWindow();
		isOpenMemoryDetailWindow = true;
        preSceneType = sceneType;
		sceneType = CharacterDetailDef.CharacterDetailSceneType.DETAIL_WINDOW;

		header.startBackKey( CharacterDetailDef.CHARACTERDETAIL_TITLE_TXT[(int)sceneType] );
		header.setExplanatory( CharacterDetailDef.CHARACTERDETAIL_EXPLANATORY_TXT[(int)sceneType] );

		if( live2DCharacterObj != null ) {
			this.live2DCharacterObj.gameObject.SetActive( false );
		} else {
			this.charaTexture.gameObject.SetActive( false );
		}
		this.renderPanel.depth = 12;
	}

	/// <summary>
	/// Opens the detail from the selection list. The main window is not tweened here because the
	/// selection view already has it moved out. The sort button stays disabled until backKey leaves
	/// DETAIL_WINDOW_LONGTAP.
	/// </summary>
	public void tapMemoryIcon( MemoryIcon _icon ) {
		
		memoryDetail.gameObject.SetActive( true );
		memoryDetail.setDetailData( _icon.GetMemoryData(), false, false, true );
		memoryDetail.openWindow();
		isOpenMemoryDetailWindow = true;
		preSceneType = sceneType;
		sceneType = CharacterDetailDef.CharacterDetailSceneType.DETAIL_WINDOW_LONGTAP;
		memorySelectWindow.sortBtnCollision.enabled = false;
	}

	/// <summary>
	/// 装備メモリー選択へ遷移するボタンのタップ処理
	/// </summary>
	public void tapBtn(){
		// The button name picks the slot: "MAIN", "DRESS", "SUB" plus an index, or "LOCK" plus an
		// index. For example, "SUB2" gives Substring(3) = "2", so index 2, and "LOCK3" gives index
		// 3; int.Parse throws if the suffix is not a number.
		if( equipmentReleaseAnimationFlag ) {
			return;
		}
		if( live2DCharacterObj != null ) {
			this.live2DCharacterObj.gameObject.SetActive( false );
		} else {
			this.charaTexture.gameObject.SetActive( false );
		}
		this.renderPanel.depth = 12;
		switch( UIButton.current.name ){
			case "MAIN":
				tapIcon( 0, CharacterEquipmentIconDef.EquipementType.MAIN );
				break;
			case "DRESS":
				tapIcon( 0, CharacterEquipmentIconDef.EquipementType.DRESS );
				break;
			default:
				string name = UIButton.current.name;
				if( name.IndexOf( "SUB" ) != -1 ) {
					string indexStr = name.Substring( 3 );
					int index = int.Parse( indexStr );
					tapIcon( index, CharacterEquipmentIconDef.EquipementType.SUB );
				}
				if( name.IndexOf( "LOCK" ) != -1 ) {
					// A locked slot opens the unlock popup instead of the selection window, so the
					// character is shown again at depth 8. The parent icon is passed along so the
					// popup can play its unlock animation.
					if( live2DCharacterObj != null ) {
						this.live2DCharacterObj.gameObject.SetActive( true );
					} else {
						this.charaTexture.gameObject.SetActive( true );
					}
					this.renderPanel.depth = 8;
					string indexStr = name.Substring( 4 );
					int index = int.Parse( indexStr );
					tapIcon( index, CharacterEquipmentIconDef.EquipementType.LOCK, UIButton.current.transform.parent.GetComponent<CharacterEquipmentIcon>() );
				}
				break;
		}
	}

	/// <summary>
	/// 画面下部のタブのコールバック
	/// </summary>
	public void tapTab(){
		// Tabs map to indexes 0 to 3. The bonds tabs also play a sub-tutorial whenever
		// TutorialMgr.SetPass returns true for the given type.
		switch( UIButton.current.name ){
			case "MemoryTab":
				charaWindow.onTapTab( 0 );
				break;
			case "BondsSkillTab":
				charaWindow.onTapTab( 1 );

				// チュートリアル ボンドスキル表示時
                if (TutorialMgr.Instance.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.BATTLE_RALLY_RESULT))
                {
                    SubTutorial.Play(TutorialDef.SERIF_CAT.BOND_SKILL_PAGE, this);
                }
				break;
			case "BondsLvTab":
				charaWindow.onTapTab( 2 );
				// チュートリアル ボンドレベル表示時
                if (TutorialMgr.Instance.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.BATTLE_RALLY_START))
                {
                    SubTutorial.Play(TutorialDef.SERIF_CAT.BOND_LEVEL_PAGE, this);
                }
				break;
			case "DressTab":
				charaWindow.onTapTab( 3 );
				break;
			default:
				AppMgr.DebugLog( SurfDef.DebugLogType.ERROR, "unknown UIButton.current.name=" + UIButton.current.name );
				return;
		}
	}

	/// <summary>
	/// 装備アイコンのタップコールバック
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="type">Type.</param>
	private void tapIcon(int id, CharacterEquipmentIconDef.EquipementType type, CharacterEquipmentIcon icon = null ){
		// Every type except LOCK records the tap and enters EQUIP_MEMORY_SELECT with the main
		// window moved out, before the slot is checked.
		if( isOpenMemoryDetailWindow ) {
			return;
		}
        if( type != CharacterEquipmentIconDef.EquipementType.LOCK ) {
            lastTapId = id;
            lastTapType = type;

            preSceneType = sceneType;
            sceneType = CharacterDetailDef.CharacterDetailSceneType.EQUIP_MEMORY_SELECT;
            mainWindowTween.PlayReverse();
        }
		switch( type ){
			//メインアイコンをタップしたとき
			case CharacterEquipmentIconDef.EquipementType.MAIN:
				memorySelectWindow.openWindow( id );
				break;
			//サブアイコンをタップしたとき
			case CharacterEquipmentIconDef.EquipementType.SUB:
				//解放してなかったら解放する。
			case CharacterEquipmentIconDef.EquipementType.LOCK:
				// SUB falls through to this check. Any id at or above memoryEquipmentCount is a
				// locked slot and shows the unlock popup.
				if( id >= charaData.memoryEquipmentCount) {
					// The popup is created on first use and reused, so its OK handler is attached
					// only once.
					if( popupEquipmentRelease == null ) {
						popupEquipmentRelease = PopUpIconList.createInstance( objNGUIRoot.transform, 30 );
						popupEquipmentRelease.setOkBtnEvent( OnEquipmentRelease );
					}
					popupEquipmentRelease.icon = icon;
					bool ok = true;
					popupEquipmentRelease.clearItem();
					// Requirements come from list entry id + 1. ok becomes false if any item is
					// missing or short; for example, needing 5 of an item while holding 3 clears
					// it, which is passed to openPopUp.
					foreach( CharacterDetailDef.EquipmentReleaseNeedItem item in charaData.equipmentReleaseNeedItemList[id + 1] ) {
						var instance = CharacterEquipmentNeedItem.createInstance( popupEquipmentRelease.grid.transform );
						if ( AppMgr.userData.itemValueList.ContainsKey( item.id ) ) {
							var count = AppMgr.userData.itemValueList[item.id];
							instance.setInfo( item.id, item.count, count );
							if ( count < item.count ) {
								ok = false;
							}
						} else {
							instance.setInfo( item.id, item.count, 0 );
							ok = false;
						}
					}
					popupEquipmentRelease.grid.Reposition();
					popupEquipmentRelease.setInfo( "アイテムを消費して解放します" );
					popupEquipmentRelease.openPopUp( ok );
					// With four or fewer items the list fits, so scrolling and the scroll bar are
					// turned off.
					if( charaData.equipmentReleaseNeedItemList[id + 1].Count <= 4 ) {
						popupEquipmentRelease.scrollView.enabled = false;
						popupEquipmentRelease.scrollBar.gameObject.SetActive(false);
					}
					// Returns before the chart and header updates at the end of the method.
					return;
				} else {
					//開いていたら開く
					memorySelectWindow.openWindow( id );
				}
				break;
			//ドレスアイコンをタップした時
			case CharacterEquipmentIconDef.EquipementType.DRESS:
				memorySelectWindow.openWindow( id, true );
				break;
		}

		// Charts stop while the selection window is open; onSelectMemory restarts them.
		charaWindow.getChartChart().progressStop();
		charaWindow.getChartChartChara().progressStop();
		header.startBackKey( CharacterDetailDef.CHARACTERDETAIL_TITLE_TXT[(int)sceneType] );
		header.setExplanatory( CharacterDetailDef.CHARACTERDETAIL_EXPLANATORY_TXT[(int)sceneType] );
	}

	private void OnEquipmentRelease() {
		// The flag blocks tapBtn until the icon's unlock tween ends; without an icon, the refresh
		// runs and the flag clears at once.
		equipmentReleaseAnimationFlag = true;
		popupEquipmentRelease.closePopUp();
		if( popupEquipmentRelease.icon != null ) {
			popupEquipmentRelease.icon.unlockTweenStart(()=>{
				charaWindow.updateEquipmentIcon( false );
				equipmentReleaseAnimationFlag = false;
			});
		} else {
			charaWindow.updateEquipmentIcon( false );
			equipmentReleaseAnimationFlag = false;
		}

		var webform = new WWWForm();
		webform.AddField( "user_chara_id", charaData.userCharaId );
		// set_number is the next slot, and its item list is sent as numbered pairs from 1. For
		// example, memoryEquipmentCount 2 sends set_number 3, use_item_id1 and use_item_value1 for
		// the first item of entry 3, and so on. Local counts change only in webBackAddset.
		webform.AddField( "set_number", charaData.memoryEquipmentCount+1 );
		var num = 1;
		foreach( CharacterDetailDef.EquipmentReleaseNeedItem item in charaData.equipmentReleaseNeedItemList[charaData.memoryEquipmentCount+1] ) {
			webform.AddField( "use_item_id" + num, item.id );
			webform.AddField( "use_item_value" + num, item.count );
			++num;
		}
		webClient.callWebApi( AppMgr.GetWebServerApiAddr() + "character/edit/addset", webBackAddset, webform );
	}

	public void webBackAddset( string text ) {
		// After the increment, memoryEquipmentCount indexes the same entry the request used. Each
		// listed item held by the user is subtracted; items not held are skipped. The response
		// text is not read.
		charaData.memoryEquipmentCount++;
		foreach( CharacterDetailDef.EquipmentReleaseNeedItem item in charaData.equipmentReleaseNeedItemList[charaData.memoryEquipmentCount] ) {
			if ( AppMgr.userData.itemValueList.ContainsKey( item.id ) ) {
				AppMgr.userData.itemValueList[item.id] -= item.count;
			}
		}
	}

	public void onSelectMemory(){
		// Restarts chart animations when the equipment view returns.
		charaWindow.getChartChart().progressStart();
		charaWindow.getChartChartChara().progressStart();
	}
    
	public override IEnumerator EndScene(){
		// Charts stop and the loading circle shows before the base class ends the scene.
		charaWindow.getChartChart().progressStop();
		charaWindow.getChartChartChara().progressStop();
		openCircleLoading( 0.502f );
		yield return StartCoroutine( base.EndScene() );
		yield return 0;
	}
	
	public void webBackEquipSubmit( string text ) {

		Dictionary<string, object> dic = MiniJSON.Json.Deserialize( text ) as Dictionary<string, object>;
		// Closes the loading circle opened in equipMemory, then recalculates statuses and redraws
		// the info and chart with the new equipment.
		hideCircleLoading();
		AppMgr.statusCalc();
		charaWindow.setInfo( true );
		charaWindow.setChart();
		if( statusChangeButton){
			statusChangeButton.TapChangeButton(true);
		}
	}

	public void tapMenuBtn(){
		charaWindow.getChartChart().progressStop();
		charaWindow.getChartChartChara().progressStop();
		// The detail window's status or chart may not exist yet, so each link is checked before
		// stopping it.
		if( memoryDetail == null || memoryDetail.getMemoryStatus() == null || memoryDetail.getMemoryStatus().getChart() == null ){
			return;
		}
		memoryDetail.getMemoryStatus().getChart().progressStop();
	}
	
	public void tapMenuCloseBtn(){
		charaWindow.getChartChart().progressStart();
		charaWindow.getChartChartChara().progressStart();
		// Mirrors tapMenuBtn, restarting the same animations.
		if( memoryDetail == null || memoryDetail.getMemoryStatus() == null || memoryDetail.getMemoryStatus().getChart() == null ){
			return;
		}
		memoryDetail.getMemoryStatus().getChart().progressStart();
	}
	
	public void setMemoryData( CharaData _charaData ) {
		// Only replaces the character reference; nothing is refreshed here.
		charaData = _charaData;
	}

	/// <summary>
	/// アイコンアップデート
	/// </summary>
	private void UpdateIcons() {
		// Recomputes statuses and rebuilds the dress and bonds windows and the memory list. When
		// the view is EQUIP_MEMORY_SELECT, it replays the last tap through tapIcon, which sets
		// preSceneType to EQUIP_MEMORY_SELECT and plays the slide again. When called from
		// pushPresentBoxBtn the view is PRESENT_BOX, so no replay happens.
		AppMgr.statusCalc();
		charaWindow.dressWindow.initOrganizeScene( this, charaData );
		charaWindow.bondsLvTabWindow.initOrganizeScene( this, charaData );
		charaWindow.setInfo(false);
		charaWindow.setChart();
		this.statusChangeButton.TapChangeButton( true );
		CreateMemoryDataList();
		if ( sceneType == CharacterDetailDef.CharacterDetailSceneType.EQUIP_MEMORY_SELECT ) {
			tapIcon( lastTapId, lastTapType );
		}

	}

	/// <summary>
	/// プレゼントボタンを押した時の処理
	/// </summary>
	private void pushPresentBoxBtn(){
		//プレゼント画面終了後に元のExplanatoryTextに戻すため、今の値を取っておく
		header.preExplanatoryText = header.explanatoryLabel.text;
		// Before the box opens, the current view goes into preSceneType, the 3D camera is turned
		// off if found, and renderPanel is hidden after saving whether it was active.
		header.presentBox.openWindow();
		this.preSceneType = this.sceneType;
		this.sceneType = CharacterDetailDef.CharacterDetailSceneType.PRESENT_BOX;
		if( camera3D != null)
			camera3D.SetActive(false);
		isRenderPanelPreActive = this.renderPanel.gameObject.activeSelf;
		this.renderPanel.gameObject.SetActive(false);
		this.UpdateIcons();
	}

	/// <summary>
    /// プレゼント受取画面のみ終了した時のコールバック
    /// </summary>
	private void presentNoPopupCloseEvent(){
		// Runs when the present box closes, doing the same restore as backKey's PRESENT_BOX case.
		header.presentBox.updateBalloon();
		header.presentBox.closePresnetWindow();
		this.sceneType = this.preSceneType;
		header.startBackKey( CharacterDetailDef.CHARACTERDETAIL_TITLE_TXT[(int)sceneType] );
		header.setExplanatory( header.preExplanatoryText );
		this.renderPanel.gameObject.SetActive(isRenderPanelPreActive);
		camera3D.SetActive(true);
		UpdateIcons();
		updateCharaMemory();
	}

	private void updateCharaMemory() {
		MemoryData memory;
		// If the detail window is showing, the memory is looked up again by userMemoryID so the
		// window shows current data; otherwise nothing changes.
		if( this.memoryDetail.gameObject.activeSelf && AppMgr.memoryDataList.TryGetValue( memoryDetail.getMemoryData().userMemoryID , out memory ) ) {
			this.memoryDetail.setDetailData( memory, false, false, true );
		}
	}
}

/*
 * Runs the album scene: Start requests album/list from the web API, and the callback turns each
 * owned entry into a MemoryData keyed by serial ID and builds one AlbumPage per 20 list entries.
 * Pages fill lazily: page 1 loads at once, and changePage loads any other page the first time it
 * becomes current. Memories received from the present box during the visit are merged by
 * memoryPageUpdate and drawn through newLoadMemoryDataList and its flags. albumState, with
 * preAlbumState as one step of history, decides what the back key does and which header title is
 * shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using MiniJSON;

public class AlbumMgr : SceneMgr
{
	/// <summary>
	/// Owned memories by serial ID; serial N lies on page (N-1)/20+1, so serials 1-20 fill page 1
	/// and 21-40 page 2.
	/// </summary>
	private Dictionary<int,MemoryData> dictionaryAlbum	= new Dictionary<int,MemoryData>();
	
	
	private UIGrid pageGrid;
	private UICenterOnChild pageCenterOnChild;
	private List<AlbumPage> pageObjectList	= new List<AlbumPage>();			// 各ページのスクリプト管理リスト
	/// <summary>
	/// Indexed like pageObjectList from 0; true once a page's icons have been requested, so
	/// changePage loads each page in full only once.
	/// </summary>
	private List<bool> pageLoadFlagList		= new List<bool>();					// ロード済みかどうか

	private UIButton btnLeft;
	private UIButton btnRight;
	
	private UILabel countLabel;
	
	private MemoryListDetail memoryDetail;

	private int nowPage;
	private int maxPage;
	
	private int maxCount;
	private int nowCount;

	private List<MemoryData> newLoadMemoryDataList		= new List<MemoryData>();
	/// <summary>
	/// Keyed by master memory ID: false while the icon still has to be placed, true once
	/// newGetMemoryAseetLoad or a full page load has placed it.
	/// </summary>
	private Dictionary<int,bool> newMemoryLoadFlagList	= new Dictionary<int, bool>();

	private EventDelegate iconTapEvent;

	private AlbumDef.AlbumSceneState preAlbumState  = AlbumDef.AlbumSceneState.ALBUM_LIST;
	private AlbumDef.AlbumSceneState albumState		= AlbumDef.AlbumSceneState.ALBUM_LIST;
	private GameObject camera3D;

	protected override IEnumerator exeFadeInEnd()
	{
		//アルバムを開いた時の差し込み
		if (TutorialMgr.Instance.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.ALBUM))
		{
			SubTutorial.Play(TutorialDef.SERIF_CAT.ALBUM, this, 20);
		}

		yield return StartCoroutine(base.exeFadeInEnd());

		yield return 0;
	}

	protected override void Start()
	{
		base.Start();
		header.setBackKey(new EventDelegate.Callback(this.tapReturnButton),"アルバム");

		pageGrid			= objNGUIRoot.transform.FindChild("AlbumScrollView/CenterOnChild").GetComponent<UIGrid>();
		pageCenterOnChild	= objNGUIRoot.transform.FindChild("AlbumScrollView/CenterOnChild").GetComponent<UICenterOnChild>();
		// The object ArrowR is stored as btnLeft and ArrowL as btnRight; tapButton maps ArrowR to
		// the next page, so btnLeft is hidden on the last page and btnRight on the first.
		btnLeft				= objNGUIRoot.transform.FindChild("AlbumUI/Btn/ArrowR").GetComponent<UIButton>();
		btnRight			= objNGUIRoot.transform.FindChild("AlbumUI/Btn/ArrowL").GetComponent<UIButton>();
		countLabel			= objNGUIRoot.transform.FindChild("AlbumUI/CountLabel/Count").GetComponent<UILabel>();


		memoryDetail = MemoryListDetail.createInstance(objNGUIRoot.transform, MemoryDef.DETAIL_WINDOW_CREATE_POSITION, true);

		// Shared by every icon; tapMemoryIcon resolves the page from nowPage at tap time, not from
		// the icon that was tapped.
		iconTapEvent = new EventDelegate(this, "tapMemoryIcon");

		// メニューボタン
		EventDelegate.Add(this.header.menuBtn.onClick,new EventDelegate.Callback(this.tapMenuBtn));
		EventDelegate.Add(this.header.recoverAPBtn.onClick,new EventDelegate.Callback(this.tapMenuBtn));
		EventDelegate.Add(this.header.TicketBtn.onClick,new EventDelegate.Callback(this.tapMenuBtn));
		
		EventDelegate.Add(this.header.closeBtn.onClick,new EventDelegate.Callback(this.tapMenuCloseBtn));
		EventDelegate.Add(this.header.recoverOKBtn.onClick,new EventDelegate.Callback(this.tapMenuCloseBtn));
		EventDelegate.Add(this.header.recoverNGBtn.onClick,new EventDelegate.Callback(this.tapMenuCloseBtn));
		EventDelegate.Add(this.header.recoverMAXBtn.onClick,new EventDelegate.Callback(this.tapMenuCloseBtn));
		EventDelegate.Add(this.header.apResultBtn.onClick,new EventDelegate.Callback(this.tapMenuCloseBtn));

		this.camera3D = GameObject.Find ("3DCamera");

		#region プレゼント
		// プレゼントボックスボタン
		EventDelegate.Set(this.header.presentBtn.onClick,new EventDelegate.Callback(this.pushPresentBoxBtn));

		// プレゼント空リストポップアップ閉じ
		this.header.presentBox.NoPresentPopUpCloseEvent = this.presentNoPopupCloseEvent;

		#endregion	
		
		

		
		// WebClientを取得
		this.webClient = WebClient.GetComponent();

		// リクエスト
		WWWForm form = new WWWForm();
		
		// Web通信開始
		webClient.callWebApi(AppMgr.GetWebServerApiAddr()+"album/list", webCallBackAlbum, form);
	}

	/// <summary>
	/// maxCount counts every memory_list entry and nowCount only those with get_flag true, e.g. 45
	/// entries with 30 owned show 30 / 45.
	/// </summary>
	public void webCallBackAlbum(string text)
	{
		Dictionary<string, object> ret = Json.Deserialize(text) as Dictionary<string, object>;
		IDictionary list      = (IDictionary)ret["memory_list"];
		
		// カウントを設定
		this.maxCount = list.Count;

		foreach(IDictionary item in list.Values)
		{
			if((bool)item["get_flag"] == true)
			{
				IDictionary DATA = (IDictionary)item["memory_data"];
				
				MemoryData memoryData = new MemoryData();
				memoryData.masterMemoryID				= Convert.ToInt32(DATA["id"]);
				memoryData.memoryName					= (string)DATA["memory_name"];
				memoryData.memorySubName				= (string)DATA["memory_sub_name"];
				memoryData.direction					= (MemoryDef.MemoryDirection)(Convert.ToInt32(DATA["direction"]));
				memoryData.rarity						= Convert.ToInt32(DATA["rarity"]);
				memoryData.memoryStatus.power			= Convert.ToInt32(DATA["memory_pow"]);
				memoryData.memoryStatus.speed			= Convert.ToInt32(DATA["memory_spd"]);
				memoryData.memoryStatus.technique		= Convert.ToInt32(DATA["memory_tec"]);
				memoryData.memoryStatus.brain			= Convert.ToInt32(DATA["memory_brn"]);
				memoryData.memoryStatus.staminaMax		= Convert.ToInt32(DATA["memory_stm"]);
				memoryData.memoryStatus.jump			= Convert.ToInt32(DATA["memory_jmp"]);
				memoryData.setCharaId1					= Convert.ToInt32(DATA["set_chara_id1"]);
				memoryData.setCharaId2					= Convert.ToInt32(DATA["set_chara_id2"]);
				memoryData.setCharaId3					= Convert.ToInt32(DATA["set_chara_id3"]);
				memoryData.setCharaId4					= Convert.ToInt32(DATA["set_chara_id4"]);
				memoryData.setCharaId5					= Convert.ToInt32(DATA["set_chara_id5"]);
				memoryData.setCharaId6					= Convert.ToInt32(DATA["set_chara_id6"]);
				memoryData.dressId1						= Convert.ToInt32(DATA["dress_id1"]);
				memoryData.dressId2						= Convert.ToInt32(DATA["dress_id2"]);
				memoryData.dressId3						= Convert.ToInt32(DATA["dress_id3"]);
				memoryData.dressId4						= Convert.ToInt32(DATA["dress_id4"]);
				memoryData.dressId5						= Convert.ToInt32(DATA["dress_id5"]);
				memoryData.dressId6						= Convert.ToInt32(DATA["dress_id6"]);
				memoryData.addition						= Convert.ToInt32(DATA["addition"]);
				memoryData.skillData.skillName			= (string)DATA["skill_name"];
				memoryData.skillData.skillExplnatory	= (string)DATA["skill_content"];
				
				memoryData.storyData.name		= Convert.ToString(DATA["story_name"]);
				memoryData.storyData.id			= Convert.ToInt32(DATA["story_id"]);

				// Without memory_serial_id the master ID serves as the serial, so it also picks
				// the page and slot.
				if(item["memory_serial_id"] != null)
				{
					    memoryData.serialID = Convert.ToInt32(item["memory_serial_id"]);
				}else{
						memoryData.serialID = memoryData.masterMemoryID;
				}
				dictionaryAlbum.Add(memoryData.serialID,memoryData);
				this.nowCount++;
			}
		}
		this.updateMemoryCount();
		
		// ページ生成
		this.maxPage = list.Count/20 + 1;
		
		// maxPage is list.Count/20 + 1 in integer division over owned and unowned entries, e.g. 45
		// entries give 3 pages for serials 1-20, 21-40 and 41-60.
		for(int i =0; i<this.maxPage; i++)
		{
			AlbumPage prefabAlbum = Instantiate(Resources.Load<AlbumPage>("Prefab/Album/AlbumPage")) as AlbumPage;
			prefabAlbum.gameObject.transform.parent = this.pageGrid.gameObject.transform;
			prefabAlbum.gameObject.transform.localScale = Vector3.one;
			prefabAlbum.name = "AlbumPage" + i;
			prefabAlbum.setIndexLabel(i+1, this.maxPage);
			this.pageObjectList.Add(prefabAlbum);
			this.pageLoadFlagList.Add(false);
		}

		// リストを有効化
		((UIGrid)pageGrid).enabled = true;
		// アルバムの初期位置決め
		pageCenterOnChild.onCenter = swipeBanner;
		// １ページ目読み込み
		pageLoadingAseet(1,true);
		// nowPage is still 0, so changePage takes the first-page branch, hides btnRight (and
		// btnLeft if there is only one page) and returns before centring or sound.
		changePage(nowPage);
	}

	/// <summary>
	/// _index is 1-based; serials in (20*(_index-1), 20*_index] are counted and the icon coroutine
	/// starts only if any exist. An empty page is not marked loaded, so it is checked again on each
	/// visit, and on the first load it still clears isNextLoading.
	/// </summary>
	private void pageLoadingAseet(int _index ,bool _isInit)
	{
		int count = 0;
		AlbumPage page = pageObjectList[_index-1];
		foreach(KeyValuePair<int,MemoryData> memory in dictionaryAlbum)
		{
			if(getPageIconIDStart(_index) < memory.Key && memory.Key <= getPageIconIDEnd(_index))
			{
				count++;
			}
		}
		if(count > 0)
		{
			StartCoroutine(pageSettingAseet(_index,_isInit));
		}else{
			if(_isInit)isNextLoading = false;
		}
	}

	/// <summary>
	/// setIcon coroutines are started without waiting, so the page counts as loaded once they are
	/// launched, not when textures arrive. Setting the new-memory flags here, before the first
	/// yield, keeps the newGetMemoryAseetLoad call that follows in changePage from placing those
	/// icons again.
	/// </summary>
	private IEnumerator pageSettingAseet(int _index , bool _isInit)
	{
		AlbumPage page = pageObjectList[_index-1];
		foreach(KeyValuePair<int,MemoryData> memory in dictionaryAlbum)
		{
			if(getPageIconIDStart(_index) < memory.Key && memory.Key <= getPageIconIDEnd(_index))
			{
				StartCoroutine(page.setIcon(memory.Key, memory.Value, iconTapEvent));
				if(newMemoryLoadFlagList.ContainsKey(memory.Value.masterMemoryID))
				{
					newMemoryLoadFlagList[memory.Value.masterMemoryID] = true;
				}
			}
		}
		if(_isInit)isNextLoading = false;
		pageLoadFlagList[_index-1] = true;
		while(objFade.isFading)
		{
			yield return 0;
		}
		yield return 0;
	}

	///<summary>
	///新規取得メモリーのみアセットを読み込む
	///<summary>
	private IEnumerator newGetMemoryAseetLoad(int _index)
	{
		// Places only present-box memories on this page whose flag is still false, then sets the
		// flag, so each is drawn once; memories on other pages wait until that page becomes
		// current.
		AlbumPage page = pageObjectList[_index-1];
		foreach(MemoryData memoryData in newLoadMemoryDataList)
		{
			if(getPageIconIDStart(_index) < memoryData.serialID && memoryData.serialID <= getPageIconIDEnd(_index)&&
			   newMemoryLoadFlagList.ContainsKey(memoryData.masterMemoryID)&& newMemoryLoadFlagList[memoryData.masterMemoryID] == false )
			{
				StartCoroutine(page.setIcon(memoryData.serialID,memoryData, iconTapEvent));
				newMemoryLoadFlagList[memoryData.masterMemoryID] = true;
			}
		}

		yield return 0;
	}

	/// <summary>
	/// Centre callback: the 0-based index is parsed back from the name AlbumPage&lt;i&gt;, and a
	/// page that is already nowPage is ignored.
	/// </summary>
	private void swipeBanner(GameObject _pageObj)
	{
		int select = int.Parse(_pageObj.name.Replace("AlbumPage",string.Empty));
		// 同じアイテムなら処理終わり
		if(select == nowPage)
		{
			return;
		}
		
		changePage(select);
	}
	
	// 指定ページのアイコンが開始するデータの場所
	private int getPageIconIDStart(int _index)
	{
		// Exclusive lower bound for 1-based page _index, paired with the inclusive
		// getPageIconIDEnd: page 3 gives 40 and 60, so serials 41-60.
		return 20 * (_index-1);
	}
	// 指定ページの終了位置
	private int getPageIconIDEnd(int _index)
	{
		return 20 * _index;
	}
	
	/// <summary>
	/// _pageNo is 0-based and clamped to 0..Count-1; with 3 pages, changePage(5) sets nowPage to 2
	/// and hides btnLeft.
	/// </summary>
	private void changePage(int _pageNo)
	{
		int preNo = nowPage;
		// リストの末尾
		if(_pageNo >= pageObjectList.Count)
		{
			nowPage = (pageObjectList.Count-1);
			btnLeft.gameObject.SetActive(false);
		}
		// リストの先頭
		else if(_pageNo <= 0)
		{
			nowPage=0;
			btnRight.gameObject.SetActive(false);
		}
		else
		{
			btnLeft.gameObject.SetActive(true);
			btnRight.gameObject.SetActive(true);
			nowPage = _pageNo;
		}
		
		// Also hides btnLeft for an in-range last page, which the else branch has just shown: with
		// 3 pages, _pageNo 2 hides it here.
		if(_pageNo>=pageObjectList.Count-1)
		{
			btnLeft.gameObject.SetActive(false);
		}
		
		if(preNo==nowPage)
		{
			return;
		}
		
		pageCenterOnChild.CenterOn(pageObjectList[nowPage].gameObject.transform);
		
		
		objSound.PlaySE(SurfDef.SE.SWIPE,true);
		
		if(!pageLoadFlagList[nowPage])
		{
			pageLoadingAseet(nowPage+1,false);
		}
		StartCoroutine(newGetMemoryAseetLoad(nowPage+1));
	}
	
	/// <summary>
	/// The list state leaves for home, the detail state closes the window back to the list, and the
	/// present box state merges new memories, restores the saved state and re-enables the 3D
	/// camera. The header title then comes from ALPBUM_TITLE_TXT indexed by the resulting state.
	/// </summary>
	private void tapReturnButton()
	{
		switch(this.albumState)
		{
		case AlbumDef.AlbumSceneState.ALBUM_LIST :
			this.changeScene(SurfDef.Scene.SCENE_HOME);
			break;
		case AlbumDef.AlbumSceneState.ALBUM_DETAIL :
			this.memoryDetail.closeWindow();
			this.preAlbumState = this.albumState;
			this.albumState   = AlbumDef.AlbumSceneState.ALBUM_LIST;
			break;
		case AlbumDef.AlbumSceneState.PRESENT_BOX :
			this.memoryPageUpdate();

			this.albumState = this.preAlbumState;
			this.preAlbumState = AlbumDef.AlbumSceneState.PRESENT_BOX;
			this.camera3D.SetActive (true);

			this.header.hideExplanatory ();
			break;
		}

		this.header.startBackKey(AlbumDef.ALPBUM_TITLE_TXT[(int)this.albumState]);

	}

	public override void tapBackKeyMgr()
	{
		if(this.memoryDetail != null && this.memoryDetail.getMemoryStatus() != null
		   && this.memoryDetail.getMemoryStatus().getChart() != null)
		{
			this.memoryDetail.getMemoryStatus().getChart().progressStop();
		}
		if(this.memoryDetail != null && this.memoryDetail.getMemoryStatus() != null
		   && this.memoryDetail.getMemoryStatus().getChartSecond() != null)
		{
			this.memoryDetail.getMemoryStatus().getChartSecond().progressStop();
		}

		backScene();
	}
	
	public void tapButton()
	{
		switch(UIButton.current.name)
		{
		case "ArrowR" :
			changePage(nowPage + 1);
			break;
			
		case "ArrowL" :
			changePage(nowPage - 1);
			break;
		}
	}
	
	/// <summary>
	/// The tapped button's name, MemoryListIcon&lt;slot&gt;, picks the memory from the current
	/// page; the detail window's lock button is then hidden.
	/// </summary>
	public void tapMemoryIcon()
	{
		AlbumPage pageData = pageObjectList[nowPage];
		MemoryData memoryData = pageData.getIconMemoryData(UIButton.current.name);
		
		this.memoryDetail.gameObject.SetActive(true);
		
		this.memoryDetail.setDetailData(memoryData,true,false,true);
		this.memoryDetail.openWindow();
		
		if(this.memoryDetail.lockButton.gameObject.activeSelf)
		{
			this.memoryDetail.lockButton.gameObject.SetActive(false);
		}
		this.header.startBackKey ("メモリー詳細");
		this.preAlbumState = this.albumState;
		this.albumState   = AlbumDef.AlbumSceneState.ALBUM_DETAIL;
	}

	#region メニュー開閉
	public void tapMenuBtn()
	{
		if(this.memoryDetail != null && this.memoryDetail.getMemoryStatus() != null
		   && this.memoryDetail.getMemoryStatus().getChart() != null)
		{
			this.memoryDetail.getMemoryStatus().getChart().progressStop();
		}
	}
	
	public void tapMenuCloseBtn()
	{
		if(this.memoryDetail == null || this.memoryDetail.getMemoryStatus() == null
		   || this.memoryDetail.getMemoryStatus().getChart() == null)
		{
			return;
		}
		this.memoryDetail.getMemoryStatus().getChart().progressStart();
	}
	#endregion

	#region メモリーカウント
	/// <summary>
	/// Counts above 9999 show as 9999+, e.g. 10500 owned of 12000 reads 9999+ / 12000.
	/// </summary>
	private void updateMemoryCount()
	{
		if (this.nowCount > 9999)
		{
			this.countLabel.text = 9999+"+ / "+this.maxCount.ToString();
		}
		else
		{
			this.countLabel.text = this.nowCount.ToString() + " / " +this.maxCount.ToString();
		}
	}
	#endregion

	#region プレゼント
	///<summary>
	///新規で取得したメモリーの表示を更新する
	///<summary>
	private void memoryPageUpdate()
	{
		// Present-box memories already in the album by serial ID are skipped; new ones join the
		// album and are queued with a false flag.
		foreach(KeyValuePair<int,MemoryData> getMemory in this.header.presentBox.newGetMemoryDataList)
		{
			if(!this.dictionaryAlbum.ContainsKey(getMemory.Value.serialID))
			{
				this.dictionaryAlbum.Add(getMemory.Value.serialID,getMemory.Value);

				this.newLoadMemoryDataList.Add(getMemory.Value);
				// The same master memory ID may be received more than once during one visit, so the
				// flag is reset rather than added.
				this.newMemoryLoadFlagList[getMemory.Key] = false;
				
			}
		}
		// When the queue holds anything (it keeps earlier entries too), the current page's new
		// icons are drawn, nowCount grows by the received list's size and that list is cleared.
		if(newLoadMemoryDataList.Count > 0)
		{
			StartCoroutine(newGetMemoryAseetLoad(nowPage+1));
			this.nowCount += header.presentBox.newGetMemoryDataList.Count;
			header.presentBox.newGetMemoryDataList.Clear();
		}
		updateMemoryCount();
	}

	//プレゼント開始
	private void pushPresentBoxBtn()
	{
		// Saving the state lets closing the box return to it; the 3D camera stays off while the
		// box is open.
		this.header.presentBox.openWindow ();
		this.preAlbumState = this.albumState;
		this.albumState   = AlbumDef.AlbumSceneState.PRESENT_BOX;

		this.camera3D.SetActive (false);
	}


	// プレゼント空リストポップアップ閉じ
	private void presentNoPopupCloseEvent()
	{
		// Same merge and state restore as the back key in the present box state, plus the balloon
		// update and window close; preAlbumState is left as it is.
		this.memoryPageUpdate ();
		
		this.albumState   = this.preAlbumState;
		
		this.header.presentBox.updateBalloon();
		
		this.header.presentBox.closePresnetWindow();
		this.camera3D.SetActive (true);

		this.header.startBackKey(AlbumDef.ALPBUM_TITLE_TXT[(int)this.albumState]);
		this.header.hideExplanatory ();
	}
	#endregion
}

/*
 * Runs the present inbox window. openWindow asks the server for the list, webCallBackPresentList
 * fills presentDataList sorted by date, and Update then builds row prefabs in batches as the user
 * scrolls. Tapping a row or the multi-get button posts present IDs to the receipt endpoint.
 * webCallBackGetPresent removes the received entries and applies items, stones, points and
 * memories to AppMgr data. It also queues character productions and auto-mix results, then
 * presentGetEnd shows the result window. After OK, prodNewCharaGet plays the productions and
 * autoMixUpdate shows one queued memory per tap. isCreating gates loading and buttons, and isMax
 * carries the capacity flag into the result message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class PresentBox : MonoBehaviour {
    /// <summary>
    /// Rows currently instantiated, keyed by present ID; a second row with an ID already here is
    /// destroyed at creation, and activeOff clears the whole map.
    /// </summary>
    private Dictionary<int, PresentItem> presentList		    = new Dictionary<int, PresentItem>();
	/// <summary>
	/// Every present fetched from the server, newest date first; an entry's index sets its row's
	/// vertical slot.
	/// </summary>
	private List<HomeDef.PresentData>	 presentDataList	    = new List<HomeDef.PresentData>();
    /// <summary>
    /// Presents chosen for the pending receipt request; its count picks the result message, and
    /// presentGetEnd empties it afterwards.
    /// </summary>
    private List<HomeDef.PresentData>    presentGetList		    = new List<HomeDef.PresentData>();
    /// <summary>
    /// Status of each memory as it was before a receipt changed it, keyed by user memory ID;
    /// cleared at the start of every receipt callback and read as the "before" side of the auto-mix
    /// window.
    /// </summary>
    private Dictionary<int, MemoryData>  MixMemoryListbefore    = new Dictionary<int, MemoryData>();
    /// <summary>
    /// get_exp summed per user memory ID across one receipt; an entry is removed once autoMixUpdate
    /// has shown it.
    /// </summary>
    private Dictionary<int, int>         MixMemoryExpList       = new Dictionary<int, int>();
    /// <summary>
    /// Highest addition value seen per user memory ID; autoMixUpdate writes it back onto the stored
    /// memory.
    /// </summary>
    private Dictionary<int, int>         MixMemoryAdditionList  = new Dictionary<int,int>();
    /// <summary>
    /// Static queue of memories whose auto-mix result is still to be shown, sorted by addition and
    /// consumed from the front; being static, checkMemoryMixProdList can read it without an
    /// instance.
    /// </summary>
    private static List<MemoryData>      autoMixMemoryList      = new List<MemoryData>();
    public static List<int>              autoMixMemoryIdList    = new List<int>();
    private List<MemoryData>             mixMemoryList          = new List<MemoryData>();
    /// <summary>
    /// User memory IDs already handled by autoMixUpdate; a later queued entry with one of these IDs
    /// is dequeued without opening the window.
    /// </summary>
    private List<int>                    ProdMemoryMasterIDList = new List<int>();
    /// <summary>
    /// Memories listed under new_get_memory_list, keyed by master memory ID; the first one per ID
    /// is kept, and this code never clears the map.
    /// </summary>
    public Dictionary<int, MemoryData>   newGetMemoryDataList   = new Dictionary<int, MemoryData>();
	/// <summary>
	/// How many presentDataList entries already have rows; Update keeps loading while this is below
	/// the list count.
	/// </summary>
	private int						     presentViewCount;
	private	UIGrid					     scrollGrid;
	private	UIScrollBar				     scrollBar;
	/// <summary>
	/// True while createPresentItem runs; Update and tapBtn do nothing meanwhile, so batches never
	/// overlap.
	/// </summary>
	private	bool					     isCreating;
	public CountBallon				     countBalloon;
	private	WebClient						webClient;
	
	private PresentResultWindow          resultWindow;
	private TweenScale					 scaleTween;
	private UILabel						 presentValueLabel;
    /// <summary>
    /// Set when a memory cannot fit in the memory box; presentGetEnd reads it to choose the
    /// overflow message and then resets it.
    /// </summary>
    private bool                         isMax;
    private SceneMgr				     sceneManager;
	private SurfDef.ORDER 				 order;
    private UILabel                      cautionLabel;
    
    MemoryAutoMixWindow autoMixWindow;
    CharaGetProduction  charaGetProduction;
    //全て受け取る用
	private	UIButton				     multiGetBtn;
	private	BoxCollider				     multiGetBtnCollision;
	private ABSprite				     multiGetSprite;
	private UILabel							multiGetLabel;
	private	UILabel					     multiGetExplanationLabel;
	private	UILabel					     multiGetValueLabel;
    PopUpExplanatory                     noItemPopUpWindow;
    
    /// <summary>
    /// Static, so the panel found by the most recent Awake is the one changeChartPanelView moves.
    /// </summary>
    private static UIPanel                chartPanel;
    private bool                          isAutoMix = false;
    public EventDelegate.Callback         NoPresentPopUpCloseEvent;
    
    public bool isGetMemory = false;

    public Camera RadarCamera;

    public bool isOpen = false;

	void Awake(){
		// Each lookup uses a fixed child path; if a child is missing, FindChild returns null and
		// the chained GetComponent throws a NullReferenceException.
		scrollGrid			= gameObject.transform.FindChild("Scroll View/Grid").GetComponent<UIGrid>();
		scrollBar			= gameObject.transform.FindChild("ScrollBar").GetComponent<UIScrollBar>();
		resultWindow		= gameObject.transform.FindChild("ResultWindow").GetComponent<PresentResultWindow>();
		scaleTween			= gameObject.GetComponent<TweenScale>();
		
		presentValueLabel	= gameObject.transform.FindChild("PresentValueLabel").GetComponent<UILabel>();
        cautionLabel        = gameObject.transform.FindChild("CautionLabel").GetComponent<UILabel>();

		multiGetBtn			= gameObject.transform.FindChild("MultiGetBtn").GetComponent<UIButton>();
		multiGetBtnCollision = gameObject.transform.FindChild("MultiGetBtn").GetComponent<BoxCollider>();
		multiGetSprite		= gameObject.transform.FindChild("MultiGetBtn").GetComponent<ABSprite>();
		multiGetLabel		= gameObject.transform.FindChild("MultiGetBtn/Label").GetComponent<UILabel>();
		multiGetExplanationLabel = gameObject.transform.FindChild("MultiValueLabel").GetComponent<UILabel>();
		// Points at the same PresentValueLabel child as presentValueLabel, so the remaining-count
		// text is also grayed with the button.
		multiGetValueLabel	= gameObject.transform.FindChild("PresentValueLabel").GetComponent<UILabel>();

        chartPanel          = gameObject.transform.FindChild("ChartPanel").GetComponent<UIPanel>();

        // RadarCamera is replaced only when a "3DCamera" object carrying a Camera exists;
        // otherwise the inspector value stays.
        var obj3D = GameObject.Find("3DCamera");
        if (obj3D != null && obj3D.GetComponent<Camera>() != null)
        {
            RadarCamera = obj3D.GetComponent<Camera>();
        }


        // The multi-get button stays gray and disabled until createPresentItem has built at least
        // one row.
        changeMultiBtnView(false);
        // The list is static and outlives earlier windows, so leftover auto-mix entries are
        // dropped here.
        autoMixMemoryList.Clear();
        cautionLabel.text = "プレゼントは90日を超えると削除されます";
        sceneManager        = AppMgr.getSceneBaseManager();
		webClient			= WebClient.GetComponent();
	}
	
	void Update(){
		if(isCreating){
			return;
		}
		
		if(presentViewCount >= presentDataList.Count){
			return ;
		}
		
		//HomeDef.PRESENT_FORCLOAD_VALUE個以下表示の場合は強制的にロードする
		if(presentViewCount <= HomeDef.PRESENT_FORCLOAD_VALUE){
			isCreating = true;
			StartCoroutine(createPresentItem());
			return ;
		}
		
		//以外は一番下にスクロールされたらロード
		//初回時は0.01トリガー
		if(presentViewCount > 0 && scrollBar.value < 1.0f){
			return ;
		}
		isCreating = true;
		StartCoroutine(createPresentItem());
	}
	
	/// <summary>
	/// Both overloads ignore a missing balloon; this one shows a given count, the other shows the
	/// current list size.
	/// </summary>
	public void updateBalloon(int presentNum){
		if(countBalloon == null){
			return ;
		}
		countBalloon.setCount(presentNum);
	}
	public void updateBalloon(){
		if(countBalloon == null){
			return ;
		}
		countBalloon.setCount(presentDataList.Count);
	}
	
	/// <summary>
	/// Builds up to PRESENT_LOAD_VALUE rows starting at presentViewCount, one per frame, behind the
	/// loading circle.
	/// </summary>
	private IEnumerator createPresentItem(){
		sceneManager.openCircleLoading(0.502f);
        Vector3	tmpPos = new Vector3();
		for(int i = presentViewCount; i < presentViewCount + HomeDef.PRESENT_LOAD_VALUE; i++){
			if(presentDataList.Count <= i){
				break;
			}
			
			PresentItem	presentItem = Instantiate(Resources.Load<PresentItem>("Prefab/Home/PresentItem")) as PresentItem;
			presentItem.transform.parent		= scrollGrid.transform;
			presentItem.transform.localScale	= Vector3.one;
			
			// Rows are placed by list index: with a row height of 100, entry 3 sits at y = -300.
			tmpPos.y							= -HomeDef.PRESENT_ITEM_HEIGHT * i;
			presentItem.transform.localPosition	= tmpPos;

			UIButton	tapBtn			= presentItem.transform.FindChild("GetBtn").GetComponent<UIButton>();
			// The click delegate's first parameter is bound to this row, so tapPresent receives
			// it; entry 0 is used, which assumes the prefab's onClick list starts empty.
			tapBtn.onClick.Add(new EventDelegate(this, "tapPresent"));
			EventDelegate.Parameter param = tapBtn.onClick[0].parameters[0];
			param.obj = presentItem;
			presentItem.setData(presentDataList[i]);
    
			// A present ID that already has a row keeps the first row, and the duplicate object is
			// destroyed.
			if(!presentList.ContainsKey(presentItem.presentData.presentID)){
				presentList.Add(presentItem.presentData.presentID, presentItem);
			}else{
				Destroy(presentItem.gameObject);
			}
			
			yield return 0;
		}
        
		// Capped at the list size: with 25 presents, 20 shown and a batch of 10, the count becomes
		// 25, not 30.
		presentViewCount = Mathf.Min(presentDataList.Count, presentViewCount + HomeDef.PRESENT_LOAD_VALUE);
        
        if (presentList.Count > 0){
			changeMultiBtnView(true);
        }
        
		isCreating = false;
		sceneManager.hideCircleLoading();
        

		yield return 0;
	}
	
	//プレゼントを単品で取得する処理
	public void tapPresent(PresentItem item){
        presentGetList.Add(item.presentData);
        
        if(item.presentData.type == HomeDef.PresentType.MEMORY){
            if(AppMgr.memoryDataList.Count >= AppMgr.userData.memoryBoxValue){
                isMax = true;
                
                foreach(MemoryData value in AppMgr.memoryDataList.Values){
                    if(value.masterMemoryID == item.presentData.rewardID){
                        isMax = false;
                        break;
                    }
                }
            }
        }
        
        if(isMax){
			// Emptying the list before presentGetEnd makes the count-based message the overflow
			// text as well.
			presentGetList.Clear();
            presentGetEnd();
            return;
        }

		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("present_id", item.presentData.presentID);
		webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "present/receipt", webCallBackGetPresent, wwwForm);
		sceneManager.openCircleLoading(0.502f);
	}
	
	//プレゼントを複数（HomeDef.PRESENT_GET_VALUEを上限）取得する処理
	public void multiGetPresent(){
        int getMemoryCount = 0;
        int newMemoryCount = 0;
        List<int> memoryIDList = new List<int>();
		int presentListCount	= 0;
		while((presentGetList.Count < HomeDef.PRESENT_GET_VALUE)){
			if(presentListCount >= presentDataList.Count){
				break;
			}
			
            if(presentDataList[presentListCount].type == HomeDef.PresentType.MEMORY){
                bool isAddMemory = false;
                foreach(MemoryData value in AppMgr.memoryDataList.Values){
                    if(value.masterMemoryID == presentDataList[presentListCount].rewardID){
                        isAddMemory = true;
                        getMemoryCount++;
                        memoryIDList.Add(presentDataList[presentListCount].rewardID);
                        // The owned-memory branch adds the present and advances the index itself,
                        // so the continue below skips the shared add at the loop end.
                        presentGetList.Add(presentDataList[presentListCount]);
                        presentListCount++;
                        break;
                    }
                }
                
                //現在の所持数+今の取得予定数
                //所持してるか？
                if(!isAddMemory){
                    // Covers a master ID that an earlier present in this same pass has already
                    // claimed.
                    foreach(int id in memoryIDList){
                        if (id == presentDataList[presentListCount].rewardID){
                            isAddMemory = true;
                            getMemoryCount++;
                            presentGetList.Add(presentDataList[presentListCount]);
                            presentListCount++;
                            break;
                        }
                    }
                }
                
                //メモリ取得被り回避
                if(isAddMemory){
                    continue;
                } else {
                // Reaching capacity skips only this present; later non-memory presents and
                // already-owned memories can still be selected.
                if(AppMgr.memoryDataList.Count + newMemoryCount >= AppMgr.userData.memoryBoxValue){
                    isMax = true;
                    presentListCount++;
                    continue;
                    }
                    
                    getMemoryCount++;
                    newMemoryCount++;
                    memoryIDList.Add(presentDataList[presentListCount].rewardID);
                }
            }
			
            presentGetList.Add(presentDataList[presentListCount]);
            
			presentListCount++;
		}
		
		WWWForm wwwForm = new WWWForm();
		string presentIDListStr = string.Empty;
		// Joins the selected IDs with commas, for example presents 12, 9 and 4 become "12,9,4".
		for(int i = 0; i < HomeDef.PRESENT_GET_VALUE; i++){
			if(presentGetList.Count <= i){
				break;
			}

			if(presentIDListStr != string.Empty){
				presentIDListStr += ",";
			}
			
			presentIDListStr += presentGetList[i].presentID;
		}
		
		// Nothing selected, for example when every candidate was a new memory that did not fit,
		// ends without a request; presentGetEnd then shows the overflow text.
		if(presentIDListStr == string.Empty){
			presentGetEnd();
			return ;
		}
		
		wwwForm.AddField("present_id", presentIDListStr);
		webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "present/receipt", webCallBackGetPresent, wwwForm);
		sceneManager.openCircleLoading(0.502f);
	}

	/// <summary>
	/// Applies a receipt reply. Per-receipt auto-mix state is cleared first, and then each returned
	/// present is matched to local data, removed from the list and applied by type. Afterwards,
	/// character productions are queued and the auto-mix queue is sorted, and presentGetEnd ends
	/// the flow. The reply must hold present_list and add_chara keys (add_chara may be null),
	/// because the Dictionary indexer throws on a missing key.
	/// </summary>
	public void webCallBackGetPresent(string text){
        Dictionary<string, object> jsonData         = Json.Deserialize(text) as Dictionary<string, object>;
        MixMemoryListbefore.Clear();
        autoMixMemoryList.Clear();
        autoMixMemoryIdList.Clear();
        ProdMemoryMasterIDList.Clear();
        if(jsonData.ContainsKey("new_get_memory_list")){
            isGetMemory = true;
            foreach(IDictionary memoryJson in (IList)jsonData["new_get_memory_list"]){
                MemoryData memoryData = new MemoryData();
                memoryData.setJsonData(memoryJson);
                memoryData.serialID = System.Convert.ToInt32(memoryJson["memory_serial_id"]);
                if(!newGetMemoryDataList.ContainsKey(memoryData.masterMemoryID)){
                    newGetMemoryDataList.Add(memoryData.masterMemoryID,memoryData);
                }
            }
        }      
        
        // Each returned ID is matched against presentDataList; a presentID still 0 after the
        // search is treated as no match and only logged.
        foreach (IDictionary presentJson in (IList)jsonData["present_list"]){
			HomeDef.PresentData presentData = new HomeDef.PresentData();
			
			foreach(HomeDef.PresentData data in presentDataList){
				if (data.presentID == System.Convert.ToInt32(presentJson["present_id"])){
					presentData = data;
				}
			}
			
			if (presentData.presentID == 0){
                AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "not present id = "+presentJson["present_id"]);
                continue;
			}			
			
			//取得し終わったやつを削除
			PresentItem item;
			if (presentList.TryGetValue(presentData.presentID,out item)){
				item.gameObject.transform.parent = null;
				Destroy(item.gameObject);
				presentList.Remove(presentData.presentID);
			}
			// Lowered with each removal so presentViewCount keeps matching the shortened list, and
			// it never drops below 0.
			presentViewCount = Mathf.Max(0, presentViewCount - 1);
			presentDataList.Remove(presentData);
			
			switch (presentData.type){
				case HomeDef.PresentType.ITEM:
                    //石の所持数
                    if(presentData.rewardID == 1){
						AppMgr.userData.stoneValueUpdate(System.Convert.ToInt32(jsonData["result_stone_pay_num"]), System.Convert.ToInt32(jsonData["result_stone_free_num"]));
                    } else if(presentData.rewardID == 2){
						AppMgr.userData.nowGashaPoint += presentData.presentValue;   
					}else{
						//無かったら
						int itemValue;
						if (!AppMgr.userData.itemValueList.TryGetValue(presentData.rewardID, out itemValue)){
							AppMgr.userData.itemValueList.Add(presentData.rewardID, 0);
						}
						AppMgr.userData.itemValueList[presentData.rewardID] += presentData.presentValue;
					}
					
					break;
					
				case HomeDef.PresentType.MEMORY:
					IDictionary memoryJson     = (IDictionary)presentJson["memory_data"];
					MemoryData getMemory	   = new MemoryData();
					
					getMemory.masterMemoryID	= System.Convert.ToInt32(memoryJson["master_memory_id"]);
					getMemory.userMemoryID		= System.Convert.ToInt32(memoryJson["user_memory_id"]);
                    // The equipped flag is carried over from the copy already held, before
                    // setJsonData fills in the rest.
                    if (AppMgr.memoryDataList.ContainsKey(getMemory.userMemoryID))
                    {
                        getMemory.isEquipment = AppMgr.memoryDataList[getMemory.userMemoryID].isEquipment;
                    }
					
					//エラー
					if(getMemory.masterMemoryID == 0 || getMemory.userMemoryID == 0){
						StartCoroutine(AppMgr.SetError("errorID masterMemoryID = " + getMemory.masterMemoryID + " userMemoryID = " + getMemory.userMemoryID, SurfDef.ErrorType.NULL));
						return ;
					}
					
					getMemory.setJsonData(memoryJson);


					//レベルオーバーか、使われたよ。
					switch (System.Convert.ToInt32(presentJson["type"])) {
					case 0:
                        isMax = true;
						break;
					
					case 1:
						AppMgr.memoryDataList[getMemory.userMemoryID] = getMemory;
						AppMgr.userData.nowMemoryBoxValue += presentData.presentValue;
						break;
						
					case 2:
                        setReseveMemory(getMemory,memoryJson);
                        isGetMemory = true;
						break;
						
					default:
                        StartCoroutine(AppMgr.SetError("presentMemoryError", SurfDef.ErrorType.NULL));
						break;
					}
					
					break;
            }
		}
        // Registers the character-get data and creates the production object that prodNewCharaGet
        // later plays.
        if (jsonData["add_chara"] != null)
        {
            CharaGetProduction.AddProdutionData((IList)jsonData["add_chara"]);
            charaGetProduction = CharaGetProduction.createInstance(sceneManager.objNGUIRoot,sceneManager);
        }
        
        // Queues each registered character, then clears the static getCharaData so the next
        // receipt does not queue them again.
        if (jsonData["add_chara"] != null)
        {
            foreach (CharaGetProduction.ProductionGetStruct produnction in CharaGetProduction.getCharaData)
            {

                charaGetProduction.addProductionID(produnction.character.masterCharaId, produnction.memoryData);
            }
            StartCoroutine(charaGetProduction.startTextureLoading());
            //演出予約が終わったらクリアしておく
            CharaGetProduction.getCharaData.Clear();
        }

	    // Ascending by addition, so the memory with the lowest addition is shown first.
	    if(autoMixMemoryList.Count > 0){
	        autoMixMemoryList.Sort(CompareAutoMixMemoryList);
	    }

		presentGetEnd();
	}
	
    /// <summary>
    /// Records a memory that arrived as response type 2. A "before" snapshot is taken once per user
    /// memory ID per receipt. An owned memory is copied as it is, while an unowned one gets a fresh
    /// MemoryData one level up holding the received memory's initial stats. The snapshot must come
    /// before memoryDataList is updated below, or the before and after values would be the same.
    /// </summary>
    private void setReseveMemory(MemoryData getMemory,IDictionary memoryJson){
                        if(AppMgr.memoryDataList.ContainsKey(getMemory.userMemoryID))
                        {
                            if (!MixMemoryListbefore.ContainsKey(getMemory.userMemoryID)) 
                            {
                                MemoryData beforejsnData = new MemoryData(AppMgr.memoryDataList[getMemory.userMemoryID]);
                                MixMemoryListbefore.Add(getMemory.userMemoryID, beforejsnData);
                            }
                        }else{
                    MemoryData frameMemoryData      = new MemoryData();
                    frameMemoryData.memoryStatus.lv  = frameMemoryData.memoryStatus.lv+1;
                    frameMemoryData.memoryStatus.power      = getMemory.memoryStatus.initPower;
                    frameMemoryData.memoryStatus.speed      = getMemory.memoryStatus.initSpeed;
                    frameMemoryData.memoryStatus.technique  = getMemory.memoryStatus.initTechnique;
                    frameMemoryData.memoryStatus.brain      = getMemory.memoryStatus.initBrain;
                    frameMemoryData.memoryStatus.staminaMax = getMemory.memoryStatus.initStaminaMax;
                    frameMemoryData.memoryStatus.jump       = getMemory.memoryStatus.initJump;
                    if (!MixMemoryListbefore.ContainsKey(getMemory.userMemoryID)) {
                        MixMemoryListbefore.Add(getMemory.userMemoryID, frameMemoryData);
                    }
                }
            
                    // An owned memory is replaced only when the received level or addition is
                    // higher; an unowned one is added.
                    if(AppMgr.memoryDataList.ContainsKey(getMemory.userMemoryID))
                    {
                        if(AppMgr.memoryDataList[getMemory.userMemoryID].memoryStatus.lv < getMemory.memoryStatus.lv 
                        || AppMgr.memoryDataList[getMemory.userMemoryID].addition < getMemory.addition)
							{
                                AppMgr.memoryDataList[getMemory.userMemoryID] = getMemory;
						}
                        }else{
                        AppMgr.memoryDataList.Add(getMemory.userMemoryID, getMemory);
                    }

                        // Exp adds up per memory: two entries for user memory 7 with get_exp 30
                        // and 50 give 80.
                        if (memoryJson.Contains("get_exp"))
                        {
                            int getTmpExp = System.Convert.ToInt32(memoryJson["get_exp"]);
                            if (MixMemoryExpList.ContainsKey(getMemory.userMemoryID))
                            {
                                MixMemoryExpList[getMemory.userMemoryID] += getTmpExp;
                            }
                            else
                            {
                                MixMemoryExpList.Add(getMemory.userMemoryID, getTmpExp);
                            }
                        }

                if(MixMemoryAdditionList.ContainsKey(getMemory.userMemoryID))
                    {
                        if(MixMemoryAdditionList[getMemory.userMemoryID] < getMemory.addition){

                            MixMemoryAdditionList[getMemory.userMemoryID] = getMemory.addition;
                        }
                    }else{
                        MixMemoryAdditionList.Add(getMemory.userMemoryID, getMemory.addition);
                        }
            
                // Each user memory ID is queued at most once per receipt, even if several presents
                // affect it.
                bool isIDMatch = false;
                foreach (MemoryData data in autoMixMemoryList)
                {
                    if (data.userMemoryID == getMemory.userMemoryID)
                    {
                        isIDMatch = true;
                        break;
                    }
                }
                if (!isIDMatch)
                {
                    autoMixMemoryIdList.Add(getMemory.userMemoryID);
                    autoMixMemoryList.Add(getMemory);
                }
    }
    
	/// <summary>
	/// Chooses the result text. An empty presentGetList gives the overflow text, more than one
	/// present gives "N received", and exactly one gives the default. isMax overrides all three and
	/// shows the shop button. The text must be built before presentGetList is cleared. The method
	/// then resets isMax and the scroll bar, updates the remaining count and, once no presents are
	/// left, disables the multi-get button.
	/// </summary>
	public void presentGetEnd(){
        string title = "確認";
        string valueStr = "プレゼントを受け取りました。";
		
        if(presentGetList.Count <= 0){
            valueStr = "メモリーが所持枠をオーバーしています。\nメモリー枠の拡張をしてください。";
        }else if(presentGetList.Count > 1){
			valueStr = presentGetList.Count.ToString() + "件のプレゼントを受け取りました。";
		}

        resultWindow.closeShopBtn();
        if(isMax){
            valueStr = "メモリーが所持枠をオーバーしています。\nメモリー枠の拡張をしてください。";
            resultWindow.openShopBtn();
        }
        
		resultWindow.setInfo(title, valueStr);
        
		isMax = false;
		presentValueLabel.text 	= "残り" + presentDataList.Count + "件";
		scrollBar.value			= 0.01f;
		sceneManager.header.updateStatus();

        resultWindow.opneWindow();
		
        presentGetList.Clear();
		scrollGrid.Reposition();
        
        if(presentDataList.Count <= 0){
			changeMultiBtnView(false);
			multiGetBtnCollision.enabled = false;
		}
        
		sceneManager.hideCircleLoading();
	}
	
	/// <summary>
	/// Enables or disables the multi-get button and tints it white or gray along with its labels
	/// and remaining-count text.
	/// </summary>
	private void changeMultiBtnView(bool _enable){
		multiGetBtn.enabled = _enable;
		
		Color tmpColor = new Color();
		if(_enable){
			tmpColor = Color.white;
		} else {
			tmpColor = Color.gray;
		}
		
		multiGetSprite.color		= tmpColor;
		multiGetBtn.setBtnColorInChild(tmpColor, true);
		multiGetLabel.color			= tmpColor;
		multiGetExplanationLabel.color	= tmpColor;
		multiGetValueLabel.color	= tmpColor;
	}

	//プレゼント一覧取得
	public void openWindow(){
        isOpen = true;
		sceneManager.openCircleLoading(0.502f);
		WWWForm wwwForm		= new WWWForm();
		string webApiUrl	= AppMgr.GetWebServerApiAddr() + "present/list";
		
		webClient.callWebApi(webApiUrl, webCallBackPresentList, wwwForm);
	}

    /// <summary>
    /// Rebuilds presentDataList from the reply and sorts it with a later create_date first. A
    /// missing present_list key is only logged and leaves the list empty. An empty list opens the
    /// "no items" popup instead of the window. Otherwise, the window is activated and scaled in.
    /// </summary>
    public void webCallBackPresentList(string text){
        Dictionary<string,object> jsonData         = Json.Deserialize(text) as Dictionary<string,object>;
    
        presentDataList.Clear();
        
        if (jsonData.ContainsKey("present_list")){
			HomeDef.PresentData presentData;
            if ((IList)jsonData["present_list"] != null){
                presentData = new HomeDef.PresentData();
                foreach (IDictionary presentJson in (IList)jsonData["present_list"]){
					presentData.presentID			= System.Convert.ToInt32(presentJson["id"]);
					presentData.type				= (HomeDef.PresentType)System.Convert.ToInt32(presentJson["reward_type"]);
					presentData.presentValue		= System.Convert.ToInt32(presentJson["value"]);        
					presentData.presentName			= (string)presentJson["name"];
					presentData.presentExplanatory	= (string)presentJson["explanatory"];
					presentData.rewardID			= System.Convert.ToInt32(presentJson["reward_id"]);
					presentData.presentDate			= System.Convert.ToDateTime(presentJson["create_date"]);
					
					if(presentData.type == HomeDef.PresentType.MEMORY){
						presentData.memoryRarity	= System.Convert.ToInt32(presentJson["rarity"]);
					}
					
                    presentDataList.Add(presentData);
                }
            }
			presentValueLabel.text = "残り" + presentDataList.Count + "件";
            updateBalloon(presentDataList.Count);
		presentDataList.Sort(CompareIDDesc);
        }else{
            AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "server data get Failed... jsonData[present_list]");
		}
        
		sceneManager.hideCircleLoading();
		
		if (presentDataList.Count<=0){
            createNoItemPopUp();
			
		}else{
			sceneManager.header.collideEnableAll(true, false);

			if (TutorialMgr.Instance.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.PRESENT))
			{
				SubTutorial.Play(TutorialDef.SERIF_CAT.PRESENT, sceneManager, 20, null);
			}

			gameObject.SetActive(true);
			// activeOff is detached before playing forward, because closeWindow attaches it to
			// deactivate the window when the reverse play finishes.
			EventDelegate.Remove(scaleTween.onFinished, activeOff);
			scaleTween.PlayForward();
			
            sceneManager.header.setExplanatory(@"ミッションやキャンペーンの報酬はこちらで受け取れます");
            sceneManager.header.startBackKey("プレゼント");
			sceneManager.header.setBackKey(closePresnetWindow, "プレゼント");
		}
	}
	
	public void closePresnetWindow(){
		sceneManager.header.collideEnableAll(false, true);
		closeWindow();
	}
	
	/// <summary>
	/// Removes the back-key handler and scales the window out; activeOff runs when the tween
	/// finishes, and the balloon is updated with the remaining count.
	/// </summary>
	public void closeWindow(){
        isOpen = false;
		sceneManager.header.RemoveBackKeyEvent(closePresnetWindow);
		
		EventDelegate.Add(scaleTween.onFinished, activeOff);
		scaleTween.PlayReverse();
		
		updateBalloon(presentDataList.Count);
	}
    
    /// <summary>
    /// The popup's close button calls closePopUpWindow; when NoPresentPopUpCloseEvent is set, it is
    /// also passed through a second setCloseBtn call.
    /// </summary>
    private void createNoItemPopUp(){
            noItemPopUpWindow		    = PopUpExplanatory.createPopUpExplanatory(sceneManager.objNGUIRoot.transform);
            noItemPopUpWindow.setPanelDepth(15);
            noItemPopUpWindow.setDataTextOnly("確認", "アイテムがありません。");
            noItemPopUpWindow.gameObject.transform.FindChild("Window/Contents/TextAndIcon").gameObject.SetActive(false);
            noItemPopUpWindow.setCloseBtn(this, "closePopUpWindow");
            if (NoPresentPopUpCloseEvent != null) {
                noItemPopUpWindow.setCloseBtn(NoPresentPopUpCloseEvent);
            }
    }
    
    /// <summary>
    /// Destroys the popup, closes the present window and turns RadarCamera back on when one is set.
    /// </summary>
    private void closePopUpWindow(){
        if (noItemPopUpWindow != null){
				Destroy(noItemPopUpWindow.gameObject);
			}
			closePresnetWindow();
			
			if(RadarCamera != null){
				RadarCamera.gameObject.SetActive(true);
			}
    }
    
    /// <summary>
    /// Background tap on the auto-mix window; the OnTap callback shows the next queued memory via
    /// autoMixUpdate and then calls the header and footer edit methods with false.
    /// </summary>
    public void tapMemoryAutoMixBG(){
        if(autoMixWindow == null){
            return;
        }
        
        autoMixWindow.OnTap(()=>{
                autoMixUpdate();
                SceneMgr scneMgr = AppMgr.getSceneBaseManager();
                scneMgr.ixheaderEdit(false);
                scneMgr.ixfooterEdit(false);
            });
    }
    
    /// <summary>
    /// Shows the auto-mix result for the front of the queue. Any previous window is destroyed, and
    /// the new one is built under the header with its background wired back to tapMemoryAutoMixBG,
    /// so each tap shows the next entry. The stored memory gets its highest addition, and the
    /// window receives the "before" snapshot and summed exp. isAutoMix is false when the queue is
    /// empty and true once an entry is consumed.
    /// </summary>
    public void autoMixUpdate(){
        isAutoMix = false;
        if(autoMixMemoryList == null || autoMixMemoryList.Count <= 0){
            return;
        }
        
        if(autoMixWindow != null){
            Destroy(autoMixWindow.gameObject);
        }
        
        autoMixWindow = Instantiate(Resources.Load<MemoryAutoMixWindow>("Prefab/MemoryMix/Dynamic/MemoryMixAuto")) as MemoryAutoMixWindow;
        autoMixWindow.transform.parent = sceneManager.header.gameObject.transform;
        autoMixWindow.transform.localScale =  Vector3.one;
        autoMixWindow.transform.localPosition = Vector3.zero;
        autoMixWindow.gameObject.AddComponent<UIPanel>().depth = 20;

        UIButton autoMixBG = autoMixWindow.transform.FindChild("Window/BG").GetComponent<UIButton>();
        EventDelegate.Add(autoMixBG.onClick, tapMemoryAutoMixBG);
                
        int tmpUserMemoryID;
        tmpUserMemoryID = autoMixMemoryList[0].userMemoryID;
        if(AppMgr.memoryDataList.ContainsKey(tmpUserMemoryID))
        {
            MemoryData befortmpMemoryData = new MemoryData();
            if(MixMemoryListbefore.ContainsKey(tmpUserMemoryID))
            {
                befortmpMemoryData = MixMemoryListbefore[tmpUserMemoryID];
            }
            
            if (AppMgr.memoryDataList.ContainsKey(tmpUserMemoryID) && MixMemoryAdditionList.ContainsKey(tmpUserMemoryID))
            {
                AppMgr.memoryDataList[tmpUserMemoryID].addition = MixMemoryAdditionList[tmpUserMemoryID];
            }
            
            int tmpExp = new int();
            if(MixMemoryExpList.ContainsKey(tmpUserMemoryID))
            {
                tmpExp = MixMemoryExpList[tmpUserMemoryID];
            }
            // An ID already handled is dequeued without opening the window again.
            if(!ProdMemoryMasterIDList.Contains(tmpUserMemoryID))
            {
                autoMixWindow.SetInfo(AppMgr.memoryDataList[tmpUserMemoryID],befortmpMemoryData.memoryStatus,tmpExp,befortmpMemoryData.addition);
                autoMixWindow.openWindow();
                
                SceneMgr scneMgr = AppMgr.getSceneBaseManager();
                scneMgr.ixheaderEdit(true);
                scneMgr.ixfooterEdit(true);
            }
            autoMixMemoryList.RemoveAt(0);
            ProdMemoryMasterIDList.Add(tmpUserMemoryID);
            MixMemoryExpList.Remove(tmpUserMemoryID);
            isAutoMix = true;
        }else{
            AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "ERROR：Memory Auto Mix ERROR...");
        }
    }
    
    /// <summary>
    /// Runs after OK. If new characters are waiting, it starts their production and waits frame by
    /// frame until the count reaches 0. Then it shows the first auto-mix result. When no presents
    /// remain, it opens the "no items" popup and closes the window, unless an auto-mix result was
    /// just consumed.
    /// </summary>
    private IEnumerator prodNewCharaGet()
    {
        if (charaGetProduction != null && charaGetProduction.getNewCharaCount() > 0)
        {
                charaGetProduction.gameObject.SetActive(true);
            StartCoroutine(charaGetProduction.startProduction());
        }
        while (charaGetProduction != null && charaGetProduction.getNewCharaCount() > 0)
        {
            yield return 0;
        }

            autoMixUpdate();

        if (presentDataList.Count <= 0){
			createNoItemPopUp();
			if(!isAutoMix){
				closePresnetWindow();
			}
		}
        
        yield return 0;
    }
	
	/// <summary>
	/// Dispatches by the tapped button's object name, so the scene objects must be named exactly
	/// MultiGetBtn, OKBtn or ShopBtn; taps are ignored while rows are being built.
	/// </summary>
	public void tapBtn(){
		if(isCreating){
			return ;
		}
		
		switch(UIButton.current.name){
			case "MultiGetBtn":
				multiGetPresent();
				break;
				
			case "OKBtn":
				resultWindow.closeWindow();
                    StartCoroutine(prodNewCharaGet());
				break;
				
            case "ShopBtn":
                sceneManager.changeScene(SurfDef.Scene.SCENE_SHOP);
                break;
		}
	}
	
	/// <summary>
	/// End of the scale-out tween: destroys all rows and resets paging so the next open starts from
	/// the first present.
	/// </summary>
	public void activeOff(){
		NGUITools.DestroyChildren(scrollGrid.transform);
		presentList.Clear();
		
		presentViewCount		= 0;
		scrollBar.value 		= 0.01f;
		multiGetBtnCollision.enabled  = true;
		resultWindow.closeWindow();
		
		gameObject.SetActive(false);
	}
	
	public int getPresentCount(){
		return presentDataList.Count;
	}
	
	/// <summary>
	/// Despite its name, orders by presentDate with later dates first, because b is compared to a.
	/// </summary>
	public static int CompareIDDesc(HomeDef.PresentData a, HomeDef.PresentData b)
    {
        int retVal = b.presentDate.CompareTo(a.presentDate);

        return retVal;
    }
    
    /// <summary>
    /// Ascending by addition: additions 3 and 1 return 1, so the memory with addition 1 comes
    /// first.
    /// </summary>
    public static int CompareAutoMixMemoryList(MemoryData x, MemoryData y)
    {
        if(x.addition > y.addition){
            return 1;
        
        }else if(x.addition < y.addition){
            return -1;
        }
        
        if(x.addition > y.addition){
            return 1;
        
        }else if(x.addition < y.addition){
            return -1;
        }else{
            return 0;
        }
    }
    
    /// <summary>
    /// Uses the static chartPanel, so an Awake must have run first; the Live2D view is toggled
    /// opposite to the panel.
    /// </summary>
    public static void changeChartPanelView(bool isView){
        HomeMgr.Live2DViewActive(!isView);
        
        chartPanel.gameObject.transform.localPosition = HomeDef.CHART_PANEL_POS;
        chartPanel.gameObject.SetActive(isView);
    }
    
    /// <summary>
    /// True while any auto-mix result is still queued.
    /// </summary>
    public static bool checkMemoryMixProdList()
    {
        if(autoMixMemoryList.Count <= 0)
        {
            return false;
        }
        return true;
    }
}

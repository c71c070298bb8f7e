/*
 * A single row of the point reward board. Create stores the reward data and point name, sets the
 * got mark and calls UpdateView. UpdateView fills the labels and shows either an item icon or a
 * memory texture with its rarity icon, depending on the reward type. For memory rewards, tapping
 * the icon opens a memory detail window through the training or gacha manager passed in through
 * the setters.
 */
using UnityEngine;

public class EventTrainingPointRewardItem : MonoBehaviour
{
	public ABSprite BGSprite;
	public UILabel needPointLabel;
	public UILabel nameLabel;
	public UILabel contentLabel;
	public ABSprite itemIconSprite;
	public GameObject memoryObject;
	public UITexture memoryTexture;
	public GameObject memoryScaleObj;
	public GameObject getObj;
	public UIButton memoryIconButton;
	
	private TrainingDef.PointRewardData rewardData;
	private string pointName;
    private TrainingMgr trainingMgr;
    private GashaMgr gashaMgr;

    /// <summary>
    /// Created the first time a memory reward is shown and reused by later UpdateView calls.
    /// </summary>
    private MemoryRarityIconS rewardMemoryRarityIcon;

	public ABSprite SpecialIcon;
	
	//【生成】
	public static EventTrainingPointRewardItem Create(Transform parent, Vector3 position, TrainingDef.PointRewardData rewardData, bool isGet, string pointName)
	{
		EventTrainingPointRewardItem instance = Instantiate(Resources.Load<EventTrainingPointRewardItem>("Prefab/Training/Dynamic/EventTrainingPointRewardItem")) as EventTrainingPointRewardItem;
		instance.gameObject.transform.parent = parent;
		instance.gameObject.transform.localScale = Vector3.one;
		instance.gameObject.transform.localPosition = position;
		instance.rewardData = rewardData;
		instance.pointName = pointName;
		
		// UpdateView hides this mark again for repeating rewards, whatever isGet was.
		instance.getObj.SetActive(isGet);
		
		instance.UpdateView();
		
		return instance;
	}
	
	//【見た目更新】
	public void UpdateView()
	{
		needPointLabel.text = string.Format("必要{1}：{0}", rewardData.needPoint.ToString("N0"), pointName);
		
		// Repeating rewards never show the got mark; with needPoint 1000 and loopPoint 500, the
		// label ends in 1,000(以降500ptごと).
		if(rewardData.loopPoint > 0)
		{
			getObj.SetActive(false);
			needPointLabel.text += string.Format("(以降{0}ptごと)", rewardData.loopPoint.ToString("N0"));
		}
		
		switch(rewardData.data.rewardType)
		{
				case TrainingDef.RewardType.ITEM:
				nameLabel.text = string.Format("{0} × {1}", rewardData.data.rewardName, rewardData.data.rewardValue.ToString());
				contentLabel.text = rewardData.context;
				// Icon IDs are padded to three digits, so an icon ID of 7 gives item_007.
				itemIconSprite.spriteName = "item_" + AppMgr.getItemIconId(rewardData.data.rewardItemID).ToString("000");
				itemIconSprite.gameObject.SetActive(true);
					
				memoryObject.SetActive(false);
				SpecialIcon.gameObject.SetActive(false);
				// The rarity icon exists only if this row has shown a memory reward before.
				if(null!=rewardMemoryRarityIcon)
				{
					rewardMemoryRarityIcon.gameObject.SetActive(false);
				}

				break;
				
				case TrainingDef.RewardType.MEMORY:
				// The texture is loaded by a coroutine only once; later updates keep the texture
				// already loaded.
				if(memoryTexture.mainTexture == null)
				{
					ASSET asset = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_S, rewardData.data.rewardMemoryData, -1);
					StartCoroutine(Utility.texture2DSetUITexture(memoryTexture,asset,true,true));
				}
				
				nameLabel.text = string.Format("{0} × {1}", rewardData.data.rewardMemoryData.memoryName, rewardData.data.rewardValue.ToString());
				contentLabel.text = rewardData.data.rewardMemoryData.skillData.skillExplnatory;
					
					
				if(null == rewardMemoryRarityIcon)
				{
					// Placed at a fixed offset inside the memory object.
					rewardMemoryRarityIcon = MemoryRarityIconS.createInstance(memoryObject.transform, new Vector3(-216.5f, -50f) );
				}
				rewardMemoryRarityIcon.setRarity( rewardData.data.rewardMemoryData.rarity, true );
				rewardMemoryRarityIcon.gameObject.SetActive(true);
				

				
					memoryObject.SetActive(true);
					itemIconSprite.gameObject.SetActive(false);
					SpecialIcon.gameObject.SetActive(false);
					// The special icon appears only for memories whose special effect text is not
					// empty.
					if(rewardData.data.rewardMemoryData.specialEffectText != null && rewardData.data.rewardMemoryData.specialEffectText != string.Empty)
					{
						SpecialIcon.MakePixelPerfect();
						SpecialIcon.gameObject.SetActive(true);
					}

					if(memoryIconButton != null)
					{
						// Tapping the memory icon opens the detail window through
						// createFullScreenPanel.
						EventDelegate.Add(memoryIconButton.onClick, createFullScreenPanel);
					}

				break;
		}
	}
	public void updateGetObj(int nowPoint)
	{
		// Repeating rewards keep the mark hidden. For other rewards, the mark shows once nowPoint
		// reaches needPoint, so 999 against 1000 hides it and 1000 shows it.
		if(rewardData.loopPoint > 0) return;
		
		getObj.SetActive(false);
		if(rewardData.needPoint <= nowPoint)
		{
			getObj.SetActive(true);
		}
	}
	
	public void setTrainingMgr(TrainingMgr sceneMgr)
	{
		trainingMgr = sceneMgr;
	}

    public void setGashaMgr(GashaMgr sceneMgr)
    { 
        gashaMgr = sceneMgr;
    }
    
    /// <summary>
    /// Returns the height of the background sprite, which is the row's visible size.
    /// </summary>
    public float GetHeight()
    {
        return BGSprite.localSize.y;
    }
    
    public void OnValidate()
    {
        UpdateView();
    }
	
	/// <summary>
	/// メモリータップの時の処理
	/// </summary>
	private void createFullScreenPanel()
	{
		// Runs from the memory icon tap and uses the manager given through setTrainingMgr or
		// setGashaMgr, so the one that matches the current scene must be set.
		Header header = AppMgr.getSceneBaseManager().header;
		header.collideEnableAll(true, false);

		switch(AppMgr.nowScene)
		{
			//トレーニング関連からはトレーニングのやり方で行う
			case SurfDef.Scene.SCENE_TRAINING:

				// The previous scene type lets the back key return to the reward list.
				trainingMgr.preSceneType = trainingMgr.sceneType;
				trainingMgr.sceneType = TrainingDef.TrainingSceneType.REWARD_LIST_DATEIL;
				header.startBackKey(TrainingDef.TITLE_NAME[(int)trainingMgr.sceneType]);
				
				// Any earlier detail window is destroyed so that only one exists at a time.
				if(trainingMgr.rewardMemoryDetail != null)
				{
					Destroy(trainingMgr.rewardMemoryDetail.gameObject);
				}
				trainingMgr.rewardMemoryDetail = MemoryListDetail.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform, MemoryDef.DETAIL_WINDOW_CREATE_POSITION, false);
				trainingMgr.rewardMemoryDetail.gameObject.SetActive(true);
				// Fills the window with this row's memory data before opening it.
				trainingMgr.rewardMemoryDetail.setDetailData(rewardData.data.rewardMemoryData, true, false, true);
				trainingMgr.rewardMemoryDetail.setWindowDepth(10);	//初期Valueは0でメニューは10なので
				trainingMgr.rewardMemoryDetail.openWindow();
				break;

			// The gacha scene follows the same flow, using its own manager and header title table.
			case SurfDef.Scene.SCENE_GASHA:
				gashaMgr.preSceneType = gashaMgr.sceneType;
				gashaMgr.sceneType = GashaDef.GashaSceneType.MEMORY_DETAIL;
				header.startBackKey(GashaDef.HEADER_PICKUP_TITLE[(int)gashaMgr.sceneType]);
				
				if(gashaMgr.rewardMemoryDetail != null)
				{
					Destroy(gashaMgr.rewardMemoryDetail.gameObject);
				}
				gashaMgr.rewardMemoryDetail = MemoryListDetail.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform, MemoryDef.DETAIL_WINDOW_CREATE_POSITION, false);
				gashaMgr.rewardMemoryDetail.gameObject.SetActive(true);
				gashaMgr.rewardMemoryDetail.setDetailData(rewardData.data.rewardMemoryData, true, false, true);
				gashaMgr.rewardMemoryDetail.setWindowDepth(10);	//初期Valueは0でメニューは10なので
				gashaMgr.rewardMemoryDetail.openWindow();

				break;
		}
	}
}

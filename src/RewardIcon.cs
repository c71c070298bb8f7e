/*
 * Shows one training reward as an icon with a "name×count" label. For an item it shows a sprite;
 * for a memory it loads a texture, adds a rarity badge and a special-effect marker, and registers
 * a tap handler. The tap opens a MemoryListDetail window. When a TrainingMgr was given, the window
 * is tracked on that manager and its scene type and header are updated. Otherwise it goes through
 * the static detailWindow and the optional callback. createInstance builds the icon, and setData
 * must run before a tap because the handler reads the stored reward data.
 */
using UnityEngine;

public class RewardIcon : MonoBehaviour
{
	// Inspector
	public ABSprite			itemSprite;
	public GameObject		memoryObj;
	public UITexture		memoryTexture;
	public UILabel			explanatoryLabel;
	public UIButton			memoryIconButton;

	public GameObject		memoryScaleObj;

	// 
	private TrainingDef.RewardData	trainingRewardData;
	private TrainingMgr				trainingMgr;

	public ABSprite			SpecialIcon;

	// 
	MemoryRarityIconS		rewardMemoryRarityIcon;

	// localPlayerの判別とか使わない場合使用される想定
	public static MemoryListDetail detailWindow;
	
	public EventDelegate.Callback	memoryDatailOpenCb;

	// アイコン表示
	public static RewardIcon createInstance(Transform parent){
		// The prefab is loaded from Resources, then attached under parent at its local origin with
		// unit scale.
		RewardIcon prefab	= Instantiate(Resources.Load<RewardIcon>("Prefab/Training/Dynamic/RewardIcon")) as RewardIcon;

		prefab.transform.parent			= parent.transform;
		prefab.transform.localPosition	= Vector3.zero;
		prefab.transform.localScale		= Vector3.one;

		return prefab;
	}

	//----------------------------------------------
	//! @brief		報酬データ設定
	//! @param		rewardData			報酬データ
	//! @param		sceneMgr			トレーニング管理
	//! @param		memoryDatailOpenCb	詳細表示時のコールバック
	//----------------------------------------------
	public void setData(TrainingDef.RewardData rewardData, TrainingMgr sceneMgr, EventDelegate.Callback memoryDatailOpenCb = null){
		// For a reward named "Potion" with value 3, the label reads "Potion×3".
		explanatoryLabel.text = rewardData.rewardName + "×" + rewardData.rewardValue;

		trainingRewardData	= rewardData;
		trainingMgr			= sceneMgr;

		this.memoryDatailOpenCb	= memoryDatailOpenCb;

		switch(rewardData.rewardType){
			case TrainingDef.RewardType.ITEM:
				memoryObj.SetActive(false);
				// "d3" zero-pads the icon id to three digits, so id 7 gives "item_007".
				itemSprite.spriteName = "item_" + AppMgr.getItemIconId(rewardData.rewardItemID).ToString("d3");

				if(rewardMemoryRarityIcon != null){
					rewardMemoryRarityIcon.gameObject.SetActive(false);
				}

				SpecialIcon.gameObject.SetActive(false);
				break;

			case TrainingDef.RewardType.MEMORY:
				// The rarity badge is created on first use and reused on later setData calls; the
				// ITEM branch only hides it.
				if(rewardMemoryRarityIcon == null){
					rewardMemoryRarityIcon = MemoryRarityIconS.createInstance(this.transform, new Vector3(51f, -50f));
				}
				rewardMemoryRarityIcon.gameObject.SetActive(true);

				rewardMemoryRarityIcon.setRarity(rewardData.rewardMemoryData.rarity, true);
				rewardMemoryRarityIcon.setDepth(12);

				ASSET memoryIconAsset = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_S, rewardData.rewardMemoryData, -1);

				SpecialIcon.gameObject.SetActive(false);
				// The special marker appears only when the memory has non-empty effect text;
				// otherwise it stays hidden from the line above.
				if(rewardData.rewardMemoryData.specialEffectText != null && rewardData.rewardMemoryData.specialEffectText != string.Empty){
					SpecialIcon.MakePixelPerfect();
					SpecialIcon.gameObject.SetActive(true);
				}

				StartCoroutine(Utility.texture2DSetUITexture(memoryTexture, memoryIconAsset));

				if(memoryIconButton != null){
					EventDelegate.Add(memoryIconButton.onClick, createFullScreenPanel);
				}
				break;
		}
	}

	// 追加ページ
	private void createFullScreenPanel(){
		if(trainingMgr != null){
			// 画面遷移のシーン設定
			trainingMgr.preSceneType	= trainingMgr.sceneType;
			trainingMgr.sceneType		= TrainingDef.TrainingSceneType.REWARD_POPUP_DATEIL;

			// ヘッダー設定
			Header header	= AppMgr.getSceneBaseManager().header;
			header.collideEnableAll(true, false);
			header.startBackKey(TrainingDef.TITLE_NAME [(int)trainingMgr.sceneType]);
			header.setExplanatory(TrainingDef.EXPLANATORY_NAME [(int)trainingMgr.sceneType]);

			// 報酬詳細を閉じる操作
			if (trainingMgr.rewardMemoryDetail != null){
				// Any earlier detail window on the manager is destroyed, so at most one is kept
				// there.
				Destroy(trainingMgr.rewardMemoryDetail.gameObject);
			}

			trainingMgr.rewardMemoryDetail	= MemoryListDetail.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform,  
						MemoryDef.DETAIL_WINDOW_CREATE_POSITION, false);
			trainingMgr.rewardMemoryDetail.gameObject.SetActive(true);

			trainingMgr.rewardMemoryDetail.setDetailData(trainingRewardData.rewardMemoryData, true, false, true);
			trainingMgr.rewardMemoryDetail.openWindow();
		}
		else {
			SceneMgr sceneMgr	= AppMgr.getSceneBaseManager();
			// ヘッダー設定
			Header header		= sceneMgr.header;

			header.collideEnableAll(true, false);

			//発火先があるならば
			if(memoryDatailOpenCb != null){
				// Runs before the window is created, after header collision is enabled.
				memoryDatailOpenCb();
			}

			// 報酬詳細を閉じる操作
			if (detailWindow != null){
				Destroy(detailWindow.gameObject);
			}

			detailWindow	= MemoryListDetail.createInstance(sceneMgr.objNGUIRoot.transform,  
						MemoryDef.DETAIL_WINDOW_CREATE_POSITION, false);
			detailWindow.gameObject.SetActive(true);

			detailWindow.setDetailData(trainingRewardData.rewardMemoryData, true, false, true);
			detailWindow.openWindow();
		}
	}
}

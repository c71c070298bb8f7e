/*
 * Shows a single league reward as either an item or a memory, with its icon, name, count and
 * description. For a memory, tapping the icon opens a memory detail window that fits the current
 * scene, and it hooks the header menu button to that window. The data kept from setInfo is what
 * the tap handler later shows.
 */
using UnityEngine;


public class LeagueRewardItem : MonoBehaviour 
{
	/// <summary>
	/// 商品アイコンスプライト
	/// </summary>
	public ABSprite iconSprite;
	/// <summary>
	/// メモリアテクスチャ
	/// </summary>
	public UITexture iconTexture;

	/// <summary>
	/// 商品名
	/// </summary>
	public UILabel nameLabel;

	/// <summary>
	/// 商品値
	/// </summary>
	public UILabel valueLabel;

	/// <summary>
	/// 商品解説
	/// </summary>
	public UILabel contentLabel;

	/// <summary>
	/// 商品ボタン
	/// </summary>
	public UIButton rewardButton;
	
	/// <summary>
	/// 商品オブジェクト
	/// </summary>
	public GameObject rewardScaleObject;
	
	///レアリティアイコン親
	public Transform rarityIconParent;

	/// <summary>
	/// 魔法のeasterEGGに使うぞ☆
	/// </summary>
	public ABSprite SpecialIcon;

	/// <summary>
	/// 商品データ
	/// </summary>
	LeagueRewardItemData rewardData;
	/// <summary>
	/// レアリティ
	/// </summary>
	MemoryRarityIconS rewardMemoryRarityIcon;
	
	/// <summary>
	/// 作成処理
	/// </summary>
	/// <param name="parent"></param>
	public static LeagueRewardItem createInstance(Transform parent)
	{
		LeagueRewardItem _objRewardItem = GameObject.Instantiate( Resources.Load<LeagueRewardItem>("Prefab/League/Dynamic/LeagueRewardItem") ) as LeagueRewardItem;
		_objRewardItem.transform.parent = parent;
		_objRewardItem.transform.localScale = Vector3.one;
		_objRewardItem.transform.localPosition = Vector3.zero;
		
		return _objRewardItem;
	}
	
	/// <summary>
	/// 報酬データに情報をセット
	/// </summary>
	/// <param name="rewardItemData">報酬データ</param>
	public void setInfo(LeagueRewardItemData rewardItemData)
	{
		rewardData = rewardItemData;

		switch(rewardItemData.rewardType)
		{
		case LeagueRewardItemData.RewardType.ITEM:
				//アトラスセットしなきゃ・・・
				iconSprite.m_AtlasName = "AtlasItemIcon";
				iconSprite.spriteName = "item_" + AppMgr.getItemIconId(rewardItemData.itemId).ToString("000");
				
				//レアリティアイコン非表示
				if(rewardMemoryRarityIcon != null)rewardMemoryRarityIcon.gameObject.SetActive(false);
				
				//商品名
				MasterDataItem masterDataItem;
				AppMgr.itemMasterDataDictionary.TryGetValue(rewardItemData.itemId, out masterDataItem);
				if(nameLabel != null)
					nameLabel.text = masterDataItem.itemName + " x " + rewardItemData.value;
				//解説文
				if(contentLabel != null)
					contentLabel.text = masterDataItem.itemExplanatory;
			break;
		case LeagueRewardItemData.RewardType.MEMORY:
				//メモリアに変化させる
				ASSET assetData = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_S, rewardItemData.memoryData);
				
				// The texture load runs on AssetLoader.Instance rather than on this component, so
				// it is not one of this object's coroutines.
				AssetLoader.Instance.StartCoroutine( Utility.texture2DSetUITexture(iconTexture, assetData, true, true));
				
				if(rewardMemoryRarityIcon == null)
				{
					//レアリティ
					if(rarityIconParent != null)
					{
						rewardMemoryRarityIcon = MemoryRarityIconS.createInstance(rarityIconParent, Vector3.zero);
					}
					else
					{
						// With no rarity parent assigned, the icon is placed on this object at
						// offset (125, -110).
						rewardMemoryRarityIcon = MemoryRarityIconS.createInstance(transform, new Vector3(125f, -110f));
					}
				}
				
				rewardMemoryRarityIcon.gameObject.SetActive(true);
				rewardMemoryRarityIcon.setRarity(rewardItemData.memoryData.rarity, true);
				
				//商品名
				if(nameLabel != null)
					nameLabel.text = rewardItemData.memoryData.memoryName + " x " + rewardItemData.value;
				//解説文
				if(contentLabel != null){
					contentLabel.text = rewardItemData.memoryData.skillData.skillName + "\n" + rewardItemData.memoryData.skillData.skillExplnatory;
				}

				//eastterEGG（ここは最後に書くと良い
				if(SpecialIcon != null){
					SpecialIcon.gameObject.SetActive(false);
					// The special icon is hidden first and is shown only when the memory has a
					// non-empty special effect text.
					if(rewardItemData.memoryData.specialEffectText != null && rewardItemData.memoryData.specialEffectText != string.Empty ){
						SpecialIcon.MakePixelPerfect();
						SpecialIcon.gameObject.SetActive(true);
					}
				}
				
				//商品タップ処理
				if(rewardButton != null)
					EventDelegate.Add(rewardButton.onClick, tapRewardIcon);
			break;
		default:
			break;
		}
		
		//個数
		if(valueLabel != null)
		{
			valueLabel.text = "x " + rewardItemData.value;
		}
	}
	
	/// <summary>
	/// 報酬選択時呼ばれる
	/// </summary>
	public void tapRewardIcon()
	{
		Header _objHeader = AppMgr.getSceneBaseManager().header;
		_objHeader.collideEnableAll(true);

		switch(AppMgr.nowScene)
		{
		case SurfDef.Scene.SCENE_CONVENTION:
			{
				ConventionMgr _objConvention = (ConventionMgr)AppMgr.getSceneBaseManager();//直参照
				_objConvention.nowSceneType = ConventionDef.SceneType.MEMORY_DATEIL;
				if(_objConvention.memoryDetail != null)Destroy(_objConvention.memoryDetail.gameObject);
				_objConvention.memoryDetail = MemoryListDetail.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform, MemoryDef.DETAIL_WINDOW_CREATE_POSITION, false);
				_objConvention.memoryDetail.gameObject.SetActive(true);
				_objConvention.memoryDetail.setWindowDepth(LeagueDef.REWARD_MEMORY_DETAIL_DEPTH);
				_objConvention.memoryDetail.setDetailData(rewardData.memoryData, true, false, true);
				_objConvention.memoryDetail.openWindow();
				
				_objHeader.startBackKey(ConventionDef.TITLE_TXT[(int)_objConvention.nowSceneType]);
				_objHeader.setExplanatory(ConventionDef.EXPLANATORY_TXT[(int)_objConvention.nowSceneType]);
			}
			return;
		case SurfDef.Scene.SCENE_LEAGUE:
			{
				_objHeader.startBackKey( LeagueDef.LEAGUE_TITLE_TXT[(int)LeagueDef.LeagueSceneType.MEMORY_DATEIL] );
				_objHeader.setExplanatory(LeagueDef.LEAGUE_EXPLANATORY_TXT[(int)LeagueDef.LeagueSceneType.MEMORY_DATEIL]);
				LeagueMgr.sceneType = LeagueDef.LeagueSceneType.MEMORY_DATEIL;
			}
			break;
		case SurfDef.Scene.SCENE_MEMORY_BOARD:
			{
				MemoryBoardMgr _objmb = AppMgr.getSceneBaseManager() as MemoryBoardMgr;
				if(_objmb){
					_objmb.sceneType = MemoryBoardMgr.SCENE_TYPE.MEMORY_DETAIL;
				}
			}
			break;
		}

		EventDelegate.Add(_objHeader.menuBtn.onClick, tapMenuBtn);
		// Any earlier detail window is destroyed before a new one is made, so only one at a time
		// is kept in LeagueMgr.rewardMemoryDetail.
		if(LeagueMgr.rewardMemoryDetail != null)Destroy(LeagueMgr.rewardMemoryDetail.gameObject);
		LeagueMgr.rewardMemoryDetail = MemoryListDetail.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform, MemoryDef.DETAIL_WINDOW_CREATE_POSITION, false);
		LeagueMgr.rewardMemoryDetail.gameObject.SetActive(true);
		LeagueMgr.rewardMemoryDetail.setWindowDepth(LeagueDef.REWARD_MEMORY_DETAIL_DEPTH);
		LeagueMgr.rewardMemoryDetail.setDetailData(rewardData.memoryData, true, false, true);
		LeagueMgr.rewardMemoryDetail.openWindow();
	}
	/// <summary>
	/// メニューボタン
	/// </summary>
	private void tapMenuBtn()
	{
		Header _objHeader = AppMgr.getSceneBaseManager().header;
		if(_objHeader.memoryDetailChart != null)_objHeader.memoryDetailChart = null;
		_objHeader.memoryDetailChart = LeagueMgr.rewardMemoryDetail.memoryStatus.getChart();
		_objHeader.memoryDetailChart.gameObject.SetActive(false);
	}
}

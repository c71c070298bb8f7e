/*
 * Shows one row of the present box. setData shows the name with quantity, the description and the
 * timestamp, then picks the reward visual by present type. ITEM shows an item sprite. MEMORY shows
 * a memory texture with a rarity icon, loaded by a coroutine.
 */
using UnityEngine;
using static HomeDef;

public class PresentItem : MonoBehaviour
{
	public PresentData presentData;
	public UILabel nameLabel		;
	public UILabel explanatoryLabel	;
	public UILabel dateLabel		;
	public ABSprite	rewardSprite		;
	public UITexture rewardTexture		;

	public GameObject rewardMemoryObj	;
	MemoryRarityIconS rewardMemoryRarityIcon;

	public void setData(PresentData data){
		presentData = data;
		nameLabel.text = presentData.presentName + "×" + presentData.presentValue;
		explanatoryLabel.text = presentData.presentExplanatory;
		dateLabel.text = presentData.presentDate.ToString("yyyy/MM/dd HH:mm:ss"); 


		switch(data.type){
			case PresentType.ITEM:
				rewardMemoryObj.gameObject.SetActive(false);
				rewardSprite.gameObject.SetActive(true);
				// The reward ID is mapped to its icon ID, zero-padded to three digits: icon 12
				// gives "item_012".
				rewardSprite.spriteName = "item_"+AppMgr.getItemIconId(data.rewardID).ToString("000");
				break;

			case PresentType.MEMORY:
				rewardSprite.gameObject.SetActive(false);
				rewardMemoryObj.gameObject.SetActive(true);
				// The rarity icon is created once and reused when the row is filled again.
				if(rewardMemoryRarityIcon == null){
					rewardMemoryRarityIcon = MemoryRarityIconS.createInstance(rewardMemoryObj.transform,new Vector3(-246,-50));
				}
				if(data.memoryRarity > 0){
						rewardMemoryRarityIcon.setRarity(data.memoryRarity,true);
						rewardMemoryRarityIcon.setDepth(9);
				}else{
					rewardMemoryRarityIcon.gameObject.SetActive(false);;
				}
				// A MemoryData holding only the master ID and rarity is enough to build the S-size
				// memory icon asset.
				MemoryData newData = new MemoryData();
				newData.masterMemoryID = data.rewardID;
				newData.rarity = data.memoryRarity;
				ASSET assetdata = new ASSET();
				assetdata = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_S, newData,-1);
				StartCoroutine(Utility.texture2DSetUITexture(rewardTexture, assetdata, true,true));
				break;
		}
	
	}
}

/*
 * Displays one reward as "name×count" with either an item sprite or a memory texture, depending on
 * the reward type. setInfo reads this from a server record, while setInfoItem and setInfoMemory
 * set the same fields directly. For a memory reward the texture is cleared to mark it as not
 * loaded. loadMemoryTexture fetches it only for the memory type and only while it is still empty,
 * so repeated calls don't reload it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// コンベンション報酬のアイコン
/// </summary>
public class ConventionHomeRewardIcon : MonoBehaviour {
	/// <summary>
	/// 報酬名
	/// </summary>
	public UILabel namelabel;
	
	/// <summary>
	/// アイテムアイコン
	/// </summary>
	public ABSprite itemIconSprite;
	
	/// <summary>
	/// メモリアルアイコンのスケール調整用
	/// </summary>
	public GameObject memoryIconScaleObj;
	
	/// <summary>
	/// メモリアルアイコン
	/// </summary>
	public UITexture memoryIconTexture;
	
	/// <summary>
	/// 報酬タイプ
	/// </summary>
	public int rewardType;
	
	/// <summary>
	/// アイテムID
	/// </summary>
	public int rewardID;
	
	/// <summary>
	/// 生成処理
	/// </summary>
	/// <param name="parent">親オブジェクトのTransform</param>
	/// <returns>作成したコンベンション報酬アイコン</returns>
	public static ConventionHomeRewardIcon createInstance(Transform parent)
	{
		string path = "Prefab/Convention/ConventionHomeRewardIcon";
		ConventionHomeRewardIcon instance = (ConventionHomeRewardIcon)Instantiate( Resources.Load<ConventionHomeRewardIcon>( path ) );
		instance.transform.parent = parent;
		instance.transform.localScale = Vector3.one;
		instance.transform.localPosition = Vector3.zero;
		return instance;
	}
	
	/// <summary>
	/// JSONデータから情報を取得して表示
	/// </summary>
	/// <param name="jsonData">コンベンション報酬データ</param>
	public void setInfo(System.Collections.IDictionary jsonData)
	{
		
		// The label joins name and count with "×", e.g. reward_name "X" and reward_num 3 give
		// "X×3".
		namelabel.text =  Convert.ToString( jsonData["reward_name"] ) + "×" + Convert.ToString( jsonData["reward_num" ] );
		rewardID = Convert.ToInt32( jsonData["reward_item_id"] );
		rewardType = Convert.ToInt32( jsonData["reward_type" ] );
		
		//タイプ毎にアイコン、アウトラインの表示設定
		switch (rewardType)
		{
		// Type 1 is an item; its sprite name pads the id to at least three digits, e.g. 7 gives
		// "item_007" and 1234 gives "item_1234".
		case 1:
			memoryIconScaleObj.SetActive(false);
			itemIconSprite.spriteName = "item_" + rewardID.ToString( "d3" );
			itemIconSprite.gameObject.SetActive(true);
			break;
		case BannerDef.REWORD_TYPE_MEMORY:
			itemIconSprite.gameObject.SetActive(false);
			// Clearing the texture marks it as not loaded, so loadMemoryTexture will fetch it
			// later.
			memoryIconTexture.mainTexture = null;
			memoryIconScaleObj.SetActive(true);
			break;
		// Any other type hides both icons, leaving only the label.
		default:
			memoryIconScaleObj.SetActive(false);
			itemIconSprite.gameObject.SetActive(false);
			break;
		}
	}
	
	/// <summary>
	/// アイテム報酬を直接設定して表示
	/// </summary>
	/// <param name="rewardName">報酬名</param>
	/// <param name="rewardValue">報酬数量</param>
	/// <param name="rewardItemID">アイテムID</param>
	public void setInfoItem(string rewardName, int rewardValue,  int rewardItemID)
	{
		namelabel.text =  rewardName + "×" + rewardValue.ToString();
		// This gives the same state setInfo sets for type 1.
		rewardType = 1;
		rewardID = rewardItemID;
		memoryIconScaleObj.SetActive(false);
		itemIconSprite.spriteName = "item_" + rewardID.ToString( "d3" );
		itemIconSprite.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// メモリアル報酬を直接設定して表示
	/// </summary>
	/// <param name="rewardName">報酬名</param>
	/// <param name="rewardValue">報酬数量</param>
	/// <param name="rewardMemoryID">メモリアルID</param>
	public void setInfoMemory(string rewardName, int rewardValue,  int rewardMemoryID)
	{
		namelabel.text =  rewardName + "×" + rewardValue.ToString();
		rewardType = BannerDef.REWORD_TYPE_MEMORY;
		rewardID = rewardMemoryID;
		itemIconSprite.gameObject.SetActive(false);
		memoryIconTexture.mainTexture = null;
		memoryIconScaleObj.SetActive(true);
	}
	
	/// <summary>
	/// メモリアルのテクスチャを読み込んで表示
	/// </summary>
	public void loadMemoryTexture ()
	{
		// Only memory rewards, which setInfo and setInfoMemory mark with REWORD_TYPE_MEMORY, have a texture.
		if(rewardType != BannerDef.REWORD_TYPE_MEMORY)
		{
			return;
		}
		
		if(memoryIconTexture.mainTexture == null)
		{
			// The asset name is the memory id padded to five digits, e.g. 42 gives "00042", looked
			// up in the MEMORY_S bundle type.
			ASSET loadAsset = Utility.packageAssetData( AssetBundleDef.BundleNameType.MEMORY_S, rewardID.ToString("d5") );
			// The coroutine runs on this component, so the icon must be active when this is
			// called.
			StartCoroutine( Utility.texture2DSetUITexture( memoryIconTexture, loadAsset ) );
		}
	}
}

/*
 * Shows one row of an item list. createInstance loads the prefab under a parent, resets its local
 * position and scale, and fills it from an item master record and a count. Awake finds the child
 * labels and sprite by name, so setData depends on Awake having run first; Instantiate runs Awake
 * when the prefab is active.
 */
using UnityEngine;

public class ItemListIcon : MonoBehaviour
{	
	UILabel nameLabel		;
	UILabel explanatoryLabel;
	UILabel countLabel		;

	ABSprite itemSprite;

	public static ItemListIcon createInstance(GameObject _parent,MasterDataItem _master,int _count){
		var instance = Instantiate(Resources.Load<ItemListIcon>("Prefab/ItemList/Dynamic/ItemListIcon")) as ItemListIcon;
		instance.gameObject.transform.parent = _parent.transform;
		instance.gameObject.transform.localPosition = Vector3.zero;
		instance.gameObject.transform.localScale = Vector3.one;
		instance.setData(_master,_count);
		return instance;
	}

	void Awake(){
		nameLabel = gameObject.transform.FindChild("NameLabel").GetComponent<UILabel>();
		explanatoryLabel = gameObject.transform.FindChild("ExplanatoryLabel").GetComponent<UILabel>();
		countLabel = gameObject.transform.FindChild("CountLabel").GetComponent<UILabel>();
		itemSprite = gameObject.transform.FindChild("ItemSprite").GetComponent<ABSprite>();
	}

	public void setData(MasterDataItem master,int count){
		nameLabel.text = master.itemName;
		explanatoryLabel.text = master.itemExplanatory;
		updateCount(count);
		// Pads the icon ID to three digits: iconID 7 gives the sprite name "item_007".
		itemSprite.spriteName = "item_" + master.iconID.ToString("d3");
	}

	public void updateCount(int count){
		// Counts above 999999 are capped in the label: 1234567 shows "×999999+", while 42 shows
		// "×42".
		if(count > 999999){
			countLabel.text = "×"+999999+"+";
		}else{
			countLabel.text = "×"+count;
		}
	}	

}

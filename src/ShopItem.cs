/*
 * One purchasable row in a shop category. create loads the prefab, stores the item data and the
 * detail and tap callbacks, then calls OnValidate to draw the row. OnValidate also runs in the
 * editor when inspector values change, which is why it returns early on null data.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour {
	public UISprite iconSprite;
	public UILabel titleLabel;
	public UILabel amountLabel;
	public UISprite graySprite;
	public UILabel priceLabel;

	[HideInInspector]
	public ShopDef.ItemSet data;

	public delegate void tapCallBack(ShopItem item);

	tapCallBack detailCb;
	tapCallBack tapCb;

	public static ShopItem create(Transform parent,ShopDef.ItemSet data,tapCallBack detailCb=null,tapCallBack tapCb=null){

		var instance = Instantiate(Resources.Load<ShopItem>("Prefab/ItemShop/Dynamic/ShopItem"));
		instance.transform.parent = parent;
		instance.transform.localScale = Vector3.one;
		instance.transform.localPosition = Vector3.zero;

		instance.data = data;
		instance.detailCb = detailCb;
		instance.tapCb = tapCb;

		instance.OnValidate();

		return instance;

	}

	public void OnValidate(){
		if(data == null)return;
		iconSprite.spriteName = "shop_item_icon_" + data.iconId;
		iconSprite.MakePixelPerfect();
		titleLabel.text = data.name;
		// Remaining = limitNum - buyNum: limit 3 with 1 bought shows "あと2回". A limitNum of 0 means
		// unlimited, and the remaining text is cleared.
		amountLabel.text = string.Format("あと{0}回",data.limitNum - data.buyNum);
		priceLabel.text = string.Format("{0} 消費",data.price);

		if(data.limitNum == 0){
			amountLabel.text = string.Empty;
		}

		// The row is grayed out only when a limit exists and is used up, e.g. limit 3 with 3
		// bought.
		graySprite.gameObject.SetActive(data.limitNum - data.buyNum <= 0 && data.limitNum != 0);

	}

	public void tap(){

		// The same sold-out rule blocks the purchase tap.
		if(data.limitNum - data.buyNum <= 0 && data.limitNum != 0){
			return;
		}
		if(tapCb != null){
			tapCb(this);
		}

	}

	public void detailTap(){
		if(detailCb != null){
			detailCb(this);
		}
	}




	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

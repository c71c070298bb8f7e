/*
 * Button for one shop category, showing its name, icon and end date. Tapping it stores the
 * category ID in ItemShopMgr.currentTypeId, which the item shop scene uses to filter its items,
 * and then switches to that scene.
 */
using UnityEngine;

public class ShopItemButton : MonoBehaviour {

	public UISprite icon;
	public UILabel dateLabel;
	public UILabel titleLabel;
	[HideInInspector]
	public ShopDef.ItemSetTypeInfo typeInfo;

	public static ShopItemButton create(Transform parent,ShopDef.ItemSetTypeInfo typeInfo){
		var instance = Instantiate(Resources.Load<ShopItemButton>("Prefab/ItemShop/Dynamic/ShopItemButton"));
		instance.transform.parent = parent;
		instance.transform.localScale = Vector3.one;
		instance.transform.localPosition = Vector3.zero;

		instance.typeInfo = typeInfo;
		instance.OnValidate();

		return instance;
	}

	public void OnValidate(){
		if(typeInfo == null)return;
		titleLabel.text  = typeInfo.name;
		icon.spriteName = "item_shop_top_icon_" + typeInfo.iconId;
		icon.MakePixelPerfect();

		// The Japanese calendar formats the month, day, weekday and time. The year is formatted
		// separately with the default culture, so it stays a four-digit Western year.
		var culture = new System.Globalization.CultureInfo("ja-JP",true);
	
		culture.DateTimeFormat.Calendar = new System.Globalization.JapaneseCalendar();
	
		dateLabel.text = typeInfo.endDate.ToString("yyyy")+typeInfo.endDate.ToString(" M/d(ddd) H:mm" ,culture) + " まで";
	}

	public void tap(){
		ItemShopMgr.currentTypeId = typeInfo.id;
		var currentScene = AppMgr.getSceneBaseManager();

		currentScene.changeScene(SurfDef.Scene.SCENE_ITEM_SHOP);
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

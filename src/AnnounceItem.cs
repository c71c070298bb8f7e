/*
 * One announcement row: createInstance spawns the prefab under a parent at local origin and unit
 * scale, then fills it from a dictionary with the keys id, url, title, date, type and banner. The
 * getters hand the stored values to whatever handles the tap registered through setTapEvent.
 */
using System;
using UnityEngine;
using System.Collections;
using LitJson;
using MiniJSON;

public class AnnounceItem : MonoBehaviour {

	AnnounceDef.AnnounceType type;
	private int id;
	private int banner_id;
	private string url;
	public UILabel explantionText;
	public ABSprite bannerSprite;
	
	public ABSprite typeBG;
	public UILabel typeLabel;
	public UILabel dateLabel;
	public ABSprite newSprite;
	public UIButton tapBtn;


	//インスタンス生成
	public static AnnounceItem createInstance(Transform _parent,IDictionary _data)
	{
		AnnounceItem ret = Instantiate(Resources.Load<AnnounceItem>("Prefab/Announce/Dynamic/AnnounceItem")) as AnnounceItem;
		ret.transform.parent = _parent;
		ret.transform.localPosition = Vector3.zero;
		ret.transform.localScale = Vector3.one;
		ret.init(_data);
		return ret;
	}

	//アイテムの初期化
	private void init(IDictionary _data)
	{
		id = Convert.ToInt32(_data["id"]);
		url = (string)_data["url"];
		explantionText.text = (string)_data["title"];
		dateLabel.text	= (string)_data["date"];
		type = (AnnounceDef.AnnounceType)Convert.ToInt32(_data["type"]);
		setType(type);
		
		banner_id = Convert.ToInt32(_data["banner"]);
		// The banner sprite is named by the banner ID as a string.
		bannerSprite.spriteName = banner_id.ToString();
		
		// The new badge shows when this ID is not in AppMgr.announceIDList.
		bool isNew = !AppMgr.announceIDList.Contains(id);
		changeNewIconView(isNew);
	}

	//初期化の表示データの差し替えなど
	public void setType(AnnounceDef.AnnounceType _type)
	{
		type = _type;
		typeBG.spriteName = "subtitle_bg";
		// The type's integer value indexes both COLOR_TYPE and ICON_NAME.
		typeBG.color = AnnounceDef.COLOR_TYPE[(int)_type];
		typeLabel.text = AnnounceDef.ICON_NAME[(int)_type];
	}
	
	public void setTapEvent(EventDelegate.Callback _function)
	{
		EventDelegate.Add(tapBtn.onClick, _function);
	}

	//値を取り出す
	public AnnounceDef.AnnounceType getType()
	{
		return type;
	}
	
	public int getID()
	{
		return id;
	}

	public int getBannerID()
	{
		return banner_id;
	}


	public string getURL()
	{
		return url;
	}
	public void changeNewIconView(bool _isView)
	{
		newSprite.gameObject.SetActive(_isView);
	}
}

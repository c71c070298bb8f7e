/*
 * Holds one album page of 20 fixed icon slots, named MemoryListIcon0 to MemoryListIcon19 and
 * created empty with their buttons disabled in Awake. setIcon fills the slot picked from a serial
 * ID, loads its texture, then enables the button; getIconMemoryData reads a slot back by object
 * name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AlbumPage : MonoBehaviour {

	private UIGrid iconGrid;
	private UILabel indexLabel;
	
	private Dictionary<string,MemoryListIcon> memoryIconDictinary = new Dictionary<string, MemoryListIcon>();

	void Awake ()
	{
		iconGrid		= gameObject.transform.FindChild("IconGrid").GetComponent<UIGrid>();
		indexLabel		= gameObject.transform.FindChild("Index/Label").GetComponent<UILabel>();

		for(int i = 0; i < 20; i++)
		{
			MemoryListIcon prefabMemoryListIcon = Instantiate(Resources.Load<MemoryListIcon>("Prefab/MemoryList/MemoryListIcon")) as MemoryListIcon;
			prefabMemoryListIcon.transform.parent = this.iconGrid.transform;
			prefabMemoryListIcon.changeDisplay(MemoryListDef.MemoryDisplayState.NONE);
			prefabMemoryListIcon.gameObject.GetComponent<UIButton>().enabled = false;
			prefabMemoryListIcon.name = "MemoryListIcon"+i;
			memoryIconDictinary.Add(prefabMemoryListIcon.gameObject.name,prefabMemoryListIcon);
		}
		iconGrid.enabled = true;
	}
	
	public IEnumerator setIcon(int serial,MemoryData _memoryData,EventDelegate _tapEvent)
	{
			// The slot is (serial-1)%20, e.g. serial 27 goes to MemoryListIcon6 and serial 20 to
			// MemoryListIcon19.
			int id = (serial-1)%20;
			
			MemoryListIcon icon;
			memoryIconDictinary.TryGetValue("MemoryListIcon"+id,out icon);
			
			icon.setMemoryData(_memoryData);
			icon.changeDisplay(MemoryListDef.MemoryDisplayState.RARITY);
			// The button is enabled and given the tap event only after the texture coroutine
			// finishes.
			yield return StartCoroutine(setAseetTexture(_memoryData,icon));
			
			UIButton iconButton = icon.gameObject.GetComponent<UIButton>();
			iconButton.enabled = true;
			iconButton.onClick.Add(_tapEvent);
		yield return 0;
	}
	
	/// <summary>
	/// Builds a MEMORY_S asset description for the memory and waits for Utility to load it onto the
	/// icon's texture.
	/// </summary>
	private IEnumerator setAseetTexture(MemoryData _memoryData ,MemoryListIcon _icon)
	{
		
		/*************************/
		// アセットバンドル生成
		/*************************/
		ASSET asset = new ASSET();
		
		// バンドルタイプ識別
		asset = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_S,_memoryData);
		
		//テクスチャデータをDLLから取得
		yield return StartCoroutine(Utility.texture2DSetUITexture(_icon.getIconTexture(),
		                                                          asset,true,true,default(Vector3?),null,false));
		
	}

	public void setIndexLabel(int _index ,int _maxIndex)
	{
		indexLabel.text = _index.ToString()+" / "+ _maxIndex.ToString();
	}
	
	/// <summary>
	/// An unknown name logs an error and returns a new empty MemoryData instead of null.
	/// </summary>
	public MemoryData getIconMemoryData(String _objectName)
	{
		MemoryData ret = new MemoryData();
		
		MemoryListIcon refData = null;
		memoryIconDictinary.TryGetValue(_objectName,out refData);
		if(refData == null)
		{
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR,"getIconMemoryData：return null data");
			return ret;
		}
		ret = refData.getMemoryData();
		
		return ret;
	}
}

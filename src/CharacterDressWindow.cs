/*
 * Keeps the single dress-slot icon in a static field so CharacterDetailWindow can refresh it.
 * initOrganizeScene rebuilds the icon under the grid and greys out the clear button unless some
 * memory has a dress ID above zero for this character. It then starts loading the equipped dress
 * texture.
 */
using UnityEngine;

public class CharacterDressWindow : MonoBehaviour {
	
	//
	// メンバ
	//
	CharacterDetailMgr charaDetailMgr;
	CharaData		characterData;
	
	public UIGrid grid;
	
	public static CharacterEquipmentIcon icon;
	
	public UIButton dressClearButton;
	
	void Start () {
	}
	
	public void initOrganizeScene(   CharacterDetailMgr _charaDetailMgr
									, CharaData _charaData) {
		charaDetailMgr	= _charaDetailMgr;
		characterData	= _charaData;
		
		//以下で再度取得して再度作成するので、子供は全削除する
		foreach (Transform object1 in grid.transform)
		{
			Object.DestroyImmediate(object1.gameObject);
		}
		
		icon = CharacterEquipmentIcon.createInstance(grid.transform,0,CharacterEquipmentIconDef.EquipementType.DRESS,characterData.DressMemory, charaDetailMgr);

        //着せ替えが取得できているかの判定を行う
        bool flag = false;
        // Scans every memory, stopping at the first one with a dress for this character.
        foreach (MemoryData m in AppMgr.memoryDataList.Values)
        {
            if (m.getDressId(_charaData.masterCharaId) > 0)
            {
                flag = true;
                break;
            }
        }

        icon.Grayout.SetActive(!flag);
        dressClearButton.isEnabled = flag;

        icon.transform.parent				= grid.transform;
		icon.transform.localPosition		= Vector3.zero;
		icon.transform.localScale			= Vector3.one;
		
		if(_charaData != null && characterData.DressMemory != null)
		{
			// Runs the coroutine on AssetLoader.Instance rather than on this component.
			AssetLoader.Instance.StartCoroutine(icon.loadMemoryTexture(characterData.DressMemory.userMemoryID));
			
		}
	}
	
	//
	// アップデート
	//
	void Update () {

	}
	
}

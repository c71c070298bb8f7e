/*
 * Builds the row of rarity stars for a memory from a prefab loaded through Resources.
 * createInstance makes and places the row; setRarity then rebuilds the star sprites under a UIGrid
 * and lines them up. setDepth later acts only on the stars made by the last setRarity call.
 */
using UnityEngine;

using System.Collections.Generic;

public class MemoryRarityIconS : MonoBehaviour {
	
	public GameObject rarityObj;
	public UIGrid rarityGrid;

	/// <summary>
	/// Holds the stars from the last setRarity call so that setDepth can reach them.
	/// </summary>
	List<ABSprite> raritySpriteList = new List<ABSprite>();

	/// <summary>
	/// Loads the prefab, makes a copy, attaches it to parent at the given local position and resets
	/// its scale to one.
	/// </summary>
	public static MemoryRarityIconS createInstance(Transform parent, Vector3 position) {
		string path = "Prefab/Common/MemoryRarityIconS";
		var prefab = Resources.Load<MemoryRarityIconS> (path);
		var obj = UnityEngine.Object.Instantiate<MemoryRarityIconS> (prefab);
		obj.transform.parent = parent;
		obj.transform.localPosition = position;
		obj.transform.localScale = Vector3.one;
		
		return obj;
	}

	/// <summary>
	/// レアリティの情報を基に、レアリティのオブジェクトを作成する
	/// </summary>
	/// <param name="rarity">レアリティ</param>
	/// <param name="isSizeS">SにするかLにするか</param>
	public void setRarity(int rarity , bool isSizeS = true) {
		// Clears the old stars first, so calling this again replaces the row instead of adding to
		// it.
		gameObject.SetActive(true);
		
		foreach( Transform child in rarityGrid.transform ) {
			GameObject.Destroy (child.gameObject);
		}
		raritySpriteList.Clear();
		// Makes one star per rarity point, so rarity 0 or below leaves the grid empty.
		for (int i = 1; i <= rarity; i++) {
			string path = "Prefab/Common/RarityStar";
			if (!isSizeS) {
				path = "Prefab/Gasha/RarityStar";
			}
            var prefab = Resources.Load<ABSprite>(path);
			ABSprite star = GameObject.Instantiate (prefab) as ABSprite;
            // At or above RARITY_MAX, only the first star gets a different sprite name, picked by
            // size.
            if (rarity >= SurfDef.RARITY_MAX && i == 1) {
				if (!isSizeS) {
				star.spriteName = "star_1";
				}else{
				star.spriteName = "rarity_icon_1";
				}
            }
			star.gameObject.name = "RarityStar" + i.ToString ();
			star.gameObject.transform.parent = rarityGrid.transform;
			star.gameObject.transform.localScale = Vector3.one;
			// Each star is forced to 21 by 21 whatever size its prefab has.
			star.width = 21;
			star.height = 21;
			raritySpriteList.Add(star);
		}
		if (!isSizeS) {
			// The large stars are placed 16 apart in the grid, while the small ones keep the
			// spacing the grid already has.
			rarityGrid.cellWidth = 16;
		}
		rarityGrid.enabled = true;
		rarityGrid.Reposition ();
		rarityGrid.repositionNow = true;

	}

	public void setMemoryDetailMainInfo() {
		// Fixed position and 0.8 scale for the memory detail screen; this overrides the placement
		// from createInstance.
		gameObject.transform.localPosition = new Vector3(50,-49,0);
		gameObject.transform.localScale = new Vector3(0.8f,0.8f,1);
	}

	public void setDepth(int depth) {
		foreach(var rs in raritySpriteList) {
			rs.depth = depth;
		}
	}
}

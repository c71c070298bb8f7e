/*
 * Static comparison functions for sorting memories and their list icons. Each one orders by a
 * single key, highest first, by passing b before a into Compare. When the keys are equal it falls
 * back to master ID in ascending order, so ties always get the same order.
 */
using UnityEngine;

public class SortCaluculation : MonoBehaviour {
	
	/// <summary>
	/// マスターIDでのソートの比較処理
	/// </summary>
	private static int CompareByMasterID(MemoryData aData, MemoryData bData) {
		//IDの古い順
		if ((aData.masterMemoryID - bData.masterMemoryID) > 0) {
			// Orders by master ID in ascending order: IDs 5 and 3 give 5 − 3 = 2 > 0, so 1 is
			// returned and 3 sorts first.
			return 1;
		} else if ((aData.masterMemoryID - bData.masterMemoryID) < 0) {
			return -1;
		} else {
			return 0;
		}
	}
	
	
	/// <summary>
	/// トータルパワーでのソートの比較処理
	/// </summary>
	public static int CompareByTotal(MemoryData aData, MemoryData bData) {
		// Swapping the arguments puts higher totals first: a = 100 and b = 80 give Compare(80,
		// 100) = −1, so a sorts before b.
		int compared = Compare(bData.memoryStatus.totalPower, aData.memoryStatus.totalPower);
		return compared != 0 ? compared : CompareByMasterID(aData, bData);
	}

	public static int CompareByTotalListIcon(MemoryListIcon aData, MemoryListIcon bData) {
		// Here the total is recomputed through calcTotalPower on every comparison, while
		// CompareByTotal reads the stored totalPower.
		int compared = Compare(bData.getMemoryData().memoryStatus.calcTotalPower(), aData.getMemoryData().memoryStatus.calcTotalPower());
		return compared != 0 ? compared : CompareByMasterID(aData.getMemoryData(), bData.getMemoryData());
	}

	public static int CompareByLevel(MemoryData aData, MemoryData bData) {
		int compared = Compare(bData.memoryStatus.lv, aData.memoryStatus.lv);
		return compared != 0 ? compared : CompareByMasterID(aData, bData);
	}

	/// <summary>
	/// レアリティでのソートの比較処理
	/// </summary>
	public static int CompareByRarity(MemoryData aData, MemoryData bData) {
		int compared = Compare(bData.rarity, aData.rarity);
		return compared != 0 ? compared : CompareByMasterID(aData, bData);
	}

	public static int CompareByGet(MemoryData aData, MemoryData bData) {
		// The larger getDay sorts first.
		int compared = Compare(bData.getDay, aData.getDay);
		return compared != 0 ? compared : CompareByMasterID(aData, bData);
	}

	/// <summary>
	/// アイコン版メモリー並び替え
	/// お気に入り判定実装（ここだけIconからリストに持っていってる）
	/// </summary>
	public static int CompareByFavorite(MemoryIcon aIcon, MemoryIcon bIcon, MemoryData aData, MemoryData bData) {
		// bool compares false < true, so icons whose lock icon is active sort first. The
		// MemoryData arguments are only used for the master ID tie-break.
		int compared = Compare(bIcon.lockIcon.activeSelf, aIcon.lockIcon.activeSelf);
		return compared != 0 ? compared : CompareByMasterID(aData, bData);
	}

	public static int CompareByFavorite(MemoryListIcon aIcon, MemoryListIcon bIcon, MemoryData aData, MemoryData bData) {
		int compared = Compare(bIcon.lockSprite.gameObject.activeSelf, aIcon.lockSprite.gameObject.activeSelf);
		return compared != 0 ? compared : CompareByMasterID(aData, bData);
	}

	/// <summary>
	/// サーブでのソートの比較処理
	/// </summary>
	public static int CompareByServe(MemoryData aData, MemoryData bData) {
		// The action status getters are called anew on every comparison; the five action-status
		// comparers below follow this pattern.
		int compared = Compare(bData.memoryStatus.getServeStatus(), aData.memoryStatus.getServeStatus());
		return compared != 0 ? compared : CompareByMasterID(aData, bData);
	}
	
	
	/// <summary>
	/// レシーブでのソートの比較処理
	/// </summary>
	public static int CompareByReceive(MemoryData aData, MemoryData bData) {
		int compared = Compare(bData.memoryStatus.getReceiveStatus(), aData.memoryStatus.getReceiveStatus());
		return compared != 0 ? compared : CompareByMasterID(aData, bData);
	}

	/// <summary>
	/// トスでのソートの比較処理
	/// </summary>
	public static int CompareByToss(MemoryData aData, MemoryData bData) {
		int compared = Compare(bData.memoryStatus.getTossStatus(), aData.memoryStatus.getTossStatus());
		return compared != 0 ? compared : CompareByMasterID(aData, bData);
	}

	/// <summary>
	/// スパイクでのソートの比較処理
	/// </summary>
	public static int CompareBySpike(MemoryData aData, MemoryData bData) {
		int compared = Compare(bData.memoryStatus.getSpikeStatus(), aData.memoryStatus.getSpikeStatus());
		return compared != 0 ? compared : CompareByMasterID(aData, bData);
	}

	
	/// <summary>
	/// ブロックでのソートの比較処理
	/// </summary>
	public static int CompareByBlock(MemoryData aData, MemoryData bData) {
		int compared = Compare(bData.memoryStatus.getBlockStatus(), aData.memoryStatus.getBlockStatus());
		return compared != 0 ? compared : CompareByMasterID(aData, bData);
	}

	
	/// <summary>
	/// パワーでのソートの比較処理
	/// </summary>
	public static int CompareByPow(MemoryData aData, MemoryData bData) {
		int compared = Compare(bData.memoryStatus.power, aData.memoryStatus.power);
		return compared != 0 ? compared : CompareByMasterID(aData, bData);
	}

	/// <summary>
	/// スピードでのソートの比較処理
	/// </summary>
	public static int CompareBySpd(MemoryData aData, MemoryData bData) {
		int compared = Compare(bData.memoryStatus.speed, aData.memoryStatus.speed);
		return compared != 0 ? compared : CompareByMasterID(aData, bData);
	}

	/// <summary>
	/// テクニックでのソートの比較処理
	/// </summary>
	public static int CompareByTec(MemoryData aData, MemoryData bData) {
		int compared = Compare(bData.memoryStatus.technique, aData.memoryStatus.technique);
		return compared != 0 ? compared : CompareByMasterID(aData, bData);
	}


	/// <summary>
	/// ブレーンでのソートの比較処理
	/// </summary>
	public static int CompareByBrn(MemoryData aData, MemoryData bData) {
		int compared = Compare(bData.memoryStatus.brain, aData.memoryStatus.brain);
		return compared != 0 ? compared : CompareByMasterID(aData, bData);
	}

	/// <summary>
	/// スタミナでのソートの比較処理
	/// </summary>
	public static int CompareByStm(MemoryData aData, MemoryData bData) {
		int compared = Compare(bData.memoryStatus.staminaMax, aData.memoryStatus.staminaMax);
		return compared != 0 ? compared : CompareByMasterID(aData, bData);
	}
	

	/// <summary>
	/// ジャンプでのソートの比較処理
	/// </summary>
	public static int CompareByJmp(MemoryData aData, MemoryData bData) {
		int compared = Compare(bData.memoryStatus.jump, aData.memoryStatus.jump);
		return compared != 0 ? compared : CompareByMasterID(aData, bData);
	}
	
	
	/// <summary>
	/// キャラIDでのソートの比較処理
	/// </summary>
	public static int CompareByCharacterId (MemoryData aData, MemoryData bData) {
		// Unlike the other comparers this one is ascending, and it checks the chara slots in the
		// order 1, 6, 5, 4, 3, 2 before falling back to master ID.
		int compared = Compare(aData.setCharaId1, bData.setCharaId1);
		if (compared == 0) compared = Compare(aData.setCharaId6, bData.setCharaId6);
		if (compared == 0) compared = Compare(aData.setCharaId5, bData.setCharaId5);
		if (compared == 0) compared = Compare(aData.setCharaId4, bData.setCharaId4);
		if (compared == 0) compared = Compare(aData.setCharaId3, bData.setCharaId3);
		if (compared == 0) compared = Compare(aData.setCharaId2, bData.setCharaId2);
		return compared != 0 ? compared : CompareByMasterID(aData, bData);
	}

	/// <summary>
	/// Reduces CompareTo to exactly −1, 0 or 1; a must not be null for reference types.
	/// </summary>
	static int Compare<T>(T a, T b) where T : System.IComparable{
		if (a.CompareTo(b) < 0) {
			return -1;
		} else if(a.CompareTo(b) > 0) {
			return 1;
		} else {
			return 0;
		}
	}
}

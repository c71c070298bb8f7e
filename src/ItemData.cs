using UnityEngine;

/// <summary>
/// アイテム情報
/// </summary>
public class ItemData  {
	/// <summary>
	/// 回復アイテム種別
	/// </summary>
	public enum RecoveryItemType : int {
		/// <summary> 種別なし </summary>
		NONE = 0,
		/// <summary> テンション回復 </summary>
		TENSION = 1,
		/// <summary> スタミナ回復 </summary>
		STAMINA = 2,
	}

	/// <summary>
	/// 回復アイテム情報
	/// </summary>
	public struct RecoveryItemData {
		/// <summary>
		/// アイテムID
		/// </summary>
		public int itemID;

		/// <summary>
		/// アイテム名称
		/// </summary>
		public string itemName;

		/// <summary>
		/// 説明文
		/// </summary>
		public string explanatory;
		
		/// <summary>
		/// 回復アイテム種別
		/// </summary>
		public ItemData.RecoveryItemType type;
		
		/// <summary>
		///	回復量
		/// </summary>
		public int value;
		
		/// <summary>
		/// ％回復か固定回復かの判定
		/// </summary>
		public bool isPercent;

		/// <summary>
		///	現時点ではレストポイントアイテム等
		/// </summary>
		public int recoveryPoint;
	}
}

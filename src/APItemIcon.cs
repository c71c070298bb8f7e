/*
 * Drives one AP item row: Awake finds the child widgets by fixed child paths, and setInfo fills
 * them from master data. Master ID 1 is treated as money, which raises the count label's limit and
 * replaces the description with a fixed text.
 */
using UnityEngine;

/// <summary>
/// APアイテムアイコン用クラス
/// </summary>
public class APItemIcon : MonoBehaviour {

	private const string	COIN_EXPLANATORY		= "使用するとAPがMAX値分回復する。";

	public ABSprite			icon;			//アイテムアイコン
	public UILabel			itemName;		//アイテム名
	public UILabel			count;			//アイテムの個数
	public UILabel			explanatory;	//アイテム説明文
	public UIButton			btn;			//使うボタン

	public int				id;				//マスタID
	public MasterDataItem.ItemType	type;	//アイテムタイプ


	/// <summary>
	/// 子要素生成時に行われる処理
	/// </summary>
	void Awake () {
		// FindChild returns null for a missing child, so the prefab must contain each of these
		// paths.
		icon		= this.gameObject.transform.FindChild ("ItemIcon").GetComponent<ABSprite> ();
		itemName	= this.gameObject.transform.FindChild ("NameLabel").GetComponent<UILabel> ();
		count		= this.gameObject.transform.FindChild ("ItemValue/ValueLabel").GetComponent<UILabel> ();
		explanatory	= this.gameObject.transform.FindChild ("ExplanatoryLabel").GetComponent<UILabel> ();
		btn			= this.gameObject.transform.FindChild ("UseBtn").GetComponent<UIButton> ();
	}

	//------------------------------------------------------------------
	/// <summary>
	/// 情報を更新する
	/// </summary>
	/// <param name="_masterId">マスタID.</param>
	/// <param name="_iconId">アイコンID(int)</param>
	/// <param name="_itemName">アイテム名</param>
	/// <param name="_count">アイテムの個数</param>
	/// <param name="_explanatory">説明文.</param>
	public void setInfo(int _masterId, int _iconId, string _itemName, int _count, string _explanatory) {
		id						= _masterId;
		// The icon ID is padded to three digits, so 5 gives "item_005"; the ABSprite then looks up
		// the split atlas that holds that sprite.
		icon.spriteName 		= "item_" + _iconId.ToString("000");
		itemName.text			= _itemName;
		count.text				= _count.ToString();
		explanatory.text		= _explanatory;

		// 金額である場合はMAX値を少し変更する
		if (id == 1) {
			// LabelNumberLimit is optional, and the limit is raised only when the label carries
			// one.
			LabelNumberLimit l = count.GetComponent<LabelNumberLimit> ();
			if (l != null) {
				l.nLimit = HeaderDef.MAX_MONEY_VALUE;
			}

			// 説明文の文言調整
			explanatory.text		= COIN_EXPLANATORY;
		}
	}
}

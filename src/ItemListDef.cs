/*
 * Supplies the item list screen's texts and held-count cap: counts follow the × sign, and
 * COUNT_MAX of 999999 pairs with the + marker in COUNT_MAX_TEXT.
 */
using UnityEngine;

public class ItemListDef
{
	//-----------------------------------------
	//定数
	//-----------------------------------------
	public const string HEADER_BACK_KEY_NAME = "アイテム";
	public const string HEADER_MARQUEE_NAME = "所持しているアイテムの一覧です。";
	//所持数text
	public const string COUNT_TEXT = "×";
	//カウントの上限
	public const int COUNT_MAX = 999999;
	//見栄え補正
	public const string COUNT_MAX_TEXT = "+";
	//所持数が無い時
	public const string POPUP_TEXT = "アイテムを所持していません。";
	//終了したイベントアイテムは非表示になります
	public static string ATTENTION_TEXT = "終了したイベントアイテムは非表示になります。";
}

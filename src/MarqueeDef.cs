/*
 * Holds the scrolling marquee texts per screen. Home, presents, missions, payment and exchange
 * each get one string. The gasha array has five entries, two of them empty, and the device-change
 * array has four entries, all empty.
 */
using UnityEngine;

public class MarqueeDef
{
	//-----------------------------------------
	//定数
	//-----------------------------------------
	//ホーム画面
	public const string MARQUEE_HOME = "練習でキャラクターを育成してチームを強化しよう!!"; 
	//プレゼント受取り箱
	public const string MARQUEE_PRESENT = "ミッションやキャンペーンの報酬はこちらで受け取れます";
	//ミッション
	public const string MARQUEE_MISSION = "ミッションの内容と報酬を確認できます";
	//ガシャ
	public static string[] MARQUEE_GASHA = 
	{
		"ガシャで新たなメモリーをゲットしてチームを強化しよう!!",
		"排出されるメモリーの一覧です",
		string.Empty,
		string.Empty,
		"メモリーの提供割合一覧です"
	};
	//決済
	public const string MARQUEE_PAYMENT = "飛翔コインを購入できます";
	//機種変更
	public static string[] MARQUEE_CHANGE_DEVICE =
	{
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty
	};
	//交換
	public const string MARQUEE_EXCHANGE = "いろいろなアイテムを交換して入手できます";
}

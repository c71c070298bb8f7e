using UnityEngine;

/// <summary>
/// 共通定義
/// </summary>
public class CommonDefine
{
	/// <summary>
	/// 入力文字列の種類（値はその入力の最大文字数）
	/// </summary>
	public enum StringFormat
	{
		USER_ID		= 9,	// ユーザーID（SurfDef.PLAYER_ID_LENGTH 桁）
		CHANGE_CORD	= 8,	// 機種変更コード
	}
}

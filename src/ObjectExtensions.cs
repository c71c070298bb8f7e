using UnityEngine;

public static class ObjectExtensions{
	/// <summary>
	/// int型などのオブジェクトを数値を３桁ごとにカンマ区切りにで表記する
	/// 日本語だと()万()億の単位が出ないので注意
	/// </summary>
	/// <returns>The comma.</returns>
	/// <param name="self">Self.</param>
	public static string withComma(this object self){
		// For example 1234567 gives "1,234,567"; the group separator follows the current culture.
		return string.Format("{0:#,##0}", self);
	}
}

/*
 * Wraps PlayerPrefs so key names are stored as SHA-1 hex digests and values as encrypted Base64
 * strings, with ints and floats stored as text. Each Set writes and saves at once. Every method
 * catches exceptions and logs them through AppMgr.DebugLog instead of throwing. The getters fall
 * back to "", 0 or -1.
 */
using System;
using UnityEngine;

/// <summary>
/// 暗号化PlayerPrefsを操作するクラス
/// </summary>
public static class EncryptPlayerPrefs
{
	/// <summary>
	/// 指定したPlayerPrefsのKeyを削除.
	/// </summary>
	/// <param name="key">削除Key.</param>
	public static void DeleteKey(string key)
	{
		try
		{
			// The key must be hashed exactly as Set hashes it to reach the same entry.
			PlayerPrefs.DeleteKey(Encrypt.SHA1(key));
		}
		catch (Exception ex)
		{
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, ex.ToString());
		}
	}

	/// <summary>
	/// 暗号化して指定したPlayerPrefsに書き込む.
	/// </summary>
	/// <param name="key">指定Key.</param>
	/// <param name="value">書き込み数値.</param>
	public static void Set(string key, string value)
	{
		try
		{
			// An empty value is stored as an empty string, and GetString reads that back as empty.
			PlayerPrefs.SetString(Encrypt.SHA1(key), Encrypt.EncryptStringToBase64(value));
			PlayerPrefs.Save();
		}
		catch (Exception ex)
		{
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, ex.ToString());
		}
	}

	/// <summary>
	/// 暗号化して指定したPlayerPrefsに書き込む.
	/// </summary>
	/// <param name="key">指定Key.</param>
	/// <param name="value">書き込み数値.</param>
	public static void Set(string key, int value)
	{
		try
		{

			// int.ToString and the float overload below use the current culture, and the parsers
			// in the getters do too.
			PlayerPrefs.SetString(Encrypt.SHA1(key), Encrypt.EncryptStringToBase64(value.ToString()));
			PlayerPrefs.Save();
		}
		catch (Exception ex)
		{
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, ex.ToString());
		}
	}

	/// <summary>
	/// 暗号化して指定したPlayerPrefsに書き込む.
	/// </summary>
	/// <param name="key">指定Key.</param>
	/// <param name="value">書き込み数値.</param>
	public static void Set(string key, float value)
	{
		try
		{
			PlayerPrefs.SetString(Encrypt.SHA1(key), Encrypt.EncryptStringToBase64(value.ToString()));
			PlayerPrefs.Save();
		}
		catch (Exception ex)
		{
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, ex.ToString());
		}
	}

	/// <summary>
	/// デバイスにPlayerPrefのデータを保存
	/// </summary>
	public static void Save()
	{
		try
		{
			PlayerPrefs.Save();
		}
		catch (Exception ex)
		{
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, ex.ToString());
		}
	}

	/// <summary>
	///指定したPlayerPrefsのKeyの文字列を取得
	/// </summary>
	/// <returns>Key指定文字列(string).</returns>
	/// <param name="key">指定Key.</param>
	public static string GetString(string key)
	{
		try
		{
			string text = PlayerPrefs.GetString(Encrypt.SHA1(key));
			// A missing key reads as "" from PlayerPrefs.GetString, so the result is empty.
			if (text.Length == 0)
			{
				return string.Empty;
			}

			return Encrypt.DecryptStringToBase64(text);
		}
		catch (Exception ex)
		{
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, ex.ToString());
			return string.Empty;
		}
	}

	/// <summary>
	///指定したPlayerPrefsのKeyの数値を取得
	/// </summary>
	/// <returns>Key指定数値(int).</returns>
	/// <param name="key">指定Key.</param>
	public static int GetInt(string key)
	{
		try
		{
			string text = PlayerPrefs.GetString(Encrypt.SHA1(key));
			if (text.Length == 0)
			{
				return 0;
			}
			
			// Parsing fails on text written by the float setter, such as "1.5". The catch then
			// logs it and returns 0.
			return int.Parse(Encrypt.DecryptStringToBase64(text));
		}
		catch (Exception ex)
		{
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, ex.ToString());
			return 0;
		}
	}

	/// <summary>
	///指定したPlayerPrefsのKeyの数値を取得
	/// </summary>
	/// <returns>Key指定数値(float).</returns>
	/// <param name="key">指定Key.</param>
	public static float GetFloat(string key)
	{
		try
		{
			string text = PlayerPrefs.GetString(Encrypt.SHA1(key));
			if (text.Length == 0)
			{
				// A missing or unparsable value gives -1, which is distinct from a stored 0.
				return -1.0f;
			}
			
			return float.Parse(Encrypt.DecryptStringToBase64(text));
}
		catch (Exception ex)
		{
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, ex.ToString());
			return -1.0f;
		}
	}
}

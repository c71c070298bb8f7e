/*
 * Static Rijndael CBC helpers that use one fixed key and IV, plus Base64 string wrappers and a
 * lowercase SHA-1 hex digest. EncryptPlayerPrefs hashes its key names with SHA1 and stores its
 * values through the Base64 pair.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// 暗号化クラス(暗号化ライブラリーとして使用する).
/// </summary>
public static class Encrypt
{
	/// <summary>
	/// Both arrays are shared by every call. Setting Key throws unless the key is 16, 24 or 32
	/// bytes, and setting IV throws unless the IV is 16 bytes (the default block size).
	/// </summary>
	private static byte[] m_Key	= System.Text.Encoding.UTF8.GetBytes("REPLACE_WITH_32_BYTE_KEY_0000000");
	private static byte[] m_Iv	= System.Text.Encoding.UTF8.GetBytes("REPLACE_IV_16B00");

	#region AES暗号化.
	/// <summary>
	/// データを暗号化
	/// </summary>
	/// <param name="data">Data.</param>
	public static byte[] SetEncrypt(byte[] data)
	{
		MemoryStream memoryStream		= new MemoryStream();
		Rijndael rijndael				= Rijndael.Create();
		rijndael.Mode					= CipherMode.CBC;
		rijndael.Key					= m_Key;
		rijndael.IV						= m_Iv;

		CryptoStream cryptoStream		= new CryptoStream(memoryStream, rijndael.CreateEncryptor(), CryptoStreamMode.Write);
		cryptoStream.Write(data, 0, data.Length);

		// Closing the CryptoStream writes the final padded block into memoryStream.
		// MemoryStream.ToArray still works after Close.
		cryptoStream.Close();
		memoryStream.Close();

		return memoryStream.ToArray();
	}

	/// <summary>
	/// 文字列を暗号化、暗号化されたデータをBase64形式で出力する
	/// </summary>
	/// <param name="str">文字列.</param>
	public static string EncryptStringToBase64(string str)
	{
		// An empty string returns empty without encrypting. A null string throws on Length.
		if (str.Length == 0)
		{
			return string.Empty;
		}

		byte[] data			= System.Text.Encoding.UTF8.GetBytes(str);
		byte[] encodeData	= SetEncrypt(data);

		// With the default PKCS7 padding, a 5-byte plaintext becomes one 16-byte block, which
		// encodes to 24 Base64 characters.
		return Convert.ToBase64String(encodeData);
	}

	/// <summary>
	/// data->暗号化されたデータ
	/// </summary>
	/// <returns>復号データ.</returns>
	/// <param name="data">Data.</param>
	public static byte[] SetDecrypt(byte[] data)
	{
		MemoryStream memoryStream		= new MemoryStream();
		Rijndael rijndael				= Rijndael.Create();
		rijndael.Mode					= CipherMode.CBC;
		rijndael.Key					= m_Key;
		rijndael.IV						= m_Iv;
		CryptoStream cryptoStream		= new CryptoStream(memoryStream, rijndael.CreateDecryptor(), CryptoStreamMode.Write);

		cryptoStream.Write(data, 0, data.Length);

		// Closing removes the padding. A wrong key or corrupted data makes this throw
		// CryptographicException.
		cryptoStream.Close();
		memoryStream.Close();

		return memoryStream.ToArray();
	}

	/// <summary>
	///Base64形式の暗号化文字列をデコードして復号する
	/// </summary>
	/// <returns>復号された文字列.</returns>
	/// <param name="base64">Base64形式の暗号化文字列.</param>
	public static string DecryptStringToBase64(string base64)
	{
		if (base64.Length == 0)
		{
			return string.Empty;
		}

		// Input that is not valid Base64 throws FormatException.
		byte[] decodeData	= Convert.FromBase64String(base64);
		byte[] decryptData	= SetDecrypt(decodeData);

		return Encoding.UTF8.GetString(decryptData);
	}
	#endregion

	#region SHA-1ハッシュ関数.
	/// <summary>
	/// 文字列をSHA-1形式でハッシュにして返却する.
	/// </summary>
	/// <returns>ハッシュ化された文字列.</returns>
	/// <param name="str">文字列.</param>
	public static string SHA1(string str)
	{
		if (str.Length == 0)
		{
			return string.Empty;
		}

		string value = string.Empty;
		byte[] data = System.Text.Encoding.UTF8.GetBytes(str);
		var sha1 = new SHA1CryptoServiceProvider();
		byte[] bs = sha1.ComputeHash(data);
		sha1.Clear();
		// BitConverter produces pairs like "AB-CD". Lowercasing and removing the dashes leaves 40
		// hex characters.
		value = System.BitConverter.ToString(bs).ToLower().Replace("-", string.Empty);

		return value;
	}
	#endregion
}

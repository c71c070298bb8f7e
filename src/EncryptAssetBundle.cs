/*
 * Encrypts and decrypts asset bundle bytes with Rijndael in CBC mode, using a 256-bit block, a
 * 256-bit key and zero padding. The key and IV come from strings in SurfDef. Encrypt rounds its
 * output up to a multiple of 32 bytes. Decrypt returns a buffer as long as its input, so any zero
 * padding remains at the end of the result.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// Assetbundle用暗号化ライブラリ.
/// </summary>
public class EncryptAssetBundle
{
	// ブロックサイズ.
	private const int BlockSize	= 256;
	// キーサイズ.
	private const int KeySize	= 256;

	/// <summary>
	/// Assetbundleデータ暗号化.
	/// </summary>
	/// <returns>The encrypt.</returns>
	/// <param name="binData">Bin data.</param>
	public byte[] Encrypt(byte[] binData)
	{
		// 暗号化ライブラリ.
		RijndaelManaged rijndaelMg	= new RijndaelManaged();
		// Zero padding rounds the length up to a whole 32-byte block, so 100 input bytes encrypt
		// to 128.
		rijndaelMg.Padding			= PaddingMode.Zeros;
		rijndaelMg.Mode				= CipherMode.CBC;
		rijndaelMg.KeySize			= KeySize;
		// With a 256-bit block and key, CreateEncryptor needs a 32-byte key and a 32-byte IV, and
		// throws otherwise.
		rijndaelMg.BlockSize		= BlockSize;

		// Key や　IVの型を作成
		// AES_Encrypt_Key 32byte
		byte[] key	= new byte[0];
		// AES_Encrypt_Initial_Vectore 16byte
		byte[] iv	= new byte[0];

		// 文字列をバイトに保存
		key			= Encoding.UTF8.GetBytes(SurfDef.ENCRYPT_KEY_AB);
		iv			= Encoding.UTF8.GetBytes(SurfDef.ENCRYPT_IV_AB);

		ICryptoTransform encryptor	= rijndaelMg.CreateEncryptor(key, iv);
		MemoryStream msEncrypt		= new MemoryStream();
		CryptoStream csEncrypt		= new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);

		// 暗号化して csEncrypt に流す
		byte[] writeData			= binData;
		csEncrypt.Write(writeData, 0, writeData.Length);
		// FlushFinalBlock writes the last zero-padded block before the buffer is read.
		csEncrypt.FlushFinalBlock();
		byte[] encrypted			= msEncrypt.ToArray();

		return encrypted;
	}

	/// <summary>
	/// Assetbundleデータ複号.
	/// </summary>
	/// <returns>The decrypt.</returns>
	/// <param name="binData">Bin data.</param>
	public byte[] Decrypt(byte[] binData)
	{
		//暗号ライブラリ
		RijndaelManaged rijndaelMg	= new RijndaelManaged();

		//パディングは使わない（8の倍数問題対策になる）
		rijndaelMg.Padding			= PaddingMode.Zeros;

		//復号はCBCモード
		rijndaelMg.Mode				= CipherMode.CBC;

		//鍵のサイズをセット
		rijndaelMg.KeySize			= KeySize;

		//暗号化ブロックサイズを256bitにセット
		rijndaelMg.BlockSize		= BlockSize;

		//Key や　IVの型を作成
		byte[] key					= Encoding.UTF8.GetBytes(SurfDef.ENCRYPT_KEY_AB);
		byte[] iv					= Encoding.UTF8.GetBytes(SurfDef.ENCRYPT_IV_AB);

		//復号クラス
		ICryptoTransform decryptor	= rijndaelMg.CreateDecryptor(key, iv);
		
		//暗号文の復号処理
 		byte[] encrypted			= binData;
		// The output buffer is the same size as the ciphertext. Zero padding is not stripped, so
		// trailing zero bytes remain.
		byte[] tmp					= new byte[encrypted.Length];
		System.IO.MemoryStream msDecrypt	= new System.IO.MemoryStream(encrypted);
		System.Security.Cryptography.CryptoStream csDecrypt
			= new System.Security.Cryptography.CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);

		// A single Read fills the buffer. Its return count is not checked, and the whole buffer is
		// returned.
		csDecrypt.Read(tmp, 0, tmp.Length);

		return tmp;
	}
}

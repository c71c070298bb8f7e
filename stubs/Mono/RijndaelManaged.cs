// Stand-in for the Mono class library's RijndaelManaged, compiled into the game (and the server stand-in):
// Unity's Mono runtime supports 128/192/256-bit Rijndael blocks, .NET only 128 (EncryptAssetBundle uses 256).
// CBC mode with PaddingMode.Zeros or None; the cipher is the BouncyCastle.Cryptography package's RijndaelEngine.
using System;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;

namespace System.Security.Cryptography
{
	public sealed class RijndaelManaged : SymmetricAlgorithm
	{
		public RijndaelManaged()
		{
			LegalBlockSizesValue = new[] { new KeySizes(128, 256, 64) };
			LegalKeySizesValue = new[] { new KeySizes(128, 256, 64) };
			BlockSizeValue = 128;
			KeySizeValue = 256;
			FeedbackSizeValue = 128;
		}

		public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV) { return new RijndaelTransform(this, rgbKey, rgbIV, true); }
		public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV) { return new RijndaelTransform(this, rgbKey, rgbIV, false); }
		public override void GenerateKey() { KeyValue = RandomNumberGenerator.GetBytes(KeySizeValue / 8); }
		public override void GenerateIV() { IVValue = RandomNumberGenerator.GetBytes(BlockSizeValue / 8); }
	}

	sealed class RijndaelTransform : ICryptoTransform
	{
		readonly CbcBlockCipher cbc;
		readonly bool encrypt;
		readonly PaddingMode padding;
		readonly int bs;

		public RijndaelTransform(SymmetricAlgorithm algo, byte[] key, byte[] rgbIV, bool encrypt)
		{
			if (key == null || (key.Length != 16 && key.Length != 24 && key.Length != 32))
				throw new CryptographicException("Rijndael key must be 16, 24 or 32 bytes.");
			// Only CBC is accepted, while Mono's RijndaelManaged also runs ECB; SymmetricAlgorithm
			// starts in CBC, so the default mode passes.
			if (algo.Mode != CipherMode.CBC)
				throw new CryptographicException("Only CBC mode is supported.");
			// Mono also supports PKCS7, ANSIX923 and ISO10126, but they are refused here;
			// SymmetricAlgorithm defaults to PKCS7, so a caller must set Padding to Zeros or None
			// before creating a transform.
			if (algo.Padding != PaddingMode.Zeros && algo.Padding != PaddingMode.None)
				throw new CryptographicException("Only PaddingMode.Zeros and None are supported.");
			this.encrypt = encrypt;
			padding = algo.Padding;
			bs = algo.BlockSize / 8;
			if (rgbIV == null || rgbIV.Length < bs)
				throw new CryptographicException("IV must be at least " + bs + " bytes.");
			cbc = new CbcBlockCipher(new RijndaelEngine(algo.BlockSize));
			cbc.Init(encrypt, new ParametersWithIV(new KeyParameter(key), rgbIV, 0, bs));
		}

		public int InputBlockSize { get { return bs; } }
		public int OutputBlockSize { get { return bs; } }
		public bool CanTransformMultipleBlocks { get { return true; } }
		public bool CanReuseTransform { get { return true; } }

		public int TransformBlock(byte[] input, int inOff, int count, byte[] output, int outOff)
		{
			if (count % bs != 0) throw new CryptographicException("Input is not a whole number of blocks.");
			for (int o = 0; o < count; o += bs) cbc.ProcessBlock(input, inOff + o, output, outOff + o);
			return count;
		}

		// The last part, zero-padded to a whole block when encrypting (decrypted zeros stay, as in Mono); then back to the IV.
		public byte[] TransformFinalBlock(byte[] input, int inOff, int count)
		{
			int len = count;
			if (count % bs != 0)
			{
				if (!encrypt || padding == PaddingMode.None) throw new CryptographicException("Input is not a whole number of blocks.");
				len = count + bs - count % bs;
			}
			byte[] data = new byte[len];
			Array.Copy(input, inOff, data, 0, count);
			TransformBlock(data, 0, len, data, 0);
			cbc.Reset();
			return data;
		}

		public void Dispose() { }
	}
}

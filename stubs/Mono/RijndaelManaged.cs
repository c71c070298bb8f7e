// Stand-in for the Mono class library's RijndaelManaged, compiled into the game (and the server stand-in):
// Unity's Mono runtime supports 128/192/256-bit Rijndael blocks, .NET only 128 (EncryptAssetBundle uses 256).
// The Rijndael cipher (key and block 128/192/256 bit) in CBC mode with PaddingMode.Zeros or None.
using System;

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
		static readonly byte[] S = new byte[256], SInv = new byte[256], Exp = new byte[256], Log = new byte[256];

		static RijndaelTransform()
		{
			// GF(2^8) powers of 3, then S-box = affine map of the multiplicative inverse.
			int p = 1;
			for (int i = 0; i < 255; i++)
			{
				Exp[i] = (byte)p;
				Log[p] = (byte)i;
				p ^= X2(p);
			}
			for (int x = 0; x < 256; x++)
			{
				int b = x == 0 ? 0 : Exp[(255 - Log[x]) % 255];
				b ^= (b << 1) ^ (b << 2) ^ (b << 3) ^ (b << 4);
				byte s = (byte)(b ^ (b >> 8) ^ 0x63);
				S[x] = s;
				SInv[s] = (byte)x;
			}
		}

		static int X2(int b) { return ((b << 1) ^ ((b & 0x80) != 0 ? 0x1B : 0)) & 0xFF; }
		static int Mul(int a, int b) { return a == 0 ? 0 : Exp[(Log[a] + Log[b]) % 255]; }

		readonly bool encrypt;
		readonly PaddingMode padding;
		readonly int bs, nb, nr;
		readonly int[] shift;
		readonly byte[] w, iv, prev, st, t;

		public RijndaelTransform(SymmetricAlgorithm algo, byte[] key, byte[] rgbIV, bool encrypt)
		{
			if (key == null || (key.Length != 16 && key.Length != 24 && key.Length != 32))
				throw new CryptographicException("Rijndael key must be 16, 24 or 32 bytes.");
			if (algo.Mode != CipherMode.CBC)
				throw new CryptographicException("Only CBC mode is supported.");
			if (algo.Padding != PaddingMode.Zeros && algo.Padding != PaddingMode.None)
				throw new CryptographicException("Only PaddingMode.Zeros and None are supported.");
			this.encrypt = encrypt;
			padding = algo.Padding;
			bs = algo.BlockSize / 8;
			nb = bs / 4;
			int nk = key.Length / 4;
			nr = Math.Max(nb, nk) + 6;
			if (rgbIV == null || rgbIV.Length < bs)
				throw new CryptographicException("IV must be at least " + bs + " bytes.");
			iv = new byte[bs];
			Array.Copy(rgbIV, iv, bs);
			prev = (byte[])iv.Clone();
			st = new byte[bs];
			t = new byte[bs];
			shift = nb == 8 ? new[] { 0, 1, 3, 4 } : new[] { 0, 1, 2, 3 };

			// Key expansion: nb * (nr + 1) words.
			w = new byte[bs * (nr + 1)];
			Array.Copy(key, w, key.Length);
			int rcon = 1;
			byte[] k = new byte[4];
			for (int i = nk; i < w.Length / 4; i++)
			{
				Array.Copy(w, 4 * i - 4, k, 0, 4);
				if (i % nk == 0)
				{
					byte k0 = k[0];
					k[0] = (byte)(S[k[1]] ^ rcon);
					k[1] = S[k[2]];
					k[2] = S[k[3]];
					k[3] = S[k0];
					rcon = X2(rcon);
				}
				else if (nk > 6 && i % nk == 4)
				{
					for (int j = 0; j < 4; j++) k[j] = S[k[j]];
				}
				for (int j = 0; j < 4; j++) w[4 * i + j] = (byte)(w[4 * (i - nk) + j] ^ k[j]);
			}
		}

		public int InputBlockSize { get { return bs; } }
		public int OutputBlockSize { get { return bs; } }
		public bool CanTransformMultipleBlocks { get { return true; } }
		public bool CanReuseTransform { get { return true; } }

		public int TransformBlock(byte[] input, int inOff, int count, byte[] output, int outOff)
		{
			if (count % bs != 0) throw new CryptographicException("Input is not a whole number of blocks.");
			for (int o = 0; o < count; o += bs)
			{
				if (encrypt)
				{
					for (int i = 0; i < bs; i++) st[i] = (byte)(input[inOff + o + i] ^ prev[i]);
					EncryptBlock();
					Array.Copy(st, 0, prev, 0, bs);
					Array.Copy(st, 0, output, outOff + o, bs);
				}
				else
				{
					Array.Copy(input, inOff + o, st, 0, bs);
					DecryptBlock();
					for (int i = 0; i < bs; i++)
					{
						byte c = input[inOff + o + i];
						output[outOff + o + i] = (byte)(st[i] ^ prev[i]);
						prev[i] = c;
					}
				}
			}
			return count;
		}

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
			Array.Copy(iv, prev, bs);
			return data;
		}

		void EncryptBlock()
		{
			AddRoundKey(0);
			for (int r = 1; r <= nr; r++)
			{
				for (int c = 0; c < nb; c++)
					for (int row = 0; row < 4; row++)
						t[c * 4 + row] = S[st[(c + shift[row]) % nb * 4 + row]];
				Array.Copy(t, st, bs);
				if (r != nr) MixColumns(2, 3, 1, 1);
				AddRoundKey(r);
			}
		}

		void DecryptBlock()
		{
			AddRoundKey(nr);
			for (int r = nr - 1; r >= 0; r--)
			{
				for (int c = 0; c < nb; c++)
					for (int row = 0; row < 4; row++)
						t[(c + shift[row]) % nb * 4 + row] = SInv[st[c * 4 + row]];
				Array.Copy(t, st, bs);
				AddRoundKey(r);
				if (r != 0) MixColumns(14, 11, 13, 9);
			}
		}

		void AddRoundKey(int r)
		{
			for (int i = 0; i < bs; i++) st[i] ^= w[r * bs + i];
		}

		// Each column times the circulant matrix (m0 m1 m2 m3).
		void MixColumns(int m0, int m1, int m2, int m3)
		{
			for (int c = 0; c < bs; c += 4)
			{
				int a0 = st[c], a1 = st[c + 1], a2 = st[c + 2], a3 = st[c + 3];
				st[c] = (byte)(Mul(a0, m0) ^ Mul(a1, m1) ^ Mul(a2, m2) ^ Mul(a3, m3));
				st[c + 1] = (byte)(Mul(a1, m0) ^ Mul(a2, m1) ^ Mul(a3, m2) ^ Mul(a0, m3));
				st[c + 2] = (byte)(Mul(a2, m0) ^ Mul(a3, m1) ^ Mul(a0, m2) ^ Mul(a1, m3));
				st[c + 3] = (byte)(Mul(a3, m0) ^ Mul(a0, m1) ^ Mul(a1, m2) ^ Mul(a2, m3));
			}
		}

		public void Dispose() { }
	}
}

/*
 * Builds a byte cache from an embedded resource on the first call, then reads strings out of it by
 * byte offset. The key is derived by XORing its bytes with an IV that can take bytes of the
 * assembly's public key token. The resource may first be decrypted with AES-CBC, then always runs
 * through a word-by-word keystream produced by MixWord. The static cache is the only shared state,
 * and every later call reads from it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace DataLayer
{
	internal partial class HiddenStrings
	{
		/// <summary>
		/// An empty array marks "not built yet", so a resource that decodes to zero bytes is
		/// rebuilt on every call.
		/// </summary>
		private static byte[] cache = new byte[0];

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetString(int position)
		{
			if (cache.Length == 0)
			{
				Assembly assembly = typeof(HiddenStrings).Assembly;
				BinaryReader binaryReader = new BinaryReader(assembly.GetManifestResourceStream("5b3c12a2-e004-40b5-b75a-b34b8d2ff960"));
				binaryReader.BaseStream.Position = 0L;
				byte[] data = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);

				byte[] key = Encoding.ASCII.GetBytes("REPLACE_WITH_32_BYTE_KEY________");
				byte[] iv = Encoding.ASCII.GetBytes("REPLACE_WITH_IV_");

				byte[] publicKeyToken = assembly.GetName().GetPublicKeyToken();
				// Once the token is non-empty, indexes 0 to 7 are read, so it must be at least 8
				// bytes long; its bytes go into the odd IV slots 1, 3, …, 15.
				if (publicKeyToken != null && publicKeyToken.Length > 0)
				{
					iv[1] = publicKeyToken[0];
					iv[3] = publicKeyToken[1];
					iv[5] = publicKeyToken[2];
					iv[7] = publicKeyToken[3];
					iv[9] = publicKeyToken[4];
					iv[11] = publicKeyToken[5];
					iv[13] = publicKeyToken[6];
					iv[15] = publicKeyToken[7];
				}

				// Only the first iv.Length key bytes are changed, so the key must be at least as
				// long as the IV.
				for (int i = 0; i < iv.Length; i++)
				{
					key[i] = (byte)(key[i] ^ iv[i]);
				}

				// Only a call with position == -1 runs the CBC decryption; any other first call runs the
				// word mix over the raw resource bytes and caches that instead, so the first call
				// decides the cached content.
				if (position == -1)
				{
					// Aes uses PKCS7 padding by default, so FlushFinalBlock strips it and throws
					// if the data is not padded correctly.
					SymmetricAlgorithm algorithm = Aes.Create();
					algorithm.Mode = CipherMode.CBC;
					ICryptoTransform transform = algorithm.CreateDecryptor(key, iv);
					MemoryStream memoryStream = new MemoryStream();
					CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
					cryptoStream.Write(data, 0, data.Length);
					cryptoStream.FlushFinalBlock();
					cache = memoryStream.ToArray();
					memoryStream.Close();
					cryptoStream.Close();
					binaryReader.Close();
					// Points data at the decrypted bytes so the word mix below runs over them
					// instead of the raw resource.
					data = cache;
				}

				// For example, 10 bytes gives remainder 2 and blockCount 2, raised to 3, so the
				// last block starts at offset 8.
				int remainder = data.Length % 4;
				int blockCount = data.Length / 4;
				byte[] decoded = new byte[data.Length];
				int keyWordCount = key.Length / 4;
				uint state = 0u;
				if (remainder > 0)
				{
					blockCount++;
				}

				for (int block = 0; block < blockCount; block++)
				{
					// Key words repeat in a cycle: with keyWordCount 8, block 9 uses the word at
					// key offset 4.
					int keyOffset = (block % keyWordCount) * 4;
					int offset = block * 4;
					uint keyWord = (uint)key[keyOffset + 3] << 24 | (uint)key[keyOffset + 2] << 16 | (uint)key[keyOffset + 1] << 8 | key[keyOffset];
					bool partialBlock = block == blockCount - 1 && remainder > 0;
					uint dataWord;

					// Because state carries over between blocks, each block's keystream depends on
					// every earlier key word, so blocks must be processed in order.
					state += keyWord;
					if (partialBlock)
					{
						dataWord = 0u;
						// Reads backwards from the end, which gives the same little-endian packing
						// as a full block: with remainder 2, dataWord is data[len-1] shifted left
						// 8, OR data[len-2].
						for (int j = 0; j < remainder; j++)
						{
							if (j > 0)
							{
								dataWord <<= 8;
							}
							dataWord |= data[data.Length - (1 + j)];
						}
					}
					else
					{
						dataWord = (uint)data[offset + 3] << 24 | (uint)data[offset + 2] << 16 | (uint)data[offset + 1] << 8 | data[offset];
					}

					state = MixWord(state);
					// XOR makes the step its own inverse, so the same keystream both encodes and
					// decodes.
					uint plain = state ^ dataWord;

					if (partialBlock)
					{
						uint mask = 255u;
						int shift = 0;
						// Writes only the low remainder bytes back, so decoded keeps the input's
						// length.
						for (int j = 0; j < remainder; j++)
						{
							if (j > 0)
							{
								mask <<= 8;
								shift += 8;
							}
							decoded[offset + j] = (byte)((plain & mask) >> shift);
						}
					}
					else
					{
						decoded[offset] = (byte)(plain & 255u);
						decoded[offset + 1] = (byte)((plain & 65280u) >> 8);
						decoded[offset + 2] = (byte)((plain & 16711680u) >> 16);
						decoded[offset + 3] = (byte)((plain & 4278190080u) >> 24);
					}
				}

				cache = decoded;
			}

			// position is a byte offset to a 4-byte little-endian length, followed by that many UTF-16
			// bytes. This read is outside the try, so an out-of-range position throws, while a bad length
			// returns an empty text.
			int length = BitConverter.ToInt32(cache, position);
			try
			{
				// For example, position 0 with a stored length of 6 copies bytes 4 to 9 and gives
				// three UTF-16 characters.
				byte[] bytes = new byte[length];
				Array.Copy(cache, position + 4, bytes, 0, length);
				return Encoding.Unicode.GetString(bytes, 0, bytes.Length);
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Everything before result uses only constants, so those values are the same on every
		/// call. Only the last steps depend on value, with uint arithmetic wrapping, and the mixed
		/// result is added back to the input.
		/// </summary>
		private static uint MixWord(uint value)
		{
			uint factor = 769881238u;
			uint addend = 526301017u;
			uint divisor = 189490035u;
			uint high = addend ^ 915829646u ^ 18644825u;
			uint low = 1098132017u ^ addend + 761600102u;
			factor = (uint)(factor * factor % 1485649124ul);
			low = 896426u * (low & 4095u) - (low >> 12);
			high = 140336u * (high & 4095u) - (high >> 12);
			high = 34592u * high + low;
			uint quotient = (uint)((double)high / divisor + divisor);
			divisor = (uint)((uint)(9971d - high) / quotient + 9971ul);

			uint result = value;
			result ^= result >> 4;
			result += factor;
			result ^= result << 5;
			result += addend;
			result ^= result >> 15;
			result += divisor;
			result = ((high << 9) + high ^ factor) - result;
			return value + result;
		}
	}
}

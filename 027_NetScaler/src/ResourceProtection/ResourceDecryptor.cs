/*
 * Turns a resource stream into its payload bytes: after three skipped bytes, a flag byte is read
 * and bitwise-inverted, and its bits choose whether the rest is DES-decrypted,
 * deflate-decompressed, both, or returned unchanged. `ReadResource` takes a static lock around
 * `DecodeResource` because the decrypt and inflate steps write into two static `MemoryStream`
 * buffers shared by all calls. `ReadResourceSafe` falls back to an unlocked decode if the locked
 * call throws. When decryption runs, its output buffer becomes the input to decompression.
 */
using System;

namespace ResourceProtection
{
	internal class ResourceDecryptor
	{
		/// <summary>
		/// Lock object that serializes use of the shared buffers in `ReadResource`.
		/// </summary>
		private static readonly object SyncRoot;

		private static readonly int DecryptBufferCapacity;

		private static readonly int InflateBufferCapacity;

		/// <summary>
		/// Shared output buffer for decrypted bytes, reused across calls by resetting its position.
		/// </summary>
		private static readonly System.IO.MemoryStream DecryptBuffer;

		/// <summary>
		/// Shared output buffer for decompressed bytes, reused the same way as the decrypt buffer.
		/// </summary>
		private static readonly System.IO.MemoryStream InflateBuffer;

		static ResourceDecryptor()
		{
			DecryptBuffer = null;
			InflateBuffer = null;
			DecryptBufferCapacity = int.MaxValue;
			InflateBufferCapacity = int.MinValue;
			DecryptBuffer = new System.IO.MemoryStream(0);
			InflateBuffer = new System.IO.MemoryStream(0);
			SyncRoot = new object();
		}

		/// <summary>
		/// Returns the simple name before the first comma of the assembly's full name, or the whole
		/// name when it has no comma.
		/// </summary>
		private static string GetAssemblyName(System.Reflection.Assembly assembly)
		{
			string fullName = assembly.FullName;
			int commaIndex = fullName.IndexOf(',');
			if (commaIndex >= 0)
			{
				fullName = fullName.Substring(0, commaIndex);
			}
			return fullName;
		}

		/// <summary>
		/// Returns the eight bytes of the public key token in text order, or null when there is no
		/// token, it is "null", or parsing fails.
		/// </summary>
		private static byte[] GetPublicKeyToken(System.Reflection.Assembly assembly)
		{
			try
			{
				string fullName = assembly.FullName;
				int tokenIndex = fullName.IndexOf("PublicKeyToken=");
				if (tokenIndex < 0)
				{
					tokenIndex = fullName.IndexOf("publickeytoken=");
				}
				if (tokenIndex < 0)
				{
					return null;
				}
				// Skips the fifteen characters of "PublicKeyToken=" so the index points at the
				// token's first character.
				tokenIndex += 15;
				if (fullName[tokenIndex] == 'n' || fullName[tokenIndex] == 'N')
				{
					return null;
				}
				string tokenText = fullName.Substring(tokenIndex, 16);
				long tokenValue = long.Parse(tokenText, System.Globalization.NumberStyles.HexNumber);
				byte[] tokenBytes = BitConverter.GetBytes(tokenValue);
				// On a little-endian machine `GetBytes` puts the low byte first, so reversing
				// restores text order; for example "0011223344556677" gives bytes 00, 11, … 77.
				Array.Reverse(tokenBytes);
				return tokenBytes;
			}
			catch
			{
			}
			return null;
		}

		internal static byte[] ReadResource(System.IO.Stream resourceStream)
		{
			System.Threading.Monitor.Enter(SyncRoot);
			try
			{
				// Runs while holding the lock, so only one decode uses the shared buffers at a
				// time.
				return DecodeResource(97L, resourceStream);
			}
			finally
			{
				System.Threading.Monitor.Exit(SyncRoot);
			}
		}

		internal static byte[] ReadResourceSafe(long marker, System.IO.Stream resourceStream)
		{
			try
			{
				return ReadResource(resourceStream);
			}
			catch
			{
				// Fallback after any exception in the locked path, decoding again without taking
				// the lock.
				return DecodeResource(97L, resourceStream);
			}
		}

		internal static byte[] DecodeResource(long marker, object source)
		{
			System.IO.Stream stream = source as System.IO.Stream;
			System.IO.Stream dataStream = stream;
			System.IO.MemoryStream result = null;
			// Three iterations (1, 2, 3), discarding the first three bytes of the header.
			for (int index = 1; index < 4; index++)
			{
				stream.ReadByte();
			}
			ushort flags = (ushort)stream.ReadByte();
			// The flag byte is stored inverted; for example a byte 0xF5 becomes 0xFF0A, which has
			// both bit 2 and bit 8 set, so it is decrypted and then inflated.
			flags = (ushort)(~flags);
			if ((flags & 2) != 0)
			{
				System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
				byte[] iv = new byte[8];
				// The 8-byte IV comes first, followed by the 8-byte key, leaving the stream at the
				// start of the ciphertext.
				stream.Read(iv, 0, 8);
				des.IV = iv;
				byte[] key = new byte[8];
				stream.Read(key, 0, 8);
				bool keyIsEmpty = true;
				foreach (byte keyByte in key)
				{
					if (keyByte != 0)
					{
						keyIsEmpty = false;
						break;
					}
				}
				// If every key byte is zero, the executing assembly's public key token is used as
				// the key instead.
				if (keyIsEmpty)
				{
					key = GetPublicKeyToken(System.Reflection.Assembly.GetExecutingAssembly());
				}
				des.Key = key;
				if (DecryptBuffer == null)
				{
					if (DecryptBufferCapacity == int.MaxValue)
					{
						DecryptBuffer.Capacity = (int)stream.Length;
					}
					else
					{
						DecryptBuffer.Capacity = DecryptBufferCapacity;
					}
				}
				DecryptBuffer.Position = 0L;
				System.Security.Cryptography.ICryptoTransform decryptor = des.CreateDecryptor();
				int inputBlockSize = decryptor.InputBlockSize;
				byte[] outputBlock = new byte[decryptor.OutputBlockSize];
				byte[] inputBlock = new byte[decryptor.InputBlockSize];
				int position = (int)stream.Position;
				int written;
				// Full blocks are transformed only while more than one block remains, so the last
				// 1 to 8 bytes always go to `TransformFinalBlock`; for a 44-byte stream starting
				// at 20, blocks start at 20 and 28, and 36–44 is the final block.
				while (position + inputBlockSize < stream.Length)
				{
					stream.Read(inputBlock, 0, inputBlockSize);
					written = decryptor.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
					DecryptBuffer.Write(outputBlock, 0, written);
					position += inputBlockSize;
				}
				stream.Read(inputBlock, 0, (int)stream.Length - position);
				// The final call handles the last block and returns whatever plaintext remains to
				// be written.
				byte[] finalBlock = decryptor.TransformFinalBlock(inputBlock, 0, (int)stream.Length - position);
				DecryptBuffer.Write(finalBlock, 0, finalBlock.Length);
				// Later steps read from the decrypted buffer instead of the source stream, rewound
				// to its start.
				dataStream = DecryptBuffer;
				dataStream.Position = 0L;
				result = DecryptBuffer;
			}
			if ((flags & 8) != 0)
			{
				if (InflateBuffer == null)
				{
					if (InflateBufferCapacity == int.MinValue)
					{
						InflateBuffer.Capacity = (int)dataStream.Length * 2;
					}
					else
					{
						InflateBuffer.Capacity = InflateBufferCapacity;
					}
				}
				InflateBuffer.Position = 0L;
				// Decompresses from either the decrypted buffer or the original stream, depending
				// on whether decryption ran.
				System.IO.Compression.DeflateStream deflateStream = new System.IO.Compression.DeflateStream(dataStream, System.IO.Compression.CompressionMode.Decompress);
				int chunkSize = 1000;
				byte[] chunk = new byte[chunkSize];
				int bytesRead;
				do
				{
					bytesRead = deflateStream.Read(chunk, 0, chunkSize);
					if (bytesRead > 0)
					{
						InflateBuffer.Write(chunk, 0, bytesRead);
					}
				}
				while (bytesRead >= chunkSize);
				result = InflateBuffer;
			}
			if (result != null)
			{
				// `ToArray` copies the buffer's contents, so the returned array is separate from
				// the shared buffer that later calls reuse.
				return result.ToArray();
			}
			// With neither flag set, the bytes after the four header bytes are returned as they
			// are.
			byte[] rawData = new byte[stream.Length - stream.Position];
			stream.Read(rawData, 0, rawData.Length);
			return rawData;
		}
	}
}

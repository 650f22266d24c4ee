/*
 * Reads a byte payload from a stream whose fourth byte, once its bits are inverted, says whether
 * the rest is DES-encrypted, deflate-compressed, both, or plain. ReadStreamCore reuses two static
 * memory streams as scratch buffers, so ReadStreamSynchronized runs it under a static lock, and
 * ReadStream retries without the lock if the locked call throws. When the embedded DES key is all
 * zero bytes, the key is taken from the executing assembly's public key token, parsed out of its
 * full name. Decryption runs first and feeds inflation, so one payload can be both.
 */
using System;
using System.IO;
using System.Reflection;
using System.Globalization;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace XenServerAccessor.Embedded
{
	/// <summary>
	/// 二进制混淆字符串存储
	/// </summary>
	internal class EmbeddedDataReader
	{
		/// <summary>
		/// 线程同步锁
		/// 在并发模式下需要加锁
		/// </summary>
		private static readonly object SyncLock;
		/// <summary>
		/// 输出字节数组的最大值，为int.MaxValue时表示不限制
		/// </summary>
		private static readonly int MaxOutputCapacity;
		/// <summary>
		/// 当解压输出压缩流时，此参数保存解压流的最小容量
		/// </summary>
		private static readonly int MinInflateCapacity;
		/// <summary>
		/// 保存字符串内存流
		/// </summary>
		private static readonly MemoryStream DecryptedStream;
		/// <summary>
		/// 保存解压字符串内存流
		/// </summary>
		private static readonly MemoryStream InflatedStream;
		/// <summary>
		/// 加密标识
		/// </summary>
		private static readonly byte EncryptionFlag;
		/// <summary>
		/// --[构造函数]--，静态常量赋值及内存分配
		/// </summary>
		static EmbeddedDataReader()
		{
			DecryptedStream = null;
			InflatedStream = null;
			MaxOutputCapacity = int.MaxValue;
			MinInflateCapacity = int.MinValue;
			// Both scratch streams start empty and are shared by every call to ReadStreamCore,
			// which is why callers go through SyncLock.
			DecryptedStream = new MemoryStream(0);
			InflatedStream = new MemoryStream(0);
			SyncLock = new object();
		}

		/// <summary>
		/// 从程序集的名称取出该组件的名称
		/// </summary>
		/// <param name="assembly"></param>
		/// <returns></returns>
		private static string GetAssemblyShortName(Assembly assembly)
		{
			string text = assembly.FullName;
			// Full names look like "Name, Version=..., PublicKeyToken=..."; text before the first
			// comma is the simple name, and a name without a comma is returned whole.
			int num = text.IndexOf(',');
			if (num >= 0)
			{
				text = text.Substring(0, num);
			}
			return text;
		}

		/// <summary>
		/// 从程序集的名称取出公钥标记
		/// </summary>
		/// <param name="assembly"></param>
		/// <returns>没有公钥标记或解析失败时返回null</returns>
		private static byte[] GetPublicKeyToken(Assembly assembly)
		{
			try
			{
				string text = assembly.FullName;
				int num = text.IndexOf("PublicKeyToken=");
				if (num < 0)
				{
					num = text.IndexOf("publickeytoken=");
				}
				if (num < 0)
				{
					return null;
				}
				num += 15;
				// A token of "null" means the assembly is unsigned, so there is no key to return.
				if (text[num] == 'n' || text[num] == 'N')
				{
					return null;
				}
				// The token is 16 hex digits; on a little-endian platform BitConverter yields the
				// bytes reversed, so reversing them restores the written order, e.g.
				// "0123456789abcdef" becomes 01 23 45 67 89 ab cd ef.
				string value = text.Substring(num, 16);
				long value2 = long.Parse(value, NumberStyles.HexNumber);
				byte[] bytes = BitConverter.GetBytes(value2);
				Array.Reverse(bytes);
				return bytes;
			}
			catch
			{
				// ignored
			}
			// Any parsing failure, such as fewer than 16 characters after the marker, ends here
			// with null.
			return null;
		}

		/// <summary>
		/// 将指定的流转换为数组(线程同步安全)
		/// </summary>
		/// <param name="stream"></param>
		internal static byte[] ReadStreamSynchronized(Stream stream)
		{
			byte[] result;
			lock (SyncLock)
			{
				result = ReadStreamCore(97L, stream);
			}
			return result;
		}

		/// <summary>
		/// 将指定的流转换为数组
		/// </summary>
		/// <param name="stream"></param>
		internal static byte[] ReadStream(long flag, Stream stream)
		{
			try
			{
				return ReadStreamSynchronized(stream);
			}
			catch
			{
				// The retry runs unlocked and starts from wherever the failed call left the stream
				// position.
				return ReadStreamCore(97L, stream);
			}
		}

		/// <summary>
		/// 将指定的流转换为数组
		/// </summary>
		/// <param name="source"></param>
		internal static byte[] ReadStreamCore(long flag, object source)
		{
			Stream stream = source as Stream;
			Stream stream2 = stream;
			MemoryStream memoryStream = null;
			// Skips three header bytes; the fourth byte, inverted, holds the mode bits: 2 selects
			// DES decryption and 8 selects deflate.
			for (int i = 1; i < 4; i++)
			{
				stream.ReadByte();
			}
			ushort num = (ushort)stream.ReadByte();
			num = (ushort)(~num);
			if ((num & 2) != 0)
			{
				DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider();
				// After the mode byte come the 8-byte IV and then the 8-byte key.
				byte[] iv = new byte[8];
				stream.Read(iv, 0, 8);
				dESCryptoServiceProvider.IV = iv;
				byte[] key = new byte[8];
				stream.Read(key, 0, 8);
				bool keyIsEmpty = true;
				foreach (byte b in key)
				{
					if (b != 0)
					{
						keyIsEmpty = false;
						break;
					}
				}
				if (keyIsEmpty)
				{
					key = GetPublicKeyToken(Assembly.GetExecutingAssembly());
				}
				dESCryptoServiceProvider.Key = key;
				DecryptedStream.Position = 0L;
				DecryptedStream.SetLength(0L);
				ICryptoTransform decryptor = dESCryptoServiceProvider.CreateDecryptor();
				int inputBlockSize = decryptor.InputBlockSize;
				int outputBlockSize = decryptor.OutputBlockSize;
				byte[] outputBuffer = new byte[decryptor.OutputBlockSize];
				byte[] inputBuffer = new byte[decryptor.InputBlockSize];
				int position = (int)stream.Position;
				// Whole blocks are transformed while more than one block remains, leaving the tail
				// for TransformFinalBlock, which removes padding; e.g. 24 remaining bytes with
				// 8-byte blocks give two TransformBlock calls and a final 8 bytes.
				while ((long)(position + inputBlockSize) < stream.Length)
				{
					stream.Read(inputBuffer, 0, inputBlockSize);
					int written = decryptor.TransformBlock(inputBuffer, 0, inputBlockSize, outputBuffer, 0);
					DecryptedStream.Write(outputBuffer, 0, written);
					position += inputBlockSize;
				}
				stream.Read(inputBuffer, 0, (int)(stream.Length - (long)position));
				byte[] finalBlock = decryptor.TransformFinalBlock(inputBuffer, 0, (int)(stream.Length - (long)position));
				DecryptedStream.Write(finalBlock, 0, finalBlock.Length);
				// From here on, inflation reads the decrypted bytes instead of the source stream.
				stream2 = DecryptedStream;
				stream2.Position = 0L;
				memoryStream = DecryptedStream;
			}
			if ((num & 8) != 0)
			{
				InflatedStream.Position = 0L;
				InflatedStream.SetLength(0L);
				// Inflates the decrypted buffer, or the source stream from its current position
				// when bit 2 is clear.
				DeflateStream deflateStream = new DeflateStream(stream2, CompressionMode.Decompress);
				int bufferSize = 1000;
				byte[] buffer = new byte[bufferSize];
				int read;
				// Reads in 1000-byte chunks until a read returns fewer than 1000 bytes.
				do
				{
					read = deflateStream.Read(buffer, 0, bufferSize);
					if (read > 0)
					{
						InflatedStream.Write(buffer, 0, read);
					}
				}
				while (read >= bufferSize);
				memoryStream = InflatedStream;
			}
			if (memoryStream != null)
			{
				// ToArray copies the scratch stream, so the returned array is not overwritten by
				// the next call.
				return memoryStream.ToArray();
			}
			// With neither bit set, every byte after the mode byte is returned as is.
			byte[] rest = new byte[stream.Length - stream.Position];
			stream.Read(rest, 0, rest.Length);
			return rest;
		}
	}
}

/*
 * Reads a packed resource stream and returns its payload bytes. The first three bytes are skipped,
 * and the fourth is inverted into flags. DecodeResource may then DES-decrypt the rest, with the IV
 * and key stored inline, and may inflate the result with Deflate. With neither flag set, the bytes
 * come back as stored. Both steps write into two static MemoryStream buffers shared by every call,
 * which is why ReadResource holds syncRoot around the decode.
 */
using System;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
namespace ResourceProtection
{
  internal class EncryptedResourceReader
  {
    private static object syncRoot;
    private static int decryptBufferCapacity;
    private static int inflateBufferCapacity;
    private static MemoryStream decryptBuffer;
    private static MemoryStream inflateBuffer;
    private static byte resourceTag;
    private static string GetAssemblyShortName(Assembly assembly)
    {
      string name = assembly.FullName;
      int commaIndex = name.IndexOf(',');
      if (commaIndex >= 0)
      {
        name = name.Substring(0, commaIndex);
      }
      return name;
    }
    /// <summary>
    /// Turns the hex PublicKeyToken in the assembly's full name into 8 bytes, or returns null when
    /// there is no token, the token reads null, or parsing throws. For example, 0123456789abcdef
    /// parses into one long, and reversing BitConverter's bytes on a little-endian machine gives 01
    /// 23 45 67 89 AB CD EF, the text's order.
    /// </summary>
    private static byte[] GetPublicKeyToken(Assembly assembly)
    {
      try
      {
        string name = assembly.FullName;
        int tokenIndex = name.IndexOf("PublicKeyToken=");
        if (tokenIndex < 0)
        {
          tokenIndex = name.IndexOf("publickeytoken=");
        }
        if (tokenIndex < 0)
        {
          return (byte[])null;
        }
        // Steps past the 15 characters of the marker to the first hex digit.
        tokenIndex += 15;
        if (name[tokenIndex] == 'n' || name[tokenIndex] == 'N')
        {
          return (byte[])null;
        }
        string tokenText = name.Substring(tokenIndex, 16);
        long tokenValue = long.Parse(tokenText, System.Globalization.NumberStyles.HexNumber);
        byte[] token = BitConverter.GetBytes(tokenValue);
        Array.Reverse((Array)token);
        return token;
      }
      catch
      {
      }
      return (byte[])null;
    }
    /// <summary>
    /// Decoding is serialised on syncRoot because DecodeResource reuses the shared static buffers.
    /// The finally block releases the lock even when decoding throws.
    /// </summary>
    internal static byte[] ReadResource(Stream stream)
    {
      byte[] result;
      object lockObject;
      Monitor.Enter(lockObject = syncRoot);
      try
      {
        result = DecodeResource(97L, stream);
      }
      finally
      {
        Monitor.Exit(lockObject);
      }
      return result;
    }
    internal static byte[] ReadResourceSafe(long tag, Stream stream)
    {
      try
      {
        return ReadResource(stream);
      }
      catch
      {
        // Any failure in the locked path is retried once without the lock, reading from wherever
        // the stream position was left.
        return DecodeResource(97L, stream);
      }
    }
    internal static byte[] DecodeResource(long tag, object resource)
    {
      Stream source = resource as Stream;
      Stream input = source;
      MemoryStream output = null;
      for (int i = 1; i < 4; i++)
      {
        source.ReadByte();
      }
      ushort flags = (ushort)source.ReadByte();
      // The stored byte is inverted: a stored 0xF5 becomes 0xFF0A, which has bit 2 (decrypt) and
      // bit 8 (inflate) both set.
      flags = (ushort)~flags;
      if ((flags & 2) != 0)
      {
        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        byte[] iv = new byte[8];
        source.Read(iv, 0, 8);
        des.IV = iv;
        byte[] key = new byte[8];
        source.Read(key, 0, 8);
        bool keyIsEmpty = true;
        byte[] keyBytes = key;
        for (int i = 0; i < keyBytes.Length; i++)
        {
          byte keyByte = keyBytes[i];
          if (keyByte != 0)
          {
            keyIsEmpty = false;
            break;
          }
        }
        // When the inline key is all zero, the key is taken from the executing assembly's public
        // key token instead.
        if (keyIsEmpty)
        {
          key = GetPublicKeyToken(Assembly.GetExecutingAssembly());
        }
        des.Key = key;
        if (decryptBuffer == null)
        {
          if (decryptBufferCapacity == 2147483647)
          {
            decryptBuffer.Capacity = (int)source.Length;
          }
          else
          {
            decryptBuffer.Capacity = decryptBufferCapacity;
          }
        }
        decryptBuffer.Position = 0L;
        ICryptoTransform cryptoTransform = des.CreateDecryptor();
        int inputBlockSize = cryptoTransform.InputBlockSize;
        int outputBlockSize = cryptoTransform.OutputBlockSize;
        byte[] outputBlock = new byte[cryptoTransform.OutputBlockSize];
        byte[] inputBlock = new byte[cryptoTransform.InputBlockSize];
        int position = (int)source.Position;
        // The loop stops with between one byte and one full block left for TransformFinalBlock,
        // which strips padding. With 8-byte blocks, position 20 and length 44, two blocks are
        // transformed here and the last 8 bytes go to the final call.
        while (position + inputBlockSize < source.Length)
        {
          source.Read(inputBlock, 0, inputBlockSize);
          int written = cryptoTransform.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
          decryptBuffer.Write(outputBlock, 0, written);
          position += inputBlockSize;
        }
        source.Read(inputBlock, 0, (int)(source.Length - (long)position));
        byte[] finalBlock = cryptoTransform.TransformFinalBlock(inputBlock, 0, (int)(source.Length - (long)position));
        decryptBuffer.Write(finalBlock, 0, finalBlock.Length);
        // If inflation is flagged, it then reads the decrypted bytes from the start of this buffer
        // rather than from the source.
        input = decryptBuffer;
        input.Position = 0L;
        output = decryptBuffer;
      }
      if ((flags & 8) != 0)
      {
        if (inflateBuffer == null)
        {
          if (inflateBufferCapacity == -2147483648)
          {
            inflateBuffer.Capacity = (int)input.Length * 2;
          }
          else
          {
            inflateBuffer.Capacity = inflateBufferCapacity;
          }
        }
        inflateBuffer.Position = 0L;
        DeflateStream deflateStream = new DeflateStream(input, CompressionMode.Decompress);
        int chunkSize = 1000;
        byte[] chunk = new byte[chunkSize];
        int bytesRead;
        do
        {
          bytesRead = deflateStream.Read(chunk, 0, chunkSize);
          if (bytesRead > 0)
          {
            inflateBuffer.Write(chunk, 0, bytesRead);
          }
        }
        while (bytesRead >= chunkSize);
        output = inflateBuffer;
      }
      if (output != null)
      {
        return output.ToArray();
      }
      // With neither flag set, everything after the 4-byte header is returned unchanged.
      byte[] remaining = new byte[source.Length - source.Position];
      source.Read(remaining, 0, remaining.Length);
      return remaining;
    }
    static EncryptedResourceReader()
    {
      decryptBuffer = null;
      inflateBuffer = null;
      decryptBufferCapacity = 2147483647;
      inflateBufferCapacity = -2147483648;
      decryptBuffer = new MemoryStream(0);
      inflateBuffer = new MemoryStream(0);
      syncRoot = new object();
    }
  }
}

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.IO.Compression;


namespace HorizonCommon.HorizonInternal
{
/// <summary>
/// A helper class that can be used to load stream refered obfuscated resources. 
/// The spesified stream is decrypted with DES when flagged as encrypted, then inflated with the Deflate algorithm when flagged as compressed.
/// </summary> 
    internal class ObfuscatedResourceReader
    {

        private static readonly object SyncRoot;
        private static readonly MemoryStream DecryptionBuffer = null; 
        private static readonly MemoryStream InflationBuffer = null;

        /// <summary>
        /// Builds the shared scratch buffers once; every unpack reuses them, so their contents
        /// belong to whichever caller holds SyncRoot.
        /// </summary>
        static ObfuscatedResourceReader()
        {
            DecryptionBuffer = new MemoryStream(0);
            InflationBuffer = new MemoryStream(0);
            SyncRoot = new object();
        }

        /// <summary>
        /// Reads the assembly PublicKeyToken and returns it as an 8 byte key in reversed order.
        /// If the assembly has no strong name null is returned. 
        /// </summary>
        /// <param name="assembly"></param>
        /// <returns></returns>
        private static byte[] GetPublicKeyToken(Assembly assembly)
        {
            // Any failure, such as a name cut short before 16 hex digits, ends in null rather than
            // an exception.
            try
            {
                // For example "Test, Version=1.2.0.0, Culture=neutral, PublicKeyToken=45ab63424bafe4d9"
                string fullName = assembly.FullName;
                int index = fullName.IndexOf("PublicKeyToken=");
                if (index < 0)
                {
                    index = fullName.IndexOf("publickeytoken=");
                }
                if (index < 0)
                    return null; // Not strong named 
                // 15 is the length of "PublicKeyToken=", so index now points at the first hex
                // digit of the token.
                index += 15;
                // Check is the public key token "null" 
                if (fullName[index] == 'n' || fullName[index] == 'N')
                    return null; // Not strong named 
                // Read the token from the name 
                string tokenText = fullName.Substring(index, 16);
                // A 16-digit hex token parsed as Int64 gives 8 bytes; tokens at or above
                // 8000000000000000 come back negative, which is fine because only the bit pattern
                // is used.
                Int64 token = Int64.Parse(tokenText, System.Globalization.NumberStyles.HexNumber);
                byte[] tokenBytes = BitConverter.GetBytes(token);
                // .NET Assemblies seems to calculate the token as the reversed order
                Array.Reverse(tokenBytes);
                // The reversal undoes the little-endian layout of BitConverter, so the bytes come
                // out in the order they are written in the name.
                return tokenBytes;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Unobfuscates the given stream.
        /// </summary>
        /// <param name="stream">The stream to be unobfuscated.</param>
        /// <returns></returns>
        internal static byte[] Unpack(Stream stream)
        {
            // The lock is needed because UnpackCore writes into the static DecryptionBuffer and
            // InflationBuffer; two threads unpacking at once would mix their output.
            lock (SyncRoot)
            {
                return UnpackCore(97L, stream);
            }
        }

        // Fallback for backward compatibility
        internal static byte[] UnpackWithFallback(long xor, Stream stream)
        {
            // The retry runs on the same stream, which has already been read past by the first
            // attempt. It is also not under the lock.
            try
            {
                return Unpack(stream);
            }
            catch
            {
                // If something goes wrong let's return this.
                return UnpackCore(97L, stream);
            }
        }


        /// <summary>
        /// Unobfuscates the given byte array or a stream. 
        /// </summary>
        /// <param name="xor">Not used.</param>
        /// <param name="resource">The stream containing the resource to be unobfuscated.</param>
        /// <returns></returns>
        internal static byte[] UnpackCore(long xor, object resource)
        {
            // Only a Stream works here; any other object makes source null and the first ReadByte
            // throws.
            Stream source = resource as Stream;
            Stream input = source;
            MemoryStream result = null;
            // Skip the three header bytes
            for (int index = 1; index < 4; index++)
            {
                source.ReadByte();
            }
            // ReadByte returns -1 at end of stream. Cast to ushort that becomes 0xFFFF, and
            // inverting it gives 0, so neither step runs.
            ushort flags = (ushort)source.ReadByte();
            // The flags are stored inverted
            flags = (ushort)~flags;
            // Decryption
            if ((flags & 2) != 0)
            {
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                // Read initialization bytes
                byte[] iv = new byte[8];
                source.Read(iv, 0, 8);
                des.IV = iv;
                byte[] key = new byte[8];
                // First try read the key from the stream
                source.Read(key, 0, 8);
                // If all eight key bytes read from the stream are zero, the key is taken from the
                // assembly's own PublicKeyToken. An assembly without a strong name gives null, and
                // setting des.Key to null throws.
                bool keyIsEmpty = true;
                // If the key bytes are cleared, we try to get the PublicKeyToken from the assembly
                foreach (byte keyByte in key)
                    if (keyByte != 0)
                    {
                        keyIsEmpty = false;
                        break;
                    }
                if (keyIsEmpty)
                {
                    key = GetPublicKeyToken(Assembly.GetExecutingAssembly());
                }
                des.Key = key;
                DecryptionBuffer.Position = 0;
                DecryptionBuffer.SetLength(0);
                ICryptoTransform transform = des.CreateDecryptor();
                int inputBlockSize = transform.InputBlockSize;
                byte[] outputBlock = new byte[transform.OutputBlockSize];
                byte[] inputBlock = new byte[transform.InputBlockSize];
                // This tracks the position by hand, and the loop relies on each Read filling the
                // whole block.
                int position = (int)source.Position;
                int written;
                // The strict < keeps at least one byte, and at most a full block, for
                // TransformFinalBlock, which strips the padding. For example, a 24-byte body left
                // at position 20 runs two blocks and then finishes with the last 8 bytes.
                for (; position + inputBlockSize < source.Length; position += inputBlockSize)
                {
                    // Read a block
                    source.Read(inputBlock, 0, inputBlockSize);
                    written = transform.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
                    // Write it out
                    DecryptionBuffer.Write(outputBlock, 0, written);
                }
                // Read the last block    
                source.Read(inputBlock, 0, (int)(source.Length - position));
                byte[] finalBlock = transform.TransformFinalBlock(inputBlock, 0, (int)(source.Length - position));
                // Write it out
                DecryptionBuffer.Write(finalBlock, 0, finalBlock.Length);
                // Update the pointers so they point to decrypted inflation stream
                input = DecryptionBuffer;
                input.Position = 0;
                // result points at the shared buffer; the copy through ToArray at the end is what
                // lets callers keep the bytes after the lock is released.
                result = DecryptionBuffer;
            }
            // Inflate
            if ((flags & 8) != 0)
            {
                InflationBuffer.Position = 0;
                InflationBuffer.SetLength(0);
                // DeflateStream expects raw deflate data with no zlib or gzip header.
                System.IO.Compression.DeflateStream inflater = new System.IO.Compression.DeflateStream(input, CompressionMode.Decompress);
                int bufferSize = 1000;
                byte[] bytes = new byte[bufferSize];
                int read;
                do
                {
                    read = inflater.Read(bytes, 0, bufferSize);
                    if (read > 0)
                    {
                        InflationBuffer.Write(bytes, 0, read);
                    }
                } while (read > 0);
                result = InflationBuffer;
            }
            // When neither flag is set, the bytes after the 4-byte header are returned unchanged.
            if (result != null)
                return result.ToArray();
            byte[] remaining = new byte[source.Length - source.Position];
            source.Read(remaining, 0, remaining.Length);
            return remaining;
        }
    }

}

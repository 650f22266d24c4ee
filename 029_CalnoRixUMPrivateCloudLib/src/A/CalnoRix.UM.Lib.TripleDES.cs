using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Reflection;
using System.IO.Compression;
using System.Globalization;


namespace A
{
    /// <summary>
    /// Reads packets that may be DES encrypted and/or Deflate compressed
    /// </summary>
    ///
    class PackedStreamReader
    {
        private static readonly object SyncRoot = new object();
        private static readonly int DecryptBufferCapacity = int.MaxValue;
        private static readonly int DecompressBufferCapacity = int.MinValue;
        private static readonly MemoryStream DecryptedStream = new MemoryStream(0);
        private static readonly MemoryStream DecompressedStream = new MemoryStream(0);
        /// <summary>
        /// Reduces the full FullName of an assembly to just its AssemblyName
        /// </summary>
        private static string GetAssemblyShortName(Assembly assembly)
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
        /// Retrieves the PublicKeyToken of the specifed assembly. Used as the decryption key
        /// when a packet carries an all-zero key.
        /// </summary>
        private static byte[] GetPublicKeyToken(Assembly assembly)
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
                    return null;
                tokenIndex += 15;
                if (fullName[tokenIndex] == 'n' || fullName[tokenIndex] == 'N')
                    return null;
                string tokenText = fullName.Substring(tokenIndex, 16);
                long tokenValue = long.Parse(tokenText, System.Globalization.NumberStyles.HexNumber);
                byte[] tokenBytes = BitConverter.GetBytes(tokenValue);
                Array.Reverse(tokenBytes);
                return tokenBytes;
            }
            catch
            {
            }
            return null;
        }
        /// <summary>
        /// Used internally to decrypt a binary packet
        /// </summary>
        internal static byte[] Unpack(Stream input)
        {
            byte[] result;
            lock (SyncRoot)
            {
                result = UnpackCore(97, input);
            }
            return result;
        }
        /// <summary>
        /// Used internally to decrypt a binary packet
        /// </summary>
        internal static byte[] UnpackSafe(long magic, Stream input)
        {
            try
            {
                return Unpack(input);
            }
            catch
            {
                return UnpackCore(97, input);
            }
        }
        /// <summary>
        /// Decrypts and/or decompresses the rest of a stream into a byte[].
        /// </summary>
        internal static byte[] UnpackCore(long magic, object source)
        {
            Stream input = source as Stream;
            Stream current = input;
            MemoryStream result = null;
            // Skip the header
            for (int i = 1; i < 4; i++)
                input.ReadByte();
            ushort flags = (ushort)input.ReadByte();
            flags = (ushort)~flags;
            // If it is encrypted, then use DES to decrypt it
            if ((flags & 2) != 0)
            {
                // Pull out the 8-byte IV
                DESCryptoServiceProvider desProvider = new DESCryptoServiceProvider();
                byte[] bytesIV = new byte[8];
                int ivBytesRead = input.Read(bytesIV, 0, 8);
                desProvider.IV = bytesIV;
                // Pull out the 8-byte Key
                byte[] bytesKey = new byte[8];
                input.Read(bytesKey, 0, 8);
                // Check to see if Key is all zeros
                bool bEmpty = true;
                foreach (byte b in bytesKey)
                {
                    if ((int)b != 0)
                    {
                        bEmpty = false;
                        break;
                    }
                }
                // If it is, then overwrite it with a Publickey token from this assembly
                if (bEmpty)
                {
                    bytesKey = GetPublicKeyToken(Assembly.GetExecutingAssembly());
                }
                desProvider.Key = bytesKey;
                //Initialize Memory stream
                if (DecryptedStream == null)
                {
                    if (DecryptBufferCapacity == int.MaxValue)
                    {
                        DecryptedStream.Capacity = (int)input.Length;
                    }
                    else
                    {
                        DecryptedStream.Capacity = DecryptBufferCapacity;
                    }
                }
                DecryptedStream.Position = 0;
                DecryptedStream.SetLength(0);
                ICryptoTransform desDecrypt = desProvider.CreateDecryptor();
                int inputBlockSize = desDecrypt.InputBlockSize;
                int outputBlockSize = desDecrypt.OutputBlockSize;
                byte[] bufDecipher = new byte[desDecrypt.OutputBlockSize];
                byte[] bufInput = new byte[desDecrypt.InputBlockSize];
                int position = (int)input.Position;
                // Loop through the encrypted stream
                while (position + inputBlockSize < input.Length)
                {
                    // Read til you have the desired inputblock size
                    int blockBytesRead = input.Read(bufInput, 0, inputBlockSize);
                    // Now decipher it
                    int NBytesWritten = desDecrypt.TransformBlock(bufInput, 0, inputBlockSize, bufDecipher, 0);
                    DecryptedStream.Write(bufDecipher, 0, NBytesWritten);
                    position += inputBlockSize;
                }
                // Read the remaining bytes
                int remainingBytesRead = input.Read(bufInput, 0, (int)input.Length - position);
                // Now decipher it
                byte[] finalBytes = desDecrypt.TransformFinalBlock(bufInput, 0, (int)input.Length - position);
                DecryptedStream.Write(finalBytes, 0, finalBytes.Length);
                current = DecryptedStream;
                current.Position = 0;
                result = DecryptedStream;
            }
            // If it is compressed, then decompress it
            if ((flags & 8) != 0)
            {
                // Initialize Memory stream
                if (DecompressedStream == null)
                {
                    if (DecompressBufferCapacity == int.MinValue)
                    {
                        DecompressedStream.Capacity = (int)current.Length * 2;
                    }
                    else
                    {
                        DecompressedStream.Capacity = DecompressBufferCapacity;
                    }
                }
                DecompressedStream.Position = 0;
                DecompressedStream.SetLength(0);
                // Pull out the Deflate stream. It has already decrypted it by now.
                DeflateStream deflateStream = new DeflateStream(current, CompressionMode.Decompress);
                int bufferSize = 1000;
                byte[] buffer = new byte[bufferSize];
                // Read the decompressed stream
                int bytesRead = 0;
                do
                {
                    bytesRead = deflateStream.Read(buffer, 0, bufferSize);
                    if (bytesRead > 0)
                        DecompressedStream.Write(buffer, 0, bytesRead);
                }
                while (bytesRead >= (int)bufferSize);
                result = DecompressedStream;
            }
            // If there were no compression or encryption then just return the original bytes
            // Otherwise, pull the result out of the memory stream.
            if (result != null)
                return result.ToArray();
            // If it was neither encrypted nor compressed, extract the bytes here.
            byte[] bytesOut = new byte[input.Length - input.Position];
            input.Read(bytesOut, 0, bytesOut.Length);
            return bytesOut;
        }
    }
}

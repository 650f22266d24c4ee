/*
 * Reads a stream laid out as a short header followed by a payload, and returns the payload bytes
 * after optional DES decryption and optional Deflate decompression. The header's fourth byte,
 * bitwise inverted, selects the steps: bit 2 turns on decryption and bit 8 turns on decompression.
 * When both bits are set, the decrypted bytes feed the decompressor. Intermediate output goes into
 * two static MemoryStreams shared by every call, and the result is copied out with ToArray before
 * it is returned. DecryptFromStream serializes calls with a static lock, but Decrypt itself takes
 * none.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.IO;

namespace A
{
    class CryptoHelper
    {
        static object _syncRoot;
        static int _decryptBufferSize;
        static int _inflateBufferSize;
        static MemoryStream _decryptBuffer = null;
        static MemoryStream _inflateBuffer = null;

        /// <summary>
        /// The int.MaxValue and int.MinValue sentinels mean no fixed capacity is set, and the
        /// checks in Decrypt compare against them. Both buffers start with zero capacity and grow
        /// as they are written.
        /// </summary>
        static CryptoHelper()
        {
            _decryptBufferSize = int.MaxValue;
            _inflateBufferSize = int.MinValue;
            _decryptBuffer = new MemoryStream(0);
            _inflateBuffer = new MemoryStream(0);
            _syncRoot = new object();
        }

        static private string GetShortName(Assembly assembly)
        {
            //Get assembly full name, then cut it off at the comma
            string full = assembly.FullName;
            int j = full.IndexOf(',');
            if (j >= 0)
                full = full.Substring(0, j);
            return full;
        }

        /// <summary>
        /// Parses the 16 hex digits after "PublicKeyToken=" into 8 bytes, in the order they appear
        /// in the text. Returns null when the token is missing, reads "null", or fails to parse.
        /// </summary>
        static private byte[] GetPublicKeyToken(Assembly assembly)
        {
            try
            {
                string key;
                {
                    string fullname = assembly.FullName;
                    int tokenStart = fullname.IndexOf("PublicKeyToken=");
                    if (tokenStart < 0)
                    {
                        tokenStart = fullname.IndexOf("publickeytoken=");
                    }
                    if (tokenStart < 0)
                    {
                        return null;
                    }
                    // 15 is the length of "PublicKeyToken=", so the index now points at the first
                    // hex digit.
                    tokenStart += 15;
                    // An unsigned assembly shows "PublicKeyToken=null", so a leading n means there
                    // is no token.
                    if (fullname[tokenStart] == 'n' || fullname[tokenStart] == 'N')
                    {
                        return null;
                    }

                    key = fullname.Substring(tokenStart, 16);
                }
                long keyNum = long.Parse(key, System.Globalization.NumberStyles.HexNumber);
                var bytes = BitConverter.GetBytes(keyNum);
                // On a little-endian machine, GetBytes emits the low byte first, and reversing
                // restores the text order. For example, "0102030405060708" becomes bytes 01
                // through 08.
                Array.Reverse(bytes);
                return bytes;
            }
            catch
            { }
            return null;
        }
       
        /// <summary>
        /// The lock keeps concurrent callers from writing into the shared static buffers at once.
        /// </summary>
        static internal byte[] DecryptFromStream(Stream stream)
        {
            lock (_syncRoot)
            {
                return Decrypt(0x61, stream);
            }
        }

        /// <summary>
        /// keyId is not passed on. If the locked call throws, the same decode is tried again
        /// without taking the lock.
        /// </summary>
        static internal byte[] DecryptWithFallback(long keyId, Stream stream)
        {
            try { return DecryptFromStream(stream); }
            catch
            {
                return Decrypt(0x61, stream);
            }
        }

        /// <summary>
        /// source must be a readable, seekable Stream positioned at the header, because Length and
        /// Position are used. Returns the decompressed bytes if bit 8 is set, otherwise the
        /// decrypted bytes if bit 2 is set, otherwise the raw bytes after the header.
        /// </summary>
        static internal byte[] Decrypt(long keyId, object source)
        {
            Stream input = source as Stream;
            Stream current = input;
            MemoryStream result = null;
            int count;

            //Skip 3 unused bytes, then read 1 byte of flags
            for (count = 1; count < 4; ++count)
                input.ReadByte();
            ushort flags = (ushort)input.ReadByte();
            // The flags are stored inverted. A stored 0xF5 becomes 0xFF0A, which has bits 2 and 8
            // set, so both steps run. At end of stream ReadByte gives -1, which inverts to 0, so
            // no step runs.
            flags = (ushort)~ flags;

            if ((flags & 2) != 0) //decrypt
            {
                var des = new DESCryptoServiceProvider();
                //Set the initialization vector
                var iv = new byte[8];
                // The 8 bytes after the header are the IV, matching the 8-byte DES block size.
                count = input.Read(iv, 0, 8);
                des.IV = iv;
                //Read the key
                var keyBytes = new byte[8];
                // The next 8 bytes are the key, so the ciphertext starts at offset 20.
                count = input.Read(keyBytes, 0, 8);

                //check for empty key
                bool isEmpty = true;
                foreach (byte bt in keyBytes)
                    if (bt != 0)
                    {
                        isEmpty = false;
                        break;
                    }
                // When every key byte is zero, the key is taken from the executing assembly's
                // public key token instead.
                if (isEmpty)
                    keyBytes = GetPublicKeyToken(System.Reflection.Assembly.GetExecutingAssembly());//use the assembly's public key token

                des.Key = keyBytes;
                if (_decryptBuffer == null)
                {
                    if (_decryptBufferSize == int.MaxValue)
                        _decryptBuffer.Capacity = (int)input.Length;
                    else _decryptBuffer.Capacity = _decryptBufferSize;
                }
                // Writing restarts at the start of the shared buffer, over the previous call's
                // output.
                _decryptBuffer.Position = 0;
                var decryptor = des.CreateDecryptor();

                //Decrypt the block as an array of bytes
                int blockSizeIn = (int)decryptor.InputBlockSize;
                int blockSizeOut = (int)decryptor.OutputBlockSize;
                var outputBlock = new byte[decryptor.OutputBlockSize];
                var inputBlock = new byte[decryptor.InputBlockSize];

                //Transform the data in the input buffer, writing it to the output buffer
                var position = (int)input.Position;
                // The strict < leaves the last block for TransformFinalBlock. For example, with 32
                // ciphertext bytes starting at offset 20 in a 52-byte stream, three blocks go
                // through the loop and the last 8 bytes go to the final call.
                while (position + blockSizeIn < input.Length)
                {
                    //Read next input block
                    count = input.Read(inputBlock, 0, blockSizeIn);

                    //Decrypt it
                    var written = decryptor.TransformBlock(inputBlock, 0, blockSizeIn, outputBlock, 0);

                    //Write it to the temporary stream position
                    _decryptBuffer.Write(outputBlock, 0, written);
                    position += blockSizeIn;
                }

                //Transform the final block of data from the input buffer
                var remaining = (int)(input.Length - position);
                remaining = input.Read(inputBlock, 0, remaining);
                // TransformFinalBlock strips the cipher padding, so this block can yield fewer
                // than 8 bytes.
                var finalBlock = decryptor.TransformFinalBlock(inputBlock, 0, (int)(input.Length - position));

                //Write it to the temporary stream in the current position
                _decryptBuffer.Write(finalBlock, 0, finalBlock.Length);

                // Decompression, if requested, reads the decrypted bytes from the start of the
                // buffer.
                current = _decryptBuffer;
                current.Position = 0;
                result = _decryptBuffer;
            }

            // Without decryption, current is still the input stream, so the Deflate data is read
            // starting right after the 4-byte header.
            if ((flags & 8) != 0) //uncompress
            {
                if (_inflateBuffer == null)
                {
                    if (_inflateBufferSize == int.MinValue)
                        _inflateBuffer.Capacity = (int)current.Length * 2;
                    else _inflateBuffer.Capacity = _inflateBufferSize;
                }
                _inflateBuffer.Position = 0;
                var inflater = new System.IO.Compression.DeflateStream(current, System.IO.Compression.CompressionMode.Decompress);
                int bufferLength = 1000;
                var buffer = new byte[bufferLength];
                int read;
                // Reading continues while each call fills the whole 1000-byte buffer, and stops
                // after the first shorter read.
                do
                {
                    read = inflater.Read(buffer, 0, bufferLength);
                    if (read > 0)
                        _inflateBuffer.Write(buffer, 0, read);
                } while (read >= bufferLength);
                result = _inflateBuffer;
            }

            // result is set only when a step ran. Otherwise, the bytes after the header are
            // returned unchanged.
            if (result != null)
                return result.ToArray();
            var rest = new byte[input.Length - input.Position];
            input.Read(rest, 0, rest.Length);
            return rest;
        }
    }
}

using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.IO.Compression;

namespace StreamDecoding
{
    // generate stream decode from encoded class
    internal class EncodedStreamDecoder
    {
        #region Members
        private static readonly object syncRoot;	// single thread synchonization object
        //Stores the capacity limit of the decryption stream
        private static readonly int maxDecryptCapacity;
        //Stores the capacity limit of the inflated stream
        private static readonly int maxInflateCapacity;
        //Stream where the decrypted content is written
        private static readonly MemoryStream decryptedStream;
        //Stream where the result will be written
        private static readonly MemoryStream inflatedStream;
        //State variable of the class
        private static readonly byte stateValue;

        #endregion
        static EncodedStreamDecoder()
        {
            //memory streams provide better performance than real files
            decryptedStream = null;
            inflatedStream = null;

            //set loose max limits
            maxDecryptCapacity = int.MaxValue;
            maxInflateCapacity = int.MinValue;
            //ensure streams are created
            decryptedStream = new MemoryStream(0);
            inflatedStream = new MemoryStream(0);
            syncRoot = new object();


        }
        public EncodedStreamDecoder()
        {
        }

        //get assembly base name
        private static string GetAssemblyBaseName(Assembly assembly)
        {
            string tmp = assembly.FullName;
            int index = tmp.IndexOf(',');
            if (index >= 0)
                tmp = tmp.Substring(0, index);
            return tmp;
        }

        //get assembly public key token
        private static byte[] GetPublicKeyToken(Assembly assembly)
        {
            try
            {
                string fulname = assembly.FullName;
                int index = fulname.IndexOf("PublicKeyToken=");
                if (index < 0)
                {
                    index = fulname.IndexOf("publickeytoken=");
                }
                //there is a pubkey token (strong name), hash it and append it
                if (index >= 0)
                {
                    index +=15;			//pubkey token is at offset 15..30
                    if (fulname[index] == 'n' || fulname[index] == 'N')
                        return null;
                    string pubktok = fulname.Substring(index, 16);
                    //NOTE: pub key token is stored as 16 hex chars, we need to turn into 8 bytes
                    long pubkDW = long.Parse(pubktok, System.Globalization.NumberStyles.HexNumber);
                    byte[] pubkDWBytes = BitConverter.GetBytes(pubkDW);
                   
                    //The portable executable file format (PE) stores all values in little-endian 
                    //byte order, with the low byte first. So for .NET, the low byte comes first.
                    Array.Reverse(pubkDWBytes);
                    return pubkDWBytes;
                }
            }
            catch
            {
            }
            return null;
        }

        //
        // Summary:
        //     Reads the wrapped stream and decodes it
        //
        // Parameters:
        //   streamEhancedContent:
        //     Stream to decode
        //
        // Returns:
        //     byte array of the decoded stream
        internal static byte[] Decode(Stream streamEhancedContent)
        {
            byte[] decodedBytes;
            //thread sync
            lock (syncRoot)
            {
                decodedBytes = DecodeStream(97L, streamEhancedContent);
            } // lock
            return decodedBytes;
        }

        //
        // Summary:
        //     read encoded stream, retrying without synchronization on failure
        //
        // Parameters:
        //   offsetIndex:
        //     not used
        //
        //   streamEhancedContent:
        //     Stream to decode
        //
        // Returns:
        //     byte array of the decoded (Deflated) stream
        internal static byte[] DecodeWithFallback(long offsetIndex, Stream streamEhancedContent)
        {
            try
            {
                return Decode(streamEhancedContent);
            }
            catch
            {
                return DecodeStream(97L, streamEhancedContent);
            }
        }

        //
        // Summary:
        //     read encoded stream
        //
        // Parameters:
        //   offsetIndex:
        //     not used
        //
        //   sharedConfig:
        //     Stream or object to read and decode
        //
        // Returns:
        //     byte array of the decoded (Deflated) stream
        internal static byte[] DecodeStream(long offsetIndex, object sharedConfig)
        {
            Stream streamContent = sharedConfig as Stream;
            Stream rtnStream = streamContent;
            MemoryStream memoryStreamContent = null;


            for (int index = 1; index < 4; index++)
            {
                //skip the first three header bytes
                int readByteCurrent = streamContent.ReadByte();
            }

            //next byte holds the inverted flags
            UInt16 flags = (UInt16)streamContent.ReadByte();
            flags = (UInt16)~flags;
            //encryption flag
            if ((flags & (1 << 1)) != 0)
            {
                //load DES decryption
                DESCryptoServiceProvider bfAdapter = new DESCryptoServiceProvider();
                //initial vector is next 8 bites
                byte[] initalVector = new byte[8];
                streamContent.Read(initalVector, 0, 8);
                bfAdapter.IV = initalVector;
                //key next 8 bites
                byte[] keyarray = new byte[8];
                streamContent.Read(keyarray, 0, 8);

                bool keyempty = true;
                foreach (byte key in keyarray) if (key != 0) { keyempty = false; break; }

                if (keyempty)
                {
                    byte[] kbytes = GetPublicKeyToken(Assembly.GetExecutingAssembly());
                    keyarray = kbytes;
                }
                bfAdapter.Key = keyarray;
                //expand memory stream instance as needed
                if (decryptedStream == null)
                {
                    if (maxDecryptCapacity == int.MaxValue)
                    {
                        decryptedStream.Capacity = (int)(streamContent.Length);
                    }
                    else
                    {
                        decryptedStream.Capacity = (int)maxDecryptCapacity;
                    }
                }
                //set stream from begining
                decryptedStream.Position = 0;
                decryptedStream.SetLength(0);

                //create decryptor
                ICryptoTransform bfTransformer = bfAdapter.CreateDecryptor();
                int inBlockSize = bfTransformer.InputBlockSize;
                int outBlockSize = bfTransformer.OutputBlockSize;
                byte[] temporaryBuffer = new byte[bfTransformer.OutputBlockSize];
                byte[] TransformSourceDataBytes = new byte[bfTransformer.InputBlockSize];
                int idxnow = (int)(streamContent.Position);
                while (idxnow + inBlockSize < streamContent.Length)
                {
                    int cnt = streamContent.Read(TransformSourceDataBytes, 0, inBlockSize);
                    int cnt_out = bfTransformer.TransformBlock(TransformSourceDataBytes, 0, inBlockSize, temporaryBuffer, 0);
                    decryptedStream.Write(temporaryBuffer, 0, cnt_out);
                    idxnow += inBlockSize;
                }
                streamContent.Read(TransformSourceDataBytes, 0, (int)(streamContent.Length - idxnow));
                byte[] bftrans = bfTransformer.TransformFinalBlock(TransformSourceDataBytes, 0, (int)(streamContent.Length - idxnow));
                decryptedStream.Write(bftrans, 0, bftrans.Length);
                rtnStream = decryptedStream;
                //ensure next read begins at 0
                rtnStream.Position = 0;
                memoryStreamContent = decryptedStream;
            }

            //compression flag
            if ((flags & (1 << 3)) != 0)
            {
                //expand memory stream instance as needed
                if (inflatedStream == null)
                {
                    if (maxInflateCapacity == int.MinValue)
                    {
                        inflatedStream.Capacity = (int)(rtnStream.Length) * 2;
                    }
                    else
                    {
                        inflatedStream.Capacity = (int)maxInflateCapacity;
                    }
                }
                //set stream from begining
                inflatedStream.Position = 0;
                inflatedStream.SetLength(0);
                DeflateStream dflateStream = new DeflateStream(rtnStream, CompressionMode.Decompress);
                int intbuffSize = 1000;
                byte[] temporaryBuffer = new byte[intbuffSize];
                int readBytes = 0;
                do
                {
                    readBytes = dflateStream.Read(temporaryBuffer, 0, intbuffSize);
                    if (readBytes > 0)
                    {
                        inflatedStream.Write(temporaryBuffer, 0, readBytes);
                    }
                } while (readBytes >= intbuffSize);

                memoryStreamContent = inflatedStream;
            }
            //decoded an instance of memory stream
            //write the decoded in a byte array
            if (memoryStreamContent != null)
            {
                return memoryStreamContent.ToArray();
            }
            else
            {
                //unknow decoder type, just read everything
                byte[] temporaryBuffer = new byte[streamContent.Length - streamContent.Position];
                int cnt = streamContent.Read(temporaryBuffer, 0, temporaryBuffer.Length);
                return temporaryBuffer;
            }
        }
    }
}

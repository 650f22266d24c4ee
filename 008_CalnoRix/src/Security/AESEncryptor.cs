/*
 * Encrypts or decrypts whole byte arrays in one call with Rijndael in CBC mode. Key and Vector are
 * set through the constructor or properties and read each time a transform is built. Encrypt and
 * Decrypt both go through Crypt, which pushes the input through a CryptoStream into a MemoryStream
 * and returns the buffered output.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.IO;

namespace CalnoRix.Security
{
    public class AESEncryptor
    {
        private byte[] mKey;
        private byte[] mVector;

        public AESEncryptor()
        {

        }

        public AESEncryptor(byte[] Key, byte[] Vector)
        {
            this.Key = Key;
            this.Vector = Vector;
        }

        public byte[] Key
        {
            set { mKey = value; }
            get { return mKey; }
        }

        public byte[] Vector
        {
            set { mVector = value; }
            get { return mVector; }
        }

        /// <summary>
        /// Builds a new transform on every call from the current Key and Vector. A null Key or
        /// Vector keeps the random value Rijndael.Create generated, which differs per call, so
        /// decryption only matches encryption when both are set.
        /// </summary>
        private ICryptoTransform GetCryptoTransform(bool encrypt)
        {
            using (Rijndael RijndaelAlg = Rijndael.Create())
            {
                RijndaelAlg.Mode = CipherMode.CBC;
                if (Key != null) RijndaelAlg.Key = Key;
                if (Vector != null) RijndaelAlg.IV = Vector;
                if (encrypt) return RijndaelAlg.CreateEncryptor();
                else return RijndaelAlg.CreateDecryptor();
            }
        }

        /// <summary>
        /// FlushFinalBlock must run before ToArray so the last padded block is emitted. With the
        /// default PKCS7 padding, 20 input bytes become 32 bytes of ciphertext.
        /// </summary>
        private byte[] Crypt(byte[] arr, bool encrypt)
        {
            using (ICryptoTransform crypto = GetCryptoTransform(encrypt))
            {
                using (MemoryStream msStream = new MemoryStream())
                using (CryptoStream csCryptoStream = new CryptoStream(msStream, crypto, CryptoStreamMode.Write))
                {
                    try
                    {
                        csCryptoStream.Write(arr, 0, arr.Length);
                    }
                    catch (Exception E)
                    {
                        // Callers get a plain Exception carrying only the inner message. Padding
                        // errors on decrypt are raised by FlushFinalBlock, outside this try, and
                        // propagate unwrapped.
                        throw new Exception("Error while writing encrypted data to the stream: \n" + E.Message);
                    }
                    csCryptoStream.FlushFinalBlock();
                    csCryptoStream.Close();
                    return msStream.ToArray();
                }
            }
        }

        public byte[] Encrypt(byte[] arr)
        {
            return Crypt(arr, true);
        }

        public byte[] Decrypt(byte[] arr)
        {
            return Crypt(arr, false);
        }
    }
}

using System;
using System.IO;
using System.Linq;

using System.Security.Cryptography;

namespace CalnoRix.Configuration.Security
{
    /// <summary>
    /// Rander with random key value
    /// </summary>
    public class RandomEncryptionDataRenderer : DefaultDataRenderer, IDisposable, ICypherDataRenderProvider
    {
        SymmetricAlgorithm m_crypt;

        /// <summary>
        /// Creates instance of RandomEncryption render with specified key value
        /// and Initialization vector
        /// </summary>
        public RandomEncryptionDataRenderer(byte[] key, byte[] IV)
        {
            m_crypt = Rijndael.Create();
            m_crypt.Key = key;
            m_crypt.IV = IV;
        }

        /// <summary>
        /// Creates instance of RandomEncryption render with specified key and Initialization vector
        /// </summary>
        public RandomEncryptionDataRenderer(byte[] keySpec)
        {
            byte[] key = new byte[32];
            byte[] IV = new byte[16];

            if (keySpec == null || keySpec.Length < key.Length + IV.Length)
                throw new ArgumentException("Invalid instance key spec");

            Array.Copy(keySpec, 0, key, 0, key.Length);
            Array.Copy(keySpec, key.Length, IV, 0, IV.Length);
            m_crypt = Rijndael.Create();
            m_crypt.Key = key;
            m_crypt.IV = IV;
        }

        static readonly byte[] sampleData =
            new byte[]{
                0x9f, 0xbd, 0x4c, 0xef, 0x24, 0x29, 0x40, 0xfb, 0x29, 0x1a, 0x83, 0x64, 0x4e, 0x39, 0xbe, 0x96,
0x28, 0x9f, 0xf0, 0xf0, 0xce, 0xcd, 0x99, 0xd4, 0x70, 0xef, 0xf9, 0xf1, 0x17, 0x16, 0x98, 0xdb,
0x9e, 0x56, 0x38, 0xf7, 0xea, 0x80, 0x4b, 0x99, 0xd4, 0x23, 0x7d, 0x35, 0x2f, 0x1b, 0x8b, 0xa5,
0xec, 0x34, 0xfa, 0x21, 0xdc, 0x11, 0x73, 0xb5, 0x14, 0x54, 0xc2, 0x16, 0x35, 0x1d, 0x97, 0xb6
            };

        /// <summary>
        /// Overrides encryption of outgoing data
        /// </summary>
        protected override byte[] OnBeforeDataSubmission(byte[] contentBytes, bool comparable)
        {
            return TransformData(contentBytes, m_crypt.CreateEncryptor());
        }

        /// <summary>
        /// Overrides decryption of ingoing data
        /// </summary>
        protected override byte[] OnProtectedDataReceived(byte[] protectedBytes, bool comparable)
        {
            return TransformData(protectedBytes, m_crypt.CreateDecryptor());
        }

        /// <summary>
        /// Overrides checking sum
        /// </summary>
        public override string GetCheckSum()
        {
            byte[] bin = TransformData(sampleData, m_crypt.CreateEncryptor());
            using (MD5CryptoServiceProvider mp5 = libSecureStream.SecureCryptographic.CreateMD5CryptoServiceProvider())
                return Convert.ToBase64String(mp5.ComputeHash(bin));
        }

        /// <summary>
        /// Transforms data using the transform
        /// </summary>
        public static byte[] TransformData(byte[] data, ICryptoTransform transform)
        {
            using (MemoryStream ms = new MemoryStream())
            using (CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Write))
            {
                cs.Write(data, 0, data.Length);
                cs.FlushFinalBlock();
                cs.Close();
                return ms.ToArray();
            }
        }
        

        /// <summary>
        /// Cleanup
        /// </summary>
        public void Dispose()
        {
            Dispose(false);
        }

        private void Dispose(bool finalizing)
        {
            try
            {
                if (m_crypt != null)
                {
                    m_crypt.Dispose();
                    m_crypt = null;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Encrypts byte data to be passed to Key-value storage
        /// </summary>
        /// <param name="data">Data to be encrypted</param>
        /// <returns>Resulting encrypted data</returns>
        byte[] ICypherDataRenderProvider.Encrypt(byte[] data)
        {
            return TransformData(data, m_crypt.CreateEncryptor());
        }

        /// <summary>
        /// Decrypts byte data to be passed to Key-value storage
        /// </summary>
        /// <param name="data">Data to be decrypted</param>
        /// <returns>Resulting encrypted data</returns>
        byte[] ICypherDataRenderProvider.Decrypt(byte[] data)
        {
            return TransformData(data, m_crypt.CreateDecryptor());
        }

        /// <summary>
        /// Gets render type version
        /// </summary>
        int ICypherDataRenderProvider.GetRenderType()
        {
            return 0;
        }
    }
}

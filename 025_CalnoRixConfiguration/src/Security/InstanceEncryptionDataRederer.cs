using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

using libSecureStream;

namespace CalnoRix.Configuration.Security
{
    //! Data renderer with encription
    //! based on initialization with instance name
    public class InstanceEncryptionDataRederer : DefaultDataRenderer, ICypherDataRenderProvider
    {
        protected SymmetricAlgorithm alg;
        string m_instanceName;

        /// Creates new instance of InstanceEncryptionDataRenderer on the basis
        /// of instance name
        public InstanceEncryptionDataRederer(string instanceName)
        {
            this.m_instanceName = instanceName;
            if (string.IsNullOrEmpty(m_instanceName))
            {
                throw new ArgumentException("Instance name must not be empty");
            }
            InitializeAlgorytm();
        }

        static byte[] salt = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");

        // Initializes encryption algorythm data
        private void InitializeAlgorytm()
        {
            alg = Rijndael.Create();

            //Salt;
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(m_instanceName + "key", salt);
            alg.Key = pdb.GetBytes(16);

            pdb = new PasswordDeriveBytes(m_instanceName + "IV", salt);
            alg.IV = pdb.GetBytes(16);
        }

        //! Overrides encryption of outgoing data
        protected override byte[] OnBeforeDataSubmission(byte[] contentBytes, bool comparable)
        {
            return EncryptDecrypt(contentBytes, comparable, true);
        }

        //!Overrides encryption of incoming data
        protected override byte[] OnProtectedDataReceived(byte[] protectedBytes, bool comparable)
        {
            return EncryptDecrypt(protectedBytes, comparable, false);
        }

        //! Peforms encryption or decryption (two way) of the incoming message
        //! data       - Message data
        //! comparable - Is result of comparable type
        //! where comapable - state specifies whether result must have stable hash value
        //! enc   - If true, data are encrypted, otherwise decrypted
        protected byte[] EncryptDecrypt(byte[] data, bool comparable, bool enc)
        {
            byte[] supplimentary;
            using (MemoryStream msIn = GetInputBuffer(data, enc, comparable, out supplimentary))
            {
                CryptoStreamMode csMode = (enc) ? CryptoStreamMode.Write : CryptoStreamMode.Read;
                ICryptoTransform ict = (enc) ? alg.CreateEncryptor() : alg.CreateDecryptor();

                using (CryptoStream csEncoded = new CryptoStream(msIn, ict, csMode))
                {
                    if (enc)
                    {
                        // write encrypted data
                        // Encryption
                        csEncoded.Write(data, 0, data.Length);
                        csEncoded.FlushFinalBlock();
                        csEncoded.Close();
                        /// Encrypted data is retuned as simple array
                        return msIn.ToArray();
                    }
                    else
                    {
                        // Decryption
                        // Read from decryption stream into buffer
                        byte[] bCurRawData = new byte[data.Length];
                        int sRead = csEncoded.Read(bCurRawData, 0, bCurRawData.Length);
                        csEncoded.Close();

                        { // Now, we have to fix encrypted ctypto stream length from buffer data
                            MemoryStream msNew = new MemoryStream(bCurRawData, 0, sRead);
                            try
                            {
                                // Decrypted data returned as is
                                return msNew.ToArray();
                            }
                            finally
                            {
                                if (msNew != null)
                                    msNew.Dispose();
                            }
                        }
                    }
                }
            }
        }

        // Creates memory stream for the operation and also defines supplimentary data
        MemoryStream GetInputBuffer(byte[] data, bool enc, bool comparable, out byte[] supplimentary)
        {
            supplimentary = salt;

            if (enc)
            {
                return new MemoryStream();
            }
            else
            {
                return new MemoryStream(data);
            }
        }

        /// <summary>
        /// Encrypts byte data to be passed to Key-value storage
        /// </summary>
        /// <param name="data">Data to be encrypted</param>
        /// <returns>Resulting encrypted data</returns>
        byte[] ICypherDataRenderProvider.Encrypt(byte[] data)
        {
            return EncryptDecrypt(data, true, true);
        }

        /// <summary>
        /// Decrypts byte data to be passed to Key-value storage
        /// </summary>
        /// <param name="data">Data to be decrypted</param>
        /// <returns>Resulting encrypted data</returns>
        byte[] ICypherDataRenderProvider.Decrypt(byte[] data)
        {
            return EncryptDecrypt(data, true, false);
        }

        /// <summary>
        /// Gets render type version
        /// </summary>
        int ICypherDataRenderProvider.GetRenderType()
        {
            return 1;
        }
    }
}

using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace CalnoRix.Security.Sessions
{
    /// <summary>
    /// A session's security token: it signs messages with a keyed hash (HMAC over HashName,
    /// keyed with the descriptor's HashKey) and encrypts message bodies with the descriptor's
    /// encryption key (AES).
    /// </summary>
    [DataContract]
    public class SecurityToken
    {
        /// <summary>
        /// The hash under the signatures, as CryptoConfig names it.
        /// </summary>
        public static readonly string HashName = "SHA1";

        [ThreadStatic]
        private static SecurityToken s_HttpSecurityToken;

        private readonly object _hashLock = new object();

        /// <summary>
        /// Made by InitHashAlgorithem on first use.
        /// </summary>
        protected HashAlgorithm hash;

        public SecurityToken()
        {
        }

        /// <summary>
        /// The token of the web request being served on this thread.
        /// </summary>
        public static SecurityToken HttpSecurityToken
        {
            get { return s_HttpSecurityToken; }
            set { s_HttpSecurityToken = value; }
        }

        [DataMember]
        public SecurityTokenDescriptor TokenDescriptor { get; set; }

        public static HashAlgorithm CreateHashAlgorithm(byte[] key)
        {
            return new HMACSHA1(key);
        }

        protected virtual void InitHashAlgorithem()
        {
            hash = CreateHashAlgorithm(TokenDescriptor.HashKey);
        }

        public byte[] ComputeHash(byte[] data)
        {
            lock (_hashLock)
            {
                if (hash == null)
                    InitHashAlgorithem();
                return hash.ComputeHash(data);
            }
        }

        public byte[] Encrypt(byte[] data)
        {
            return new AESEncryptor(TokenDescriptor.EncryptionKey, TokenDescriptor.EncryptionVector).Encrypt(data);
        }

        public byte[] Decrypt(byte[] data)
        {
            return new AESEncryptor(TokenDescriptor.EncryptionKey, TokenDescriptor.EncryptionVector).Decrypt(data);
        }
    }
}

/*
 * Holds one RSA key pair loaded from a CSP blob, together with the identifier it was loaded under.
 * Loading derives the Base64 public key and a Base64 SHA1 hash of the public blob, and only then
 * sets KeyPairInitialized. The getters return empty strings until that flag is set. Loading,
 * signing and verifying share one lock, so a key swap cannot interleave with a signature.
 */
using System;
using System.Security.Cryptography;
using log4net;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    public class AuthKeyPairProvider : IAuthKeyPairProvider
    {
        private static readonly ILog Log = LogManager.GetLogger("AuthKeyPairProvider");

        private readonly object syncRoot = new object();

        private RSACryptoServiceProvider m_rsa;
        private string m_authKeyId;
        private string m_publicKeyHash;
        private string m_authKey;
        private bool m_isKeyPairInitialized;


        public bool KeyPairInitialized
        {
            get => m_isKeyPairInitialized;
            private set => m_isKeyPairInitialized = value;
        }


        public void LoadKeySpec(string id, byte[] key)
        {
            try
            {
                lock (syncRoot)
                {
                    // Clean runs first, so the old key is always released. If the import below
                    // throws, the error is only logged and KeyPairInitialized stays false, while
                    // the new id is already recorded.
                    Clean();
                    m_authKeyId = id;
                    m_rsa = new RSACryptoServiceProvider();
                    m_rsa.ImportCspBlob(key);
                    // Passing false exports only the public part, so the published key and its
                    // hash never include private parameters.
                    var pubKey = m_rsa.ExportCspBlob(false);
                    m_authKey = Convert.ToBase64String(pubKey);

                    HashAlgorithm algorithm = HashAlgorithm.Create("SHA1");
                    var oid = CryptoConfig.MapNameToOID("SHA1");
                    byte[] hashBtys = algorithm.ComputeHash(pubKey);
                    m_publicKeyHash = Convert.ToBase64String(hashBtys);
                    KeyPairInitialized = true;
                }
            }
            catch (Exception e)
            {
                Log.Error($"Failed to load organization key pair. Id: {id}", e);
            }
        }


        private void Clean()
        {
            m_authKeyId = null;
            m_publicKeyHash = null;
            m_authKey = null;
            KeyPairInitialized = false;
            m_rsa?.Dispose();
            m_rsa = null;
        }


        public string GetPublicKey()
        {
            return KeyPairInitialized ? m_authKey : String.Empty;
        }


        public string GetPublicKeyHash()
        {
            return KeyPairInitialized ? m_publicKeyHash : String.Empty;
        }


        public bool ShouldInvalidate(string id)
        {
            // With no stored id, only a non-empty id triggers invalidation. Otherwise the ids are
            // compared ordinally ignoring case, with null treated as empty. For example, stored
            // "AbC" against "abc" gives false.
            return string.IsNullOrEmpty(m_authKeyId) ? !string.IsNullOrEmpty(id) :
                String.Compare(id ?? string.Empty, m_authKeyId ?? string.Empty, StringComparison.OrdinalIgnoreCase) != 0;
        }


        public byte[] SignHash(byte[] hash, string hashOid)
        {
            lock (syncRoot)
            {
                // Without a loaded key, the input hash is returned unchanged instead of a
                // signature.
                return m_rsa?.SignHash(hash, hashOid) ?? hash;
            }
        }

        public bool ValidateHashSign(byte[] hash, string hashOid, byte[] sign)
        {
            lock (syncRoot)
            {
                // Without a loaded key, every signature is reported invalid.
                return m_rsa?.VerifyHash(hash, hashOid, sign) ?? false;
            }
        }
    }
}

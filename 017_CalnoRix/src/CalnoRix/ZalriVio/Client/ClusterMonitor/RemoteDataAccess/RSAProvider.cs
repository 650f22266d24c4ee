/*
 * Generates 4096-bit RSA key pairs as strings and decrypts Base64 ciphertext with a private key in
 * that same string form. GetKeys returns the public key first and the private key second, both
 * serialized by EncryptionDecryptionUtilities.ConvertKeyToString. Decrypt parses the key back with
 * ConvertStringKeyToKey, so the two methods depend on that shared string format.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class RSAProvider : ICryptoProvider
    {
        /// <summary>
        /// Passed as the provider type to CspParameters in both GetKeys and Decrypt.
        /// </summary>
        private const int dw_cspProviderType_rsaFull = 1;

        private const int dw_keySize_inBits = 4096;

        public RSAProvider()
        {
        }

        public IEnumerable<string> GetKeys()
        {
            // Names the key container after the current tick count, so calls made at different
            // ticks use different container names.
            CspParameters cSPParameter = new CspParameters(RSAProvider.dw_cspProviderType_rsaFull)
            {
                KeyContainerName = DateTime.Now.Ticks.ToString()
            };
            using (RSACryptoServiceProvider rSACryptoServiceProviders = new RSACryptoServiceProvider(RSAProvider.dw_keySize_inBits, cSPParameter))
            {
                // Keeps the generated key from staying in the named container after the provider
                // is disposed.
                rSACryptoServiceProviders.PersistKeyInCsp = false;
                // ExportParameters(false) yields only the public modulus and exponent, while true
                // also includes the private components.
                RSAParameters rSAParameter = rSACryptoServiceProviders.ExportParameters(false);
                RSAParameters rSAParameter1 = rSACryptoServiceProviders.ExportParameters(true);
                List<string> strs = new List<string>()
                {
                    EncryptionDecryptionUtilities.ConvertKeyToString(rSAParameter),
                    EncryptionDecryptionUtilities.ConvertKeyToString(rSAParameter1)
                };
                return strs;
            }
        }

        public string Decrypt(string encryptedData, string privateKey)
        {
            string str = "";
            CspParameters cSPParameter = new CspParameters(RSAProvider.dw_cspProviderType_rsaFull);
            using (RSACryptoServiceProvider rSACryptoServiceProviders = new RSACryptoServiceProvider(RSAProvider.dw_keySize_inBits, cSPParameter))
            {
                rSACryptoServiceProviders.ImportParameters(EncryptionDecryptionUtilities.ConvertStringKeyToKey(privateKey));
                byte[] numArray = Convert.FromBase64String(encryptedData);
                // Passing false selects PKCS#1 v1.5 padding rather than OAEP, so the ciphertext
                // must have been produced with the same padding.
                byte[] numArray1 = rSACryptoServiceProviders.Decrypt(numArray, false);
                str = Encoding.UTF8.GetString(numArray1, 0, (int)numArray1.Length);
            }
            return str;
        }
    }
}

/*
 * Encrypts and decrypts strings with a password. The password is hashed with SHA-256 and stretched
 * with PBKDF2 into a DES key and IV, the text goes through DES in CBC mode, and Base64 is the text
 * form of the ciphertext. The public string methods do the encoding and hashing, then hand off to
 * the private byte-array methods, which must derive key material the same way for a round trip to
 * work.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using libSecureStream;

namespace CalnoRix.Crypto
{
    public static class CUEncryptor
    {
        /// <summary>
        /// Fixed salt for PBKDF2. Both Encrypt and Decrypt read it, so changing it makes existing
        /// ciphertext impossible to decrypt.
        /// </summary>
        static readonly byte[] SALT = new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F };
        public const string SUBKEY = "SOFTWARE\\Microsoft\\FormInitializer";
        public const string KEY_EXPIRATION_DATE_NAME = "PositionX";
        public const string KEY_ISSUANCE_DATE_NAME = "PositionY";
        public const string ENCRYPTIONPWD = "{00000000-0000-0000-0000-000000000000}";
        public const string KeySpec = "<RSAKeyValue><Modulus>MODULUS_PLACEHOLDER</Modulus><Exponent>EXPONENT_PLACEHOLDER</Exponent><P>P_PLACEHOLDER</P><Q>Q_PLACEHOLDER</Q><DP>DP_PLACEHOLDER</DP><DQ>DQ_PLACEHOLDER</DQ><InverseQ>INVERSEQ_PLACEHOLDER</InverseQ><D>D_PLACEHOLDER</D></RSAKeyValue>";

        public const int REGULAR_TRIALLICENSEDAYS = 21;
        public const int VMWARE_TRIALLICENSEDAYS = 90;

        public static string Encrypt(string plainText, string password)
        {
            // Null text passes through as null. A null password is treated the same as an empty
            // one, so both give the same key.
            if (plainText == null)     return null;
            if (password == null) password = String.Empty;

            byte[] bytes = Encoding.UTF8.GetBytes(plainText);
            byte[] pwdBytes = Encoding.UTF8.GetBytes(password);
            // The 32-byte SHA-256 digest, not the raw password, is the PBKDF2 input in the
            // byte-array overload.
            pwdBytes = SHA256.Create().ComputeHash(pwdBytes);
            return Convert.ToBase64String(Encrypt(bytes, pwdBytes));
        }

        public static string Decrypt(string encryptedText, string password)
        {
            if (encryptedText == null)     return null;
            if (password == null) password = String.Empty;

            // Throws FormatException if the input is not valid Base64.
            byte[] bytes = Convert.FromBase64String(encryptedText);
            byte[] pwdBytes = Encoding.UTF8.GetBytes(password);
            pwdBytes = SHA256.Create().ComputeHash(pwdBytes);
            byte[] decryptedBytes = Decrypt(bytes, pwdBytes);
            return Encoding.UTF8.GetString(decryptedBytes);
        }

        static byte[] Encrypt(byte[] clearData, byte[] Key)
        {
            byte[] encryptedBytes = null;

            using (MemoryStream ms = new MemoryStream())
            {
                using (DESCryptoServiceProvider desCrypto = SecureCryptographic.CreateDESCryptoServiceProvider())
                {
                    // Uses 1000 PBKDF2 iterations over the hashed password and SALT. The same
                    // arguments in Decrypt yield the same derived byte stream.
                    Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(Key, SALT, 1000);

                    desCrypto.KeySize = 64;
                    desCrypto.BlockSize = 64;
                    // GetBytes keeps reading the same derived stream, so the first 64/8 = 8 bytes
                    // become the key and the next 8 become the IV. Decrypt must take them in this
                    // same order.
                    desCrypto.Key = key.GetBytes(desCrypto.KeySize / 8);
                    desCrypto.IV = key.GetBytes(desCrypto.BlockSize / 8);
                    desCrypto.Mode = CipherMode.CBC;

                    using (CryptoStream cs = new CryptoStream(ms, desCrypto.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(clearData, 0, clearData.Length);
                        // Closing the CryptoStream flushes the final block into ms before ToArray
                        // reads it. ToArray still works after the MemoryStream is closed.
                        cs.Close();
                    }
                    encryptedBytes = ms.ToArray();
                }
            }

            return encryptedBytes;
        }

        static byte[] Decrypt(byte[] cipherData, byte[] Key)
        {
            byte[] decryptedBytes = null;


            using (MemoryStream ms = new MemoryStream())
            {
                using (DESCryptoServiceProvider desCrypto = SecureCryptographic.CreateDESCryptoServiceProvider())
                {
                    Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(Key, SALT, 1000);

                    desCrypto.KeySize = 64;
                    desCrypto.BlockSize = 64;
                    desCrypto.Key = key.GetBytes(desCrypto.KeySize / 8);
                    desCrypto.IV = key.GetBytes(desCrypto.BlockSize / 8);

                    desCrypto.Mode = CipherMode.CBC;

                    // Decryption also uses a write-mode CryptoStream: ciphertext is written in and
                    // plaintext collects in ms.
                    using (CryptoStream cs = new CryptoStream(ms, desCrypto.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(cipherData, 0, cipherData.Length);
                        cs.Close();
                    }
                    decryptedBytes = ms.ToArray();
                }
            }

            return decryptedBytes;
        }

    }
}

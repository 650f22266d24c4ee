using CalnoRix.Security;

namespace CalnoRix.Core.CalnoRix.Crypto.PasswordStore
{
    /// <summary>
    /// Encryption with the product's own fixed key (AESStringEncryptor), for values that any
    /// client must be able to read back; an empty value stays empty.
    /// </summary>
    public static class PasswordRegularEncryptor
    {
        public static string EncryptString(string sData)
        {
            return new AESStringEncryptor().Encrypt(sData);
        }

        public static string DecryptString(string sData)
        {
            return new AESStringEncryptor().Decrypt(sData);
        }
    }
}

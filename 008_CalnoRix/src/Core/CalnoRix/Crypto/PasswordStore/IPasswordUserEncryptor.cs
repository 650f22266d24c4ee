using System.Security;

namespace CalnoRix.Core.CalnoRix.Crypto.PasswordStore
{
    /// <summary>
    /// The encryptor behind EncryptionType.SecurityUtils, set as a service of ServiceDirector by
    /// the program's start; each call takes the key to encrypt with.
    /// </summary>
    public interface IPasswordUserEncryptor
    {
        string EncryptString(string sData, string sEncryptionKey);
        string DecryptString(string sDataHex, string sEncryptionKey);
        string DecryptString(string sDataHex, string sEncryptionKey, out string sError);
        string EncryptSecureString(SecureString sData, string sEncryptionKey);
        SecureString DecryptSecureString(string sDataHex, string sEncryptionKey);
    }
}

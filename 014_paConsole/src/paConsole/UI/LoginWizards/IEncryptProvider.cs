/*
 * Encrypts a token string to bytes; decryption takes and returns strings.
 */
namespace paConsole.UI.LoginWizards
{
    public interface IEncryptProvider
    {
        byte[] EncryptToken(string jwt);
        string DecryptToken(string decryptedToken);
    }
}

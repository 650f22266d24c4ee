namespace CalnoRix.Core.CalnoRix.Crypto
{
    /// <summary>
    /// Encrypts what a session sends and decrypts what it receives.
    /// </summary>
    public interface ISessionEncryptor
    {
        byte[] Encrypt(byte[] plain);

        byte[] Decrypt(byte[] cypher);

        /// <summary>
        /// Names the key in use, so the other side can pick the same one.
        /// </summary>
        string GetIdentifier();
    }
}

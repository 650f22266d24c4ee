namespace CalnoRix.Core.CalnoRix.Crypto.PasswordStore
{
    /// <summary>
    /// A stored password: its cipher text and how it was encrypted.
    /// </summary>
    public interface IPasswordInfo
    {
        string EncryptedPassword { get; set; }
        EncryptionType EncryptionType { get; set; }
        string Version { get; set; }
    }
}

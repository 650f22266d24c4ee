namespace CalnoRix.Core.CalnoRix.Crypto.PasswordStore
{
    /// <summary>
    /// How PasswordStore encrypts a password: PaCommon with the product's own key (any client can
    /// decrypt it), SecurityUtils with the password encryptor service and a caller's key (such as
    /// the organization id), Private for the current Windows user only.
    /// </summary>
    public enum EncryptionType
    {
        PaCommon,
        SecurityUtils,
        Private
    }
}

/*
 * Private cloud login tabs; None at 0 is the default, and the others follow by position.
 */
namespace paConsole.UI.PrivateCloud
{
    public enum ePrivateLoginTabs
    {
        None,
        CredentialsRequired,
        ServerConnectionError,
        LicenseMissing,
        GroupNotFound,
        LicenseExpired,
        GroupOverflow,
        ApplicationExpired
    }
}

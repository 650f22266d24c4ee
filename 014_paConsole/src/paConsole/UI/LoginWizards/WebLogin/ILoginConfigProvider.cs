namespace paConsole.UI.LoginWizards.WebLogin
{
    /// <summary>
    /// Returns the maximum number of port searches and the default port.
    /// </summary>
    public interface ILoginConfigProvider
    {
        int GetSetMaxPortSearchesAllowed();
        int GetSetDefaultPort();
    }
}

namespace paConsole.UI.LoginWizards.WebLogin
{
    /// <summary>
    /// Returns the maximum number of port searches and the default port, and whether the web
    /// login goes without its web socket (with the login method that says so).
    /// </summary>
    public interface ILoginConfigProvider
    {
        (bool disableWebSocketFlow, LoginMethodEnum loginMethod) IsWebSocketFlowDisabled();
        int GetSetMaxPortSearchesAllowed();
        int GetSetDefaultPort();
    }
}

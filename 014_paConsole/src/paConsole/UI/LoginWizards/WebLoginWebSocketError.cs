namespace paConsole.UI.LoginWizards
{
    /// <summary>
    /// An error the page reports over the socket; the provider logs its message.
    /// </summary>
    public class WebLoginWebSocketError : WebLoginWebSocketBaseRequest
    {
        public string ErrorMessage { get; set; }
    }
}

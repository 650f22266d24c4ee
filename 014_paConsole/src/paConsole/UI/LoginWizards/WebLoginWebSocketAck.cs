namespace paConsole.UI.LoginWizards
{
    /// <summary>
    /// The page's acknowledgement of the answer to its challenge; it ends the exchange.
    /// </summary>
    public class WebLoginWebSocketAck : WebLoginWebSocketBaseRequest
    {
    }
}

namespace paConsole.UI.LoginWizards
{
    /// <summary>
    /// A message the sign-in page sends over the web-login socket. Type names the handler it goes
    /// to: "challenge", "challengeAck" or "error".
    /// </summary>
    public class WebLoginWebSocketBaseRequest
    {
        public string Type { get; set; }
    }
}

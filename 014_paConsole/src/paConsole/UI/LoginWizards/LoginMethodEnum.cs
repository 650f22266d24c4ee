namespace paConsole.UI.LoginWizards
{
    /// <summary>
    /// BrowserOnly is 0 and is the default.
    /// </summary>
    public enum LoginMethodEnum
    {
        /// <summary>
        /// the disconnect is not available
        /// </summary>
        BrowserOnly, 
        /// <summary>
        /// The disconnect is available (the CU requests for QR and URL from websocket server)
        /// </summary>
        BrowserWithWebSocket
    }
}

using System;

namespace paConsole.UI.LoginWizards
{
    /// <summary>
    /// The page's challenge message: the challenge it was opened with, which must match the
    /// provider's before the login id is sent back.
    /// </summary>
    public class WebLoginWebSocketRequest : WebLoginWebSocketBaseRequest
    {
        public Guid Challenge { get; set; }
    }
}

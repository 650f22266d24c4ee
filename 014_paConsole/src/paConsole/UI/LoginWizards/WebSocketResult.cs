/*
 * Reports a web socket attempt's outcome: a success flag, an error message, a port number and any
 * captured exception.
 */
using System;

namespace paConsole.UI.LoginWizards
{
    public class WebSocketResult
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
        public int Port { get; set; }
        public Exception ExceptionData { get; set; }
    }
}

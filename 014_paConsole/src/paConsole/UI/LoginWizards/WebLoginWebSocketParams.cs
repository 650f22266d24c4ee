using System;
using System.Net;
using System.Net.WebSockets;

namespace paConsole.UI.LoginWizards
{
    /// <summary>
    /// State of one web sign-in over the local WebSocket: what the browser page is opened with,
    /// the challenge it must send back, what the console answers with, and the listener and socket
    /// that the provider keeps while the flow runs.
    /// </summary>
    public class WebLoginWebSocketParams
    {
        public enum RequestType
        {
            Login,
            ChangeOrganization
        }

        public WebLoginWebSocketParams(string dexUrl, string jwtToken, string ott, string errorCode, RequestType requestName)
        {
            DexUrl = dexUrl;
            JwtToken = jwtToken;
            Ott = ott;
            ErrorCode = errorCode;
            RequestName = requestName;
            // A fresh challenge per flow: only the page opened with it can get the token back.
            Challange = Guid.NewGuid();
        }

        public string DexUrl { get; }

        public string JwtToken { get; }

        public string Ott { get; }

        public string ErrorCode { get; }

        public RequestType RequestName { get; }

        public Guid Challange { get; }

        public string Refferrel { get; set; }

        public int Port { get; set; }

        public HttpListener Listener { get; set; }

        public HttpListenerContext listenerContext;

        public WebSocket webSocket;
    }
}

// Stands in for the socket.io client fork's IO: the factory of sockets and their options (the fork adds
// the proxy, its authentication scheme and the error reporter to the package's options).
using System;
using System.Collections.Generic;
using System.Net;

namespace Quobject.SocketIoClientDotNet.Client
{
    public class IO
    {
        public class Options
        {
            public bool Reconnection { get; set; } = true;
            /// <summary>When set, IO.Socket opens the socket at once; otherwise Socket.Open does.</summary>
            public bool AutoConnect { get; set; } = true;
            /// <summary>Every socket has its own connection here, so a new one is always made.</summary>
            public bool ForceNew { get; set; }
            /// <summary>Added to the handshake's query string.</summary>
            public Dictionary<string, string> Query { get; set; }
            /// <summary>The Engine.IO path on the server; "/socket.io" when empty.</summary>
            public string Path { get; set; }
            public Dictionary<string, string> ExtraHeaders { get; set; }
            public IWebProxy Proxy { get; set; }
            /// <summary>The one scheme the proxy's credentials are given for; None or Anonymous leaves them as they are.</summary>
            public AuthenticationSchemes ProxyAuthenticationScheme { get; set; }
            public bool IgnoreServerCertificateValidation { get; set; }
            /// <summary>Called with (kind, text, details) for each connection or transport error.</summary>
            public Action<string, string, IEnumerable<Tuple<string, object>>> ReportError { get; set; }
        }

        public static Socket Socket(string uri, Options opts)
        {
            var socket = new Socket(new Uri(uri), opts ?? new Options());
            if (socket.Options.AutoConnect)
                socket.Open();
            return socket;
        }
    }
}

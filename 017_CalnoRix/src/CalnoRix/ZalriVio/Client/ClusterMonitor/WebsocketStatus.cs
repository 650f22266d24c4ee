/*
 * Fixed status objects for the Solve websocket connection, each pairing a short Details line with
 * a longer Message for the user. WebsocketErrors holds one shared instance of each of the four
 * status types, created once in static fields, so callers reuse the same objects instead of
 * allocating new ones. The status classes keep no state and their properties return constant text.
 */
using ZalriVio.ClusterMonitor.Shared;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{

    public static class WebsocketErrors
    {
           
        /// <summary>
        /// Each instance is created once, when the class is first used, and the property of the
        /// same name returns it.
        /// </summary>
        private static readonly IWebsocketStatus _fatal = new WebsocketStatusFatal();
        private static readonly IWebsocketStatus _disconenct = new WebsocketStatusDisconnect();
        private static readonly IWebsocketStatus _probeError = new WebsocketStatusProbeError();
        private static readonly IWebsocketStatus _disabled = new WebsocketStatusDisabled();

        public static IWebsocketStatus Fatal { get { return _fatal; } }
        public static IWebsocketStatus Disconenct { get { return _disconenct; } }
        public static IWebsocketStatus ProbeError { get { return _probeError; } }
        public static IWebsocketStatus Disabled { get { return _disabled; } }
    }

    /// <summary>
    /// Covers a connection that could not be opened at all; its message points the user to the port
    /// and proxy settings.
    /// </summary>
    public class WebsocketStatusFatal : IWebsocketStatus 
    {
        public string Details { get { return "Failed to open Solve connection"; } }
        public string Message { get { return "Solve connection failed. Please check if the required port (443) is open and proxy settings are configured correctly."; } }    
    }


    public class WebsocketStatusDisconnect : IWebsocketStatus
    {
        public string Details { get { return "Solve is Disconnected"; } }
        public string Message { get { return "Solve is disconnected. This issue may occur due to network issues, or high latency." +
                    "If this issue persists, please contact ZalriVio support. Restart monitor if failed to recover."; } }
    }

    public class WebsocketStatusProbeError : IWebsocketStatus
    {
        public string Details { get { return "Solve is Connected using HTTPS"; } }
        public string Message { get { return "Solve connection was failed using the required WebSocket protocol."; } }
    }

    /// <summary>
    /// Covers a connection that was turned off by an admin rather than one that failed.
    /// </summary>
    public class WebsocketStatusDisabled : IWebsocketStatus
    {
        public string Details { get { return "Solve is Disabled"; } }
        public string Message { get { return "Solve is disabled by admin."; } }
    }

    
}

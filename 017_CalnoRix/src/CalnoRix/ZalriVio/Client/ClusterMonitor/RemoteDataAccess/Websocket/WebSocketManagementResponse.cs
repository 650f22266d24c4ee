namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Websocket
{
    /// <summary>
    /// The websocket management service's answer to a coordinator's permission query (JSON):
    /// its version, an error code with message, and the granted permission and channel count.
    /// </summary>
    public class WebSocketManagementResponse
    {
        public string version { get; set; }

        public WsmErrorCodes errorCode { get; set; }

        public string message { get; set; }

        public WebSocketManagementPayload payload { get; set; }
    }

    /// <summary>
    /// Whether websocket channels are allowed (1) and how many a coordinator may open.
    /// </summary>
    public class WebSocketManagementPayload
    {
        public int permissions { get; set; }

        public int maxChannels { get; set; }
    }

    public enum WsmErrorCodes
    {
        NoError = 0,
        JwtNotVerified = 1
    }
}

namespace CalnoRix.ZalriVio.Communication.Outbound
{
    /// <summary>
    /// The address an outbound agent dials to reach a monitor's gRPC server. Two endpoints are the
    /// same monitor when their addresses match.
    /// </summary>
    public class MonitorEndpointData
    {
        public MonitorEndpointData(string serverAddress)
        {
            ServerAddress = serverAddress;
        }

        public string ServerAddress { get; }
    }
}

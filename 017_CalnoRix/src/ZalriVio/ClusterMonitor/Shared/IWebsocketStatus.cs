namespace ZalriVio.ClusterMonitor.Shared
{
    /// <summary>
    /// A state of the cloud web-socket connection, as shown to the user: a short detail and an
    /// explanatory message.
    /// </summary>
    public interface IWebsocketStatus
    {
        string Details { get; }

        string Message { get; }
    }
}

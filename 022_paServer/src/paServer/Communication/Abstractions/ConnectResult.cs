namespace paServer.Communication.Abstractions
{
    /// <summary>
    /// The connection a monitor opened for the agent; callbacks and operations name it.
    /// </summary>
    public class ConnectResult
    {
        public string ConnectionId { get; set; }
    }
}

namespace paServer.Communication.Abstractions
{
    /// <summary>
    /// Marks a callback client whose session the agent opened towards the monitor (an outbound
    /// connection), as against one the monitor opened to the agent.
    /// </summary>
    public interface IOutboundConnection
    {
    }
}

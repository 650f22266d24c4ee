namespace paServer.Communication.Abstractions
{
    /// <summary>
    /// The local agent service that a monitor callback channel hands the monitor's requests to.
    /// </summary>
    public interface IAgentService
    {
    }
}

namespace paServer.Communication.Abstractions
{
    /// <summary>
    /// The stream of a monitor's requests to the agent, answered one by one while subscribed.
    /// </summary>
    public interface IMonitorCallback
    {
        void Subscribe(string pat, string computerName, string subscriptionId);

        void Unsubscribe();
    }
}

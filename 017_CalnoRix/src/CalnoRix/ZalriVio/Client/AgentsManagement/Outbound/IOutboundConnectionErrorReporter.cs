using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound
{
    /// <summary>
    /// Reports a failed outbound connection operation for one computer agent.
    /// </summary>
    public interface IOutboundConnectionErrorReporter
    {
        void Report(string message, string computerGuid, string computerName, Exception exception);
    }
}

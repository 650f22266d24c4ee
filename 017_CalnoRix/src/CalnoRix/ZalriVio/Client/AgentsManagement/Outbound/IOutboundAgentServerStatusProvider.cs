/*
 * Defines three states for the outbound server, and a provider that exposes the current state plus
 * an event raised on start failures.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound
{
    public enum OutboundServerStatus
    {
        Stopped,
        Running,
        FailedToStart
    }

    public interface IOutboundAgentServerStatusProvider
    {
        OutboundServerStatus ServerStatus { get; }
        event EventHandler<EventArgs> OutboundServerStartFailed;
    }
}

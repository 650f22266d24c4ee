/*
 * Maps a connection's lifecycle status onto the coarser agent state used in reports, with one
 * extension method.
 */
using System;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;

namespace A
{
    internal static class AgentConnectionStatusExtensions
    {
        #region Public methods

        public static AgentState ToAgentState(this AgentConnectionStatus status)
        {
            switch (status)
            {
                // Created and Opening both become Connecting, so a connection that has not opened
                // yet reports the same state as one that is opening.
                case AgentConnectionStatus.Created:
                case AgentConnectionStatus.Opening:
                    return AgentState.Connecting;
                case AgentConnectionStatus.Opened:
                    return AgentState.Connected;
                case AgentConnectionStatus.Closing:
                    return AgentState.Disconnecting;
                case AgentConnectionStatus.Closed:
                    return AgentState.Disconnected;
                default:
                    // Any value outside the five listed throws instead of falling back to a state,
                    // for example an integer cast to the enum.
                    throw new NotSupportedException($"Agent connection status is not supported: {status}");
            }
        }

        #endregion
    }
}

/*
 * Extension method that converts an AgentConnectionStatus to an AgentState. Created and Opening
 * both give Connecting, Opened gives Connected, Closing gives Disconnecting and Closed gives
 * Disconnected.
 */
using System;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;

namespace A
{
    internal static class OBI
    {
        public static AgentState M(this AgentConnectionStatus status)
        {
            switch (status)
            {
                case AgentConnectionStatus.Created:
                case AgentConnectionStatus.Opening:
                    return AgentState.Connecting;
                case AgentConnectionStatus.Opened:
                    return AgentState.Connected;
                case AgentConnectionStatus.Closing:
                    return AgentState.Disconnecting;
                case AgentConnectionStatus.Closed:
                    return AgentState.Disconnected;
                // Any other value, such as an undefined integer cast to the enum, throws
                // NotSupportedException instead of being mapped to a state.
                default:
                    throw new NotSupportedException($"Agent connection status is not supported: {status}");
            }
        }
    }
}

/*
 * Pairs a connection Guid with a ConnectionType as an immutable value; being a struct, it compares
 * by field values unless Equals is overridden.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    /// <summary>
    /// Represents a unique combination of ConnectionId and ConnectionType.
    /// </summary>
    public readonly struct AgentConnectionKey
    {
        public AgentConnectionKey(Guid connectionId, ConnectionType connectionType)
        {
            ConnectionId = connectionId;
            ConnectionType = connectionType;
        }

        public Guid ConnectionId { get; }
        public ConnectionType ConnectionType { get; }

        public override string ToString()
        {
            // Gives the Guid text, an underscore, then the ConnectionType's text.
            return $"{ConnectionId}_{ConnectionType}";
        }
    }
}

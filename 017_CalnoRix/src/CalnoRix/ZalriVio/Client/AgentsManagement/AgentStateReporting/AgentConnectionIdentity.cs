/*
 * Immutable value type pairing a computer name, a connection GUID and a connection type; each is
 * set once by the constructor and read back through getter-only properties.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting
{
    /// <summary>
    /// As a struct, a default instance carries a null computer name.
    /// </summary>
    public struct AgentConnectionIdentity
    {
        private readonly string _computerName;
        private readonly Guid _connectionId;
        private readonly ConnectionType _connectionType;

        public AgentConnectionIdentity(string computerName, Guid connectionId, ConnectionType connectionType)
        {
            _computerName = computerName;
            _connectionId = connectionId;
            _connectionType = connectionType;
        }

        public string ComputerName => _computerName;
        public Guid ConnectionId => _connectionId;
        public ConnectionType ConnectionType => _connectionType;
    }
}

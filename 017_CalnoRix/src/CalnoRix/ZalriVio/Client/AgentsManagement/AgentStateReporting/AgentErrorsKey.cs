/*
 * Key that identifies an agent by computer name and connection type, with value equality so it can
 * index dictionaries and sets.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting
{
    public class AgentErrorsKey : IEquatable<AgentErrorsKey>
    {
        private readonly string _computerName;
        private readonly ConnectionType _connectionType;

        public AgentErrorsKey(string computerName, ConnectionType connectionType)
        {
            _computerName = computerName;
            _connectionType = connectionType;
        }

        public string ComputerName => _computerName;
        public ConnectionType ConnectionType => _connectionType;

        public bool Equals(AgentErrorsKey other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Names are compared ordinal and case-insensitive, so "HOST" and "host" with the same
            // connection type are equal.
            return string.Equals(ComputerName, other.ComputerName, StringComparison.OrdinalIgnoreCase)
                   && ConnectionType.Equals(other.ConnectionType);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact same runtime type, so an instance of a derived class never equals
            // a base instance.
            return obj.GetType() == this.GetType()
                   && Equals((AgentErrorsKey) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Upper-casing first keeps the hash consistent with the case-insensitive Equals; a
                // null name contributes 0.
                var hashCode = ComputerName?.ToUpperInvariant().GetHashCode() ?? 0;
                // The unchecked block lets the multiply by 397 overflow and wrap instead of
                // throwing.
                hashCode = (hashCode * 397) ^ (int) ConnectionType;
                return hashCode;
            }
        }
    }
}

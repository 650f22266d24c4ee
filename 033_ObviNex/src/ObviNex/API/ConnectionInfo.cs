/*
 * Pairs a connection's Guid identifier with its name, both set once in the constructor and exposed
 * through read-only properties.
 */
using System;

namespace ObviNex.API
{
    public class ConnectionInfo
    {
        private readonly Guid _connectionId;
        private readonly string _connectionName;

        /// <summary>
        /// Arguments are stored without checks, so a null name or empty Guid is kept as given.
        /// </summary>
        public ConnectionInfo(Guid connectionId, string connectionName)
        {
            this._connectionId = connectionId;
            this._connectionName = connectionName;
        }

        public Guid ConnectionId
        {
            get { return _connectionId; }
        }

        public string ConnectionName
        {
            get { return _connectionName; }
        }
    }
}

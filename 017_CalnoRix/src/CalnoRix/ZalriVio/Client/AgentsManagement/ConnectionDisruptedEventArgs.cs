using System;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    /// <summary>
    /// provides event arguments for data about connection disruption
    /// </summary>
    public class ConnectionDisruptedEventArgs : EventArgs
    {
        private AgentConnection _connection;
        private eComputerDownFlags _reason;
        private string _messagae;
        private paMachineRecord _machineRecord;

        /// <summary>
        /// the constructor
        /// </summary>
        public ConnectionDisruptedEventArgs(AgentConnection connection, eComputerDownFlags reason, string Messagae)
        {
            // Reason and Connection are fixed here; Message and MachineRecord can still be set
            // later by handlers.
            Connection = connection;
            Reason = reason;
            Message = Messagae;
        }

        /// <summary>
        /// provides the conenction object that triggered the event
        /// </summary>
        public AgentConnection Connection
        {
            get { return _connection; }
            private set { _connection = value; }
        }

        /// <summary>
        /// provides information about the reason that triggered the event.
        /// </summary>
        public eComputerDownFlags Reason
        {
            get { return _reason; }
            private set { _reason = value; }
        }

        public string Message
        {
            get { return _messagae; }
            set { _messagae = value; }
        }

        /// <summary>
        /// Not set by the constructor, so it stays null unless assigned.
        /// </summary>
        public paMachineRecord MachineRecord
        {
            get { return _machineRecord; }
            set { _machineRecord = value; }
        }
    }
}

/*
 * Pairs a monitor-bound object with a connection type; both values can be set only through the
 * constructor.
 */
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.CodeManagement;

namespace paConsole.UI.ElvaVelMonitor.ManagementDilaog
{
    public class RetrieveMonitorStatusRequest
    {
        private MonitorBindedObject _monitorBoundObject;

        /// <summary>
        /// Stores both arguments as given, without any null check.
        /// </summary>
        public RetrieveMonitorStatusRequest(MonitorBindedObject monitorBoundObject, ConnectionType connectionType)
        {
            MonitorBoundObject = monitorBoundObject;
            ConnectionType = connectionType;
        }

        public MonitorBindedObject MonitorBoundObject
        {
            get => _monitorBoundObject;
            private set => _monitorBoundObject = value;
        }

        public ConnectionType ConnectionType { get; private set; }
    }
}

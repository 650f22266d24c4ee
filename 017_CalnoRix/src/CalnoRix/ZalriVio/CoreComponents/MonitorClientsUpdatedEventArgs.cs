/*
 * Carries the before and after MonitorClientModel of one monitor client update as event arguments.
 * The constructor rejects null for either model, and both are exposed read-only.
 */
using System;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.MonitorClients;

namespace CalnoRix.ZalriVio.CoreComponents 
{
    public class MonitorClientsUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// Assigned only in the constructor, so a handler cannot replace either model, though it
        /// can still change the objects they refer to if MonitorClientModel is mutable.
        /// </summary>
        private readonly MonitorClientModel _oldMonitorClient;
        private readonly MonitorClientModel _newMonitorClient;

        public MonitorClientsUpdatedEventArgs(MonitorClientModel oldMonitorClient, MonitorClientModel newMonitorClient)
        {
            _oldMonitorClient = oldMonitorClient ?? throw new ArgumentNullException(nameof(oldMonitorClient));
            _newMonitorClient = newMonitorClient ?? throw new ArgumentNullException(nameof(newMonitorClient));
        }

        public MonitorClientModel OldMonitorClient => _oldMonitorClient;
        public MonitorClientModel NewMonitorClient => _newMonitorClient;
    }
}

namespace CalnoRix.ZalriVio.CoreComponents
{
    using System;
    using global::ZalriVio.ConfigurationModels.Models.MonitorClients;

    /// <summary>
    /// Event argument for any monitor clients added
    /// </summary>
    public class MonitorClientsAddedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MonitorClientsAddedEventArgs(MonitorClientModel monitorClient)
        {
            // The argument may be null; it is not checked.
            MonitorClient = monitorClient;
        }

        /// <summary>
        /// monitor client
        /// </summary>
        public MonitorClientModel MonitorClient { get; private set; }

    }

    /// <summary>
    /// Event argument for any monitor clients deleted
    /// </summary>
    public class MonitorClientsDeletedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MonitorClientsDeletedEventArgs(MonitorClientModel monitorClient)
        {
            // The argument may be null; it is not checked.
            MonitorClient = monitorClient;
        }

        /// <summary>
        /// monitor client  
        /// </summary>
        public MonitorClientModel MonitorClient { get; private set; }

    }
}

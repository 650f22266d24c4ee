/*
 * Record type for monitor metrics. Its security follows a site connection that is assigned after
 * construction, and its identity is built from the MonitorFQDN property.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Site;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using System;

namespace CalnoRix.ZalriVio.Client.Records.MonitorRecord
{
    public class paMonitorRecord : paRecord
    {
        /// <summary>
        /// Null until it is set, as MonitorsObserver does when adding a record. While it is null,
        /// SecurableRecord also returns null.
        /// </summary>
        private paSiteConnection _connection;

        public paMonitorRecord(MonitorRecordCreationParams monitorRecordCreationParams) : base(monitorRecordCreationParams)
        {
        }

        public paSiteConnection Connection
        {
            get
            {
                return _connection;
            }
            set
            {
                _connection = value;
            }
        }

        public override string Identity
        {
            get
            {
                // Convert.ToString turns a null value into an empty string. An FQDN of host1 gives
                // "Monitor host1", and a missing one gives "Monitor " with a trailing space.
                string monitorFQDN = Convert.ToString(Properties["MonitorFQDN"].Value);
                return $"Monitor {monitorFQDN}";
            }
        }

        public override eEntityType EntityType
        {
            get { return eEntityType.MonitorMetrics; }
        }

        public override ISecurableRecord SecurableRecord
        {
            get { return Connection; }
        }
    }
}

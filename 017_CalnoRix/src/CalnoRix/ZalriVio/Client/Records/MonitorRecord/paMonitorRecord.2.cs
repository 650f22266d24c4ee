/*
 * Represents a monitor inside a site. Its display text comes from the stored MonitorFQDN property.
 * Security questions are answered by the assigned site connection, which is null until set.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Site;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using System;

namespace CalnoRix.ZalriVio.Client.Records.MonitorRecord
{
    public class paMonitorRecord : paRecord
    {
        private paSiteConnection m_Connection;

        public paMonitorRecord(MonitorRecordCreationParams monitorRecordCreationParams) : base(monitorRecordCreationParams)
        {
        }

        public paSiteConnection Connection
        {
            get
            {
                return m_Connection;
            }
            set
            {
                this.m_Connection = value;
            }
        }

        public override string Identity
        {
            get
            {
                // Convert.ToString turns a null value into empty text, which leaves just "Monitor
                // ".
                string monitorFQDN = Convert.ToString(this.Properties["MonitorFQDN"].Value);
                return "Monitor " + monitorFQDN;
            }
        }

        public override eEntityType EntityType
        {
            get
            {
                return eEntityType.Monitor;
            }
        }

        /// <summary>
        /// Security checks use the site connection, so this is null until Connection has been set.
        /// </summary>
        public override ISecurableRecord SecurableRecord
        {
            get
            {
                return Connection;
            }
        }
    }
}

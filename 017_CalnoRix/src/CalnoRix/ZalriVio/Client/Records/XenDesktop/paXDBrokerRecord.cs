/*
 * Represents a XenDesktop broker machine that keeps its own status in a private field instead of
 * reading it from properties. After each property update it recomputes the "Status" property text
 * and, when the broker folder path changed, also reports the parent folder path as changed. It
 * further exposes the host name as the connection address and parses the connection-server mode
 * from property data.
 */
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.DBManager;
using CalnoRix.ZalriVio.Client.SchemaFields;
using System;
using System.Data.Common;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.XenDesktop;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
    public class paXDBrokerRecord : paXDResourceRecord, IExtensionMachine
    {
        /// <summary>
        /// Backs Status; GetStatusString reads this field directly.
        /// </summary>
        private VMStatus status;

        public paXDBrokerRecord(XDBrokerRecordCreationParam p) : base(p) { }

        public override eEntityType EntityType => eEntityType.XDBroker;

        public override string Identity => $"Broker {Convert.ToString(Properties["sName"].Value)}";

        public string GuestHostName => GetPropertyData("sName").ToString();

        public VMStatus Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
            }
        }

        public string GetStatusString() => EnumUtils.GetDescription(status);

        protected override void OnAfterPropertiesChanged(RecordPropertyUpdateContext context, RecordUpdateResult result)
        {
            base.OnAfterPropertiesChanged(context, result);
            // A change to "xdBrokerFolderPath" also marks "ParentFolderPath" as updated, so
            // listeners of the parent path are told about the move.
            if (EntityType == eEntityType.XDBroker && context.HasUpdateOn("xdBrokerFolderPath"))
            {
                result.AddUpdatedProperty("ParentFolderPath");
            }
            UpdateProperty("Status", GetStatusString(), context, result);
        }

        public bool IsPendingInstallStatus()
        {
            // Needs both a non-empty host name and a Windows record.
            return !String.IsNullOrEmpty(GuestHostName) && IsWindowsRecord;
        }

        public string GetConnectionAddress()
        {
            return GuestHostName;
        }
        public EnableConnectionServerEnum GetConnectionServerMode()
        {
            // The TryParse result is ignored: text that does not parse leaves the default enum
            // value (zero), and that value is returned.
            Enum.TryParse<EnableConnectionServerEnum>(Convert.ToString(GetPropertyData("hzConnectionServerEnabled")), out var enableConnectionServer);
            return enableConnectionServer;
        }
    }
}

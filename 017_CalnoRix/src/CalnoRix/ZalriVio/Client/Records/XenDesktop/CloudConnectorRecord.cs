using System;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SchemaFields;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
    /// <summary>
    /// Represents a ObviNex Connector instance
    /// </summary>
    public class CloudConnectorRecord : paXDResourceRecord, IExtensionMachine
    {
        /// <summary>
        /// Cloud connector record. Its status lives in memory and is copied into the "Status"
        /// property whenever properties change.
        /// </summary>
        public CloudConnectorRecord(XDResourceCreationParam p)
            : base(p)
        {

        }

        public string GuestHostName
        {
            get
            {
                // Formatting with "{0}" turns a null property into an empty string, so this is
                // never null.
                return String.Format("{0}", GetPropertyValue("sName"));
            }
        }

        public string ConnectorType
        {
            get
            {
                // Never null either, so the IndexOf call below cannot throw on a missing value.
                return String.Format("{0}", GetPropertyValue("ConnectorType"));
            }
        }

        public override string Identity
        {
            get
            {
                return "Cloud Connector " + this.GuestHostName;
            }
        }

        public override CalnoRix.ZalriVio.eEntityType EntityType
        {
            get
            {
                return CalnoRix.ZalriVio.eEntityType.CloudConnector;
            }
        }

        VMStatus _status;
        public VMStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                // Setting the status does not update the "Status" property by itself. That only
                // happens on the next property change.
                _status = value;
            }
        }
        public string GetStatusString() => CalnoRix.Common.EnumUtils.GetDescription(Status);

        protected override void OnAfterPropertiesChanged(RecordPropertyUpdateContext context, RecordUpdateResult result)
        {
            // The base update runs first, then the status text is written into the same context
            // and result.
            base.OnAfterPropertiesChanged(context, result);
            UpdateProperty("Status", GetStatusString(), context, result);
        }

        public bool IsPendingInstallStatus()
        {
            bool pendingInstallStatus = !string.IsNullOrEmpty(this.GuestHostName);
            // Case-insensitive substring match, so any connector type containing "windows" counts.
            bool cloudConnectorInstallationDownloadAvailable = this.ConnectorType.IndexOf("windows", StringComparison.OrdinalIgnoreCase) >= 0;

            // Note: Pending status is no longer enough to detect whether a CC is waiting for installation or not
            // Use instead the fact that a host name is already available, and the download URL points to a Windows version of the client
            return pendingInstallStatus && cloudConnectorInstallationDownloadAvailable;
        }

        public string GetConnectionAddress()
        {
            // Backwards compatible - only a few releases ago, an extension machine's "ConnectionAddress" property returned the guest name
            // Since this is the default column that many want to show, and noone will be able to connect to this record using tools supporting this property,
            // we keep returning the guest name as before.

            return this.GuestHostName;
        }
    }
}

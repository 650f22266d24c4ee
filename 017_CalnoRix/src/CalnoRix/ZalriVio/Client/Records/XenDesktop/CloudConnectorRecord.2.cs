/*
 * Represents a Cloud Connector machine whose host name and connector type are read from record
 * property data. After any property change it rewrites the "Status" property from the description
 * of the inherited Status value. It also tells whether an install can be pending, based on the
 * host name and whether the type names Windows.
 */
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.SchemaFields;
using System;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
    public class CloudConnectorRecord : paXDResourceRecord, IExtensionMachine
    {
        public CloudConnectorRecord(XDResourceCreationParam p) : base(p) { }

        /// <summary>
        /// String interpolation turns missing property data into an empty string rather than null,
        /// which lets IsPendingInstallStatus test for emptiness.
        /// </summary>
        public string GuestHostName => $"{GetPropertyData("sName")}";
        public string ConnectorType => $"{GetPropertyData("ConnectorType")}";
        
        public override string Identity
        {
            get
            {
                return "Cloud Connector " + GuestHostName;
            }
        }

        public override eEntityType EntityType => eEntityType.CloudConnectorRecord;

        public string GetStatusString() => EnumUtils.GetDescription(Status);

        protected override void OnAfterPropertiesChanged(RecordPropertyUpdateContext context, RecordUpdateResult result)
        {
            base.OnAfterPropertiesChanged(context, result);

            // Runs after the base handler, so the status text is recomputed on every property
            // update and reported through the same result.
            UpdateProperty("Status", GetStatusString(), context, result);
        }

        public bool IsPendingInstallStatus()
        {
            bool hasGuestHostName = !string.IsNullOrEmpty(GuestHostName);
            // Case-insensitive substring test: a connector type of "Windows Server" passes,
            // "Linux" does not.
            bool isWindows = ConnectorType.IndexOf("windows", StringComparison.OrdinalIgnoreCase) >= 0;
            return hasGuestHostName && isWindows;
        }

        public string GetConnectionAddress()
        {
            return GuestHostName;
        }
    }
}

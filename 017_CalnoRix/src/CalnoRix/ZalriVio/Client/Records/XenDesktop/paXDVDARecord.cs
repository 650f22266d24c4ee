/*
 * Record for a VDA that sits under a XenDesktop container. Moving the record to a container
 * removes it from its current parent's VDA set and adds it to the new container's set, and
 * disposal removes it again. Most getters read a raw property and convert it: properties with xd
 * and hz prefixes become enums, booleans or strings, and the session count comes from a counter.
 * Status is a local field whose description is written back to the Status property each time
 * properties change.
 */
using CalnoRix.ZalriVio.Instructions;
using System;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.XenDesktop;
namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
    public class paXDVDARecord : paXDResourceRecord, IExtensionMachine
    {
        /// <summary>
        /// Backing field for Status; only its description is copied into the property bag.
        /// </summary>
        private Client.Records.Hypervisors.VMStatus status;

        public paXDVDARecord(Client.Records.DB.XDVDARecordCreationParam p) : base(p)
        {
        }

        public override eEntityType EntityType
        {
            get { return eEntityType.XDVDA; }
        }

        public override string Identity => $"VDA {Convert.ToString(Properties["sName"].Value)}";

        /// <summary>
        /// The base hook runs first, then the record leaves its old parent before joining the
        /// container, which must be non-null because AddVda is called on it.
        /// </summary>
        protected override void BeforeAssociateToParent(paXDContainer container)
        {
            base.BeforeAssociateToParent(container);
            RemoveFromWatachableSet();
            container.AddVda(this);
        }

        private void RemoveFromWatachableSet()
        {
            // When there is no parent yet, as on the first association, this does nothing.
            Parent?.RemoveVda(this);
        }

        protected override void OnDisposing()
        {
            base.OnDisposing();
            RemoveFromWatachableSet();
        }

        /// <summary>
        /// Requires the GuestHostName property to be non-null, because ToString is called on it
        /// directly; IsPendingInstallStatus and GetConnectionAddress both read it through here.
        /// </summary>
        public string GuestHostName => GetProperty("GuestHostName").ToString();
        public override paRecord GetConnectionRecord()
        {
            return Connection;
        }

        public override string GetRecordName()
        {
            return Convert.ToString(GetProperty("sName"));
        }

        public MaintenanceModeEnum GetMaintenanceMode()
        {
            MaintenanceModeEnum result;
            // The TryParse result is ignored, so a missing or unknown value leaves result at the
            // enum's zero value.
            Enum.TryParse(Convert.ToString(GetProperty("xdMaintenceMode")), out result);
            return result;
        }

        public EnableRdsServerEnum GetRDSServerMode()
        {
            EnableRdsServerEnum result;
            // A value that fails to parse gives the enum's zero value, just as in
            // GetMaintenanceMode.
            Enum.TryParse(Convert.ToString(GetProperty("hzRdsServerEnabled")), out result);
            return result;
        }

        public HorizonMaintenanceModeEnum GetHorizonMaintenanceMode()
        {
            HorizonMaintenanceModeEnum result;
            Enum.TryParse(Convert.ToString(GetProperty("hzMaintenanceMode")), out result);
            return result;
        }

        public bool GetHorizonEnabledMode()
        {
            // Convert.ToBoolean accepts a bool or the strings True and False; null gives false,
            // and any other string throws FormatException.
            return Convert.ToBoolean(GetProperty("hzMaintenanceMode"));
        }

        public string GetHorizonManageType()
        {
            return Convert.ToString(GetProperty("hzManaged"));
        }


        public string GetHorizonPowerState()
        {
            return Convert.ToString(GetProperty("hzPowerState"));
        }

        public string GetHorizonMachineSource()
        {
            return Convert.ToString(GetProperty("hzSource"));
        }

        public bool IsHorizonRdsServerEnabled()
        {
            return Convert.ToBoolean(GetProperty("hzRdsServerEnabled"));
        }

        internal int GetUserSessionsNumber()
        {
            // A null counter value converts to 0.
            return Convert.ToInt32(GetCounterValue("xduserSessions"));
        }

        #region IExtensionMachine methods

        public Client.Records.Hypervisors.VMStatus Status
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

        public string GetStatusString()
        {
            return CalnoRix.Common.EnumUtils.GetDescription(status);
        }

        protected override void OnAfterPropertiesChanged(RecordPropertyUpdateContext context, RecordUpdateResult result)
        {
            base.OnAfterPropertiesChanged(context, result);

            // EntityType is XDVDA unless a subclass overrides it, so the first test only filters
            // derived types.
            if (this.EntityType == eEntityType.XDVDA && context.HasUpdateOn("xdVDAFolderPath"))
            {
                result.AddUpdatedProperty("ParentFolderPath");
            }

            UpdateProperty("Status", GetStatusString(), context, result);
        }

        public bool IsPendingInstallStatus()
        {
            // Example: GuestHostName vda01 on a Windows record gives true, and an empty name gives
            // false.
            return !string.IsNullOrEmpty(this.GuestHostName) && this.IsWindowsRecord;
        }

        public string GetConnectionAddress()
        {
            return GuestHostName;
        }
        #endregion

        public override void WriteActionParameters(paAction Action, Instruction oInstruction)
        {
            base.WriteActionParameters(Action, oInstruction);
            // The base writes the action parameters first, then the audit target type is set to
            // Machine.
            Action.AuditingInfo.TargetType = "Machine";
        }
    }
}

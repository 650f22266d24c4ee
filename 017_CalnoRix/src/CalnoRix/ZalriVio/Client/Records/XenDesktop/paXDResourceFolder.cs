/*
 * Models a folder record that belongs to a site connection and whose facts live in a property bag
 * read through GetPropertyValue. Typed getters turn those stored values into booleans, enums or
 * strings, and a missing or unparsable value falls back to false or the type's default. The
 * connection supplies this folder's information-source and connection ids when it is set, and
 * GetFolderKind joins the connection's IsHorizon flag with the pool and farm checks to pick a kind
 * label. Flag bits in State are read and written through GetState and SetState, and StateChanged
 * is raised through FireStateChanged.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using System;
using CalnoRix.ZalriVio.XenDesktop;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
    public class paXDResourceFolder : paXDContainer, IVolatileFolder
    {
        public paXDResourceFolder(XDResourceFolderCreationParam param) : base(param)
        {
            // Folders of this kind stay where they are placed, whereas paXDSiteConnection sets
            // IsMovable to true.
            this.IsMovable = false;
            // If param.Connection is null, this stays null and the id getters below fall back to
            // the base implementation.
            XenDesktopConnection = param.Connection;
        }

        public paXDSiteConnection XenDesktopConnection
        {
            get; internal set;
        }

        public override ZalriVio.eEntityType EntityType
        {
            get { return ZalriVio.eEntityType.XDRFolder; }
        }

        public event EventHandler StateChanged;

        public HypervisorFolderState State { get; set; }

        protected override ZalriVio.eFolderType GetFolderType()
        {
            return ZalriVio.eFolderType.XDFolder;
        }

        public override Guid GetInformationSourceId()
        {
            // With a connection present, both the information-source id and the connection id are
            // the connection's oGuid.
            if (XenDesktopConnection != null) {
                return XenDesktopConnection.oGuid;
            }

            return base.GetInformationSourceId();
        }

        public override Guid GetConnectionId()
        {
            if (XenDesktopConnection != null) {
                return XenDesktopConnection.oGuid;
            }

            return base.GetConnectionId();
        }
        public override paRecord GetConnectionRecord()
        {
            // Returns the connection itself, or null when none was supplied.
            return this.XenDesktopConnection;
        }

        public override string GetRecordName()
        {
            return Convert.ToString(this.GetPropertyValue("Name"));
        }

        public string GetObjectGuid()
        {
            return Convert.ToString(this.GetPropertyValue("ObjectGuid"));
        }

        public MaintenanceModeEnum GetMaintenanceMode()
        {
            // A missing property becomes an empty string, which fails to parse, and the generic
            // TryParse is case-sensitive, so any such failure leaves mode at
            // default(MaintenanceModeEnum).
            Enum.TryParse(Convert.ToString(this.GetPropertyValue("xdMaintenanceMode")), out MaintenanceModeEnum mode);

            return mode;
        }

        public bool IsDeliveryGroupEnabled()
        {
            // The direct cast lets null through to ReverseEnabled but throws InvalidCastException
            // if the stored value is not a string.
            string result = (string)this.GetPropertyValue("xdEnabled");

            return XDRecordBase.ReverseEnabled(result);
        }

        public bool IsDesktopPoolEnabled()
        {
            bool isPoolEnabled;
            // bool.TryParse ignores case and surrounding whitespace, so "True" and " false " both
            // parse; null or any other text yields false.
            bool.TryParse(this.GetPropertyValue("hzPoolEnabled")?.ToString(), out isPoolEnabled);

            return isPoolEnabled;
        }

        public bool IsRdsDesktopPool()
        {
            object poolType = this.GetPropertyValue("hzPoolType");

            // The comparison is case-sensitive, and a missing property counts as not being this
            // pool type.
            return poolType != null && poolType.ToString().Equals("Remote Desktop Services", StringComparison.InvariantCulture);
        }
        
        public bool IsFarm()
        {
            bool isFarm;
            bool.TryParse(this.GetPropertyValue("HzIsFarm")?.ToString(), out isFarm);

            return isFarm;
        }
        public string GetFarmId()
        {
            return Convert.ToString(this.GetPropertyValue("hzFarmId"));
        }
        public bool IsProvisioningEnabled()
        {
            bool isProvisioning;
            bool.TryParse(this.GetPropertyValue("hzProvisioningEnabled")?.ToString(), out isProvisioning);

            return isProvisioning;
        }
        public bool IsFarmEnabled()
        {
            bool isFarmEnabled;
            bool.TryParse(this.GetPropertyValue("HzFarmEnable")?.ToString(), out isFarmEnabled);

            return isFarmEnabled;
        }

        public bool IsAutomaticFarmType()
        {
            string farmType = Convert.ToString(this.GetPropertyValue("HzFarmType"));
            // Only "Manual" in any casing counts as manual; a missing property becomes an empty
            // string and so counts as automatic.
            return !string.Equals(farmType, "Manual", StringComparison.InvariantCultureIgnoreCase);
        }

       
        void FireStateChanged()
        {
            // The null check means raising the event with no subscribers does nothing.
            if (StateChanged != null) {
                this.StateChanged(this, EventArgs.Empty);
            }
        }

        bool GetState(HypervisorFolderState field)
        {
            // True only when every bit of field is set; for example, with State holding A|B, field
            // A gives true but A|C gives false.
            return (this.State & field) == field;

        }
        void SetState(HypervisorFolderState option, bool value)
        {
            if (value) {
                this.State = State | option;
            }
            else {
                // Clears only the bits of option through an int mask; for example, 0b101 with
                // option 0b001 becomes 0b100.
                this.State = (HypervisorFolderState)((int)this.State & ~(int)option);
            }
        }

        public string GetParentGuid()
        {
            // Null when the folder has no parent.
            return this.Parent?.ID;
        }

        public string GetFolderKind()
        {
            // Requires XenDesktopConnection to be set, since it is dereferenced here without a
            // null check.
            if (XenDesktopConnection.IsHorizon) {
                // The pool-type check runs before the farm check, so a record matching both is
                // reported as "RdsDesktopPool".
                if (IsRdsDesktopPool()) {
                    return "RdsDesktopPool";
                }

                if (IsFarm()) {
                    return "Farm";
                }
                return "DesktopPool";
            }

            return "deliveryGroup";
        }

        public bool IsStubRecord
        {
            get; set;
        }
    }
}

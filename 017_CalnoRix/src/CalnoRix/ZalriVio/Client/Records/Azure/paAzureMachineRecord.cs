/*
 * Represents one Azure virtual machine in the client tree, reading most of its data from the
 * record's property bag. AssociateToParent places the machine under a resource group and registers
 * it there once. Helper members derive connection and display values: private and public addresses
 * are flattened to semicolon lists and joined by GetConnectionAddress, and after each property
 * update the Status enum description is written back as a property.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Azure.Models;
using CalnoRix.ZalriVio.Client.Records.BaseClasses;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.Common;

namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    public class paAzureMachineRecord : paAzureBaseRecord, IExtensionMachine
    {
        public paAzureMachineRecord(AzureResourceCreationParam param)
            : base(param)
        {
        }

        private paAzureResourceGroup _parent;

        public paAzureResourceGroup Parent
        {
            get
            {
                return _parent;
            }
            private set
            {
                _parent = value;
            }
        }

        /// <summary>
        /// The folder path is always updated. A null parent means the current parent is kept. When
        /// the parent is unchanged, AddAzureComputer is skipped, so the machine is not added twice.
        /// </summary>
        public void AssociateToParent(string parentPath, paAzureResourceGroup parent)
        {
            sFolderPath = parentPath;

            if (parent == null)
            {
                parent = this.Parent;
            }

            if (parent == this.Parent)
            {
                return;
            }

            // Only the new group is told about the machine here; the previous group is not updated
            // by this method. If both the argument and the current parent are null, the method
            // returns early after setting only the path.
            parent.AddAzureComputer(this);
            Parent = parent;
        }

        public override string Identity
        {
            get
            {
                // Produces text such as "vm1 in rg1"; a null name or group yields an empty piece,
                // since Convert.ToString returns an empty string for null.
                return Convert.ToString(Properties["sName"].Value) + " in " + Convert.ToString(Properties["AZVMResourceGroupName"].Value);
            }
        }

        public override eEntityType EntityType
        {
            get
            {
                return eEntityType.AzureComputer;
            }

        }

        private VMStatus _status;
        public VMStatus Status
        {
            get
            {
                return _status;
            }

            set
            {
                _status = value;
            }
        }

        private string _privateIp
        {
            get
            {
                var value = GetPropertyValue("AwsPrivateIP");
                if (value == null)
                {
                    return "";
                }

                return value.ToString().Replace("\r\n", ";");
            }
        }

        private string _publicIp
        {
            get
            {
                // Same flattening as the private address.
                var value = GetPropertyValue("AwsPublicIp");
                if (value == null)
                {
                    return "";
                }

                return value.ToString().Replace("\r\n", ";");
            }
        }

        public override string NameColumn
        {
            get
            {
                return Properties["sName"]?.Value?.ToString();
            }
        }

        public bool IsAvdMachine
        {
            get
            {
                // A missing property or null value counts as false.
                return (bool?)Properties["IsAvdMachine"]?.Value ?? false;
            }
        }


        public bool IsStackHciMachine
        {
            get
            {
                // Compares case-insensitively whether the resource ID contains the Stack HCI
                // provider name; a missing ID is treated as an empty string.
                var avdId = (string)Properties["AzureID"]?.Value ?? string.Empty;
                return avdId.ToLower().Contains(AzureVirtualMachineRecord.AzureStackHciResourceProviderName.ToLower());
            }
        }

        public string AvdHostPoolGuid
        {
            get
            {
                return Properties["AvdHostPoolGuid"]?.Value?.ToString();
            }
        }

        public string AvdSessionHostFullId
        {
            get
            {
                return Properties["AvdSessionHostFullId"]?.Value?.ToString();
            }
        }



        public string AZVMInternalDomainNameSuffix
        {
            get
            {
                var value = Properties["AzureInternalDomainNameSuffix"]?.Value;
                return value?.ToString();
            }

        }

        public override string ObjectName
        {
            get
            {
                return NameColumn;
            }
        }

        public string GetConnectionAddress()
        {
            var connected = this._privateIp;
            var publicIp = this._publicIp;
            return (connected == "" ? "" : connected + ";") + publicIp;
        }

        public string GetStatusString()
        {
            return EnumUtils.GetDescription(Status);
        }

        protected override void OnAfterPropertiesChanged(RecordPropertyUpdateContext context, RecordUpdateResult result)
        {
            base.OnAfterPropertiesChanged(context, result);
            // Runs after the base update so the Status description is stored as a property within
            // the same update context and result.
            this.UpdateProperty(nameof(Status), this.GetStatusString(), context, result);
        }

        public bool IsPendingInstallStatus()
        {
            // True only when a private address is present and the record is a Windows record.
            return !string.IsNullOrEmpty(_privateIp) ? this.IsWindowsRecord : false;
        }

        /// <summary>
        /// Delegates to GetConnectionRecord to supply the record used for partitioning.
        /// </summary>
        public override IPartitionAbleRecord PartitionAbleRecord => this.GetConnectionRecord();
    }
}

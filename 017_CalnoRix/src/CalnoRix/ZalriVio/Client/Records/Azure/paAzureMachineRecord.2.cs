/*
 * Wraps an Azure virtual machine as a record under a resource group, deriving its display
 * identity, AVD and Stack HCI flags and connection address from the record's properties.
 * AssociateToParent attaches it to a resource group, and OnAfterPropertiesChanged keeps the Status
 * text property in step with Status after every property update.
 */
using System;
using CalnoRix.Collections;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Azure.Models;
using CalnoRix.ZalriVio.Client.Records.BaseClasses;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Interfaces.Models;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    public class paAzureMachineRecord : paAzureBaseRecord, IExtensionMachine
    {
        public paAzureMachineRecord(AzureResourceCreationParam param) : base(param)
        {
        }

        public paAzureResourceGroup Parent { get; private set; }

        /// <summary>
        /// The folder path is always updated. A null parent falls back to the current Parent, and
        /// when the target equals the current parent, including both being null, the method stops
        /// without calling AddChild.
        /// </summary>
        public void AssociateToParent(string parentPath, paAzureResourceGroup parent)
        {
            this.sFolderPath = parentPath;
            parent = parent ?? Parent;
            if (parent == Parent)
            {
                return;
            }

            parent.AddChild(this);

            Parent = parent;
        }

        /// <summary>
        /// Combines the name and resource group, for example "vm1 in rg1".
        /// </summary>
        public override string Identity
        {
            get { return Convert.ToString(this.Properties["sName"].Value) + " in " + Convert.ToString(Properties["AZVMResourceGroupName"].Value); }
        }

        public override eEntityType EntityType => eEntityType.Fake_AZVM;

        private string awsPrivateIP
        {
            get
            {
                var value = GetPropertyValue("AwsPrivateIP");
                if (value == null)
                    return "";
                return value.ToString().Replace("\r\n", ";");
            }
        }

        private string awsPublicIp
        {
            get
            {
                var value = GetPropertyValue("AwsPublicIp");
                if (value == null)
                    return "";
                return value.ToString().Replace("\r\n", ";");
            }
        }

        public override string NameColumn => this.Properties["sName"]?.Value?.ToString();
        public bool IsAvdMachine => (bool?)(Properties["IsAvdMachine"]?.Value) ?? false;
        /// <summary>
        /// Case-insensitive check of the Azure id against the Stack HCI provider name; a missing
        /// AzureID gives false.
        /// </summary>
        public bool IsStackHciMachine => ((string)(Properties["AzureID"]?.Value) ?? string.Empty).ToLower().Contains(AzureVirtualMachineRecord.AzureStackHciResourceProviderName.ToLower());
        public string AvdHostPoolGuid => Properties["AvdHostPoolGuid"]?.Value?.ToString();
        public string AvdSessionHostFullId => Properties["AvdSessionHostFullId"]?.Value?.ToString();
        public string AZVMInternalDomainNameSuffix => Properties["AzureInternalDomainNameSuffix"]?.Value?.ToString();
        public override string ObjectName => NameColumn;

        public string GetConnectionAddress()
        {
            var pip = awsPrivateIP;
            var pub = awsPublicIp;
            return (pip == "" ? "" : (pip + ";")) + pub;
        }

        public string GetStatusString()
        {
            return EnumUtils.GetDescription(Status);
        }

        /// <summary>
        /// Runs after the base update so the Status text is written from the already updated Status
        /// value.
        /// </summary>
        protected override void OnAfterPropertiesChanged(RecordPropertyUpdateContext context,
            RecordUpdateResult result)
        {
            base.OnAfterPropertiesChanged(context, result);
            UpdateProperty("Status", GetStatusString(), context, result);
        }

        /// <summary>
        /// True only for Windows machines that have at least one private IP.
        /// </summary>
        public bool IsPendingInstallStatus()
        {
            return !string.IsNullOrEmpty(this.awsPrivateIP) && IsWindowsRecord;
        }

        public override IPartitionAbleRecord PartitionAbleRecord => GetConnectionRecord();
    }
}

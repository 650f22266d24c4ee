/*
 * Record for a virtual machine on a hypervisor, with its data wrapped in a VMRecordData. It keeps
 * host links in both directions. AssociateToHost detaches the VM from its current host and
 * hypervisor, attaches it to the new host and informs the hypervisor, and disposal runs the same
 * detach. Property changes mark derived properties: hFolderPath marks ParentFolderPath, vmName
 * marks sName, and Status is rewritten on each change. The connection address prefers the guest
 * DNS name and otherwise uses the first IP address for ESX, VMWareVim and Azure hypervisors.
 */
using System;
using CalnoRix.ZalriVio.ConfigurationModels.ExtensionsConfiguration.Hypervisor;
using CalnoRix.ZalriVio.Client.Records.DB;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.Records.hypervisorConfigurationHandler;
using CalnoRix.ZalriVio.AWS.Configuration;
using CalnoRix.ZalriVio.Contracts;

namespace CalnoRix.ZalriVio.Client.Records.Hypervisors
{
    public partial class paVirtualMachineRecord : paHostResourceRecord, IExtensionMachine
    {
        /// <summary>
        /// The base constructor runs first and may call the AssociateToHost override before
        /// _vmRecordData is created here.
        /// </summary>
        public paVirtualMachineRecord(Client.Records.DB.VMRecordCreationParams p)
            : base(p)
        {
            _vmRecordData = new VMRecordData(this);
            // Seeds the Status property from the status field's description;
            // OnAfterPropertiesChanged keeps it current afterwards.
            Properties["Status"].Value = GetStatusString();

            // hFolderPath starts as the hypervisor's path, so Hypervisor must already be set by
            // the base constructor.
            Properties["hFolderPath"].UpdateValue(Hypervisor.Path);
        }

        public VMRecordData oData
        {
            get
            {
                return _vmRecordData;
            }
        }

        public override eEntityType EntityType
        {
            get { return eEntityType.VirtualMachine; }
        }

        public override string Identity
        {
            get
            {
                return "Virtual Machine " + oData.VmName;
            }
        }

        public override ISecurableRecord SecurableRecord =>  Hypervisor;

        /// <summary>
        /// Falls back to ExtensionTypes.All when the hypervisor or its configuration is missing,
        /// and All matches none of the IP address cases in GetConnectionAddress.
        /// </summary>
        public ExtensionTypes HypervisorType => Hypervisor?.HypervisorConfiguration?.eHypervisorType ?? ExtensionTypes.All;

        public string VMUUID
        {
            get
            {
                return Convert.ToString(GetProperty("VMUUID"));
            }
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

        protected override void OnAfterPropertiesChanged(RecordPropertyUpdateContext context, RecordUpdateResult result)
        {
            base.OnAfterPropertiesChanged(context, result);

            if (context.HasUpdateOn("hFolderPath"))
            {
                result.AddUpdatedProperty("ParentFolderPath");
            }

            if (context.HasUpdateOn("vmName"))
            {
                result.AddUpdatedProperty("sName");
            }

            // Status is rewritten on every property change, not only when a related property
            // changed.
            UpdateProperty("Status", GetStatusString(), context, result);
        }

        public bool IsPendingInstallStatus()
        {
            return !string.IsNullOrEmpty(this.GetConnectionAddress()) && IsWindowsRecord;
        }

        public override void AssociateToHost(paHostRecord host)
        {
            // Returning early for the same host avoids a detach followed by a reattach on both the
            // host and the hypervisor.
            if (Host == host)
            {
                return;
            }

            RemoveFromCurrentHostAssociation();

            Host = host;

            if (Host != null)
            {
                Host.AttachVMAssociation(this);
                // The hypervisor is told about the new host only after the host has added the VM
                // to its own set.
                this.Hypervisor.AssociateToHost(this, Host);
            }
        }

        protected override void OnDisposing()
        {
            base.OnDisposing();
            // Base disposal runs first, then the VM leaves its host and hypervisor with
            // isDisposing set to true.
            RemoveFromCurrentHostAssociation(true);
        }

        private void RemoveFromCurrentHostAssociation(bool isDisposing = false)
        {
            // The host is captured once so that both detach calls get the same one; with no host,
            // only the hypervisor is told, and it receives a null host.
            var host = Host;
            host?.DetachVMAssociation(this);
            Hypervisor.DetachVMAssociation(this, host, isDisposing);
            
        }

        public string GetConnectionAddress()
        {
            bool noUse;
            return GetConnectionAddress(out noUse);
        }

        public string GetConnectionAddress(out bool isDnsName)
        {
            isDnsName = false;

            // Seems like we have a guest dns name, then use it no matters what hypervisor type
            if (!string.IsNullOrEmpty(oData.GuestHostName))
            {
                isDnsName = true;
                return oData.GuestHostName;
            }

            if (HypervisorType == ExtensionTypes.Esx ||
                HypervisorType == ExtensionTypes.VMWareVim ||
                HypervisorType == ExtensionTypes.Azure)
            {
                var ipAddressesArray = oData.IPAddresses;

                if (ipAddressesArray.Length > 0)
                {
                    return ipAddressesArray[0];
                }
            }

            return string.Empty;
        }

        public override void WriteActionParameters(global::CalnoRix.ZalriVio.Instructions.paAction action, global::CalnoRix.ZalriVio.Instructions.Instruction oInstruction)
        {
            base.WriteActionParameters(action, oInstruction);
            // The base writes the action parameters first, then the audit target type is set to
            // Machine.
            action.AuditingInfo.TargetType = "Machine";
        }
        #endregion

        public string GetStatusString()
        {
            return CalnoRix.Common.EnumUtils.GetDescription(status);
        }
    }
}

/*
 * Represents a virtual machine that belongs to a hypervisor. The constructor wraps the record in
 * VMRecordData for typed reads and seeds the Status and hFolderPath properties. After each
 * property update, OnAfterPropertiesChanged reports the properties derived from the changed ones
 * and refreshes Status. Moving the VM to another host keeps the host's guest list and the
 * hypervisor's VM-to-host assignment in step, and disposal detaches the VM the same way.
 * GetConnectionAddress chooses how to reach the guest: its host name first, otherwise the first IP
 * address for some hypervisor types.
 */
using System;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels;
using log4net;
using Newtonsoft.Json;
using CalnoRix;
using CalnoRix.Collections;
using CalnoRix.CommonGUI;
using CalnoRix.CommonGUI.Administration;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Lib;
using CalnoRix.Configuration.Models;
using CalnoRix.Configuration.Models.Actions;
using CalnoRix.Configuration.Models.StoreHandlers;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.AccessControl;
using CalnoRix.ZalriVio.Client.ZalriVioServices;
using CalnoRix.ZalriVio.Client.DataCollectors;
using CalnoRix.ZalriVio.Client.Debugging;
using CalnoRix.ZalriVio.Client.DetailsPane;
using CalnoRix.ZalriVio.Client.DetailsView;
using CalnoRix.ZalriVio.Client.HandlerExtensions;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.LDAPAuditing;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.StateHandling;
using CalnoRix.ZalriVio.Client.Updater;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.MasterService;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Schema.Properties.Extended;
namespace CalnoRix.ZalriVio.Client.Records.Hypervisors
{
    public class paVirtualMachineRecord: paHostResourceRecord, IExtensionMachine
    {
        #region Members
        #endregion

        #region Constructor
        public paVirtualMachineRecord(VMRecordCreationParams p): base(p)
        {
            // Must be assigned before anything reads VM fields through oData, such as Identity or
            // GetConnectionAddress.
            oData = new VMRecordData(this);

            //setup a human-readable status field
            Properties["Status"].Value = GetStatusString();

            // The folder path is copied from the hypervisor when the record is built.
            Properties["hFolderPath"].UpdateValue(Hypervisor.Path);
        }
        #endregion
        #region Properties
        #region Accessors
        public VMRecordData oData { get; }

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
        public override ISecurableRecord SecurableRecord => Hypervisor;

        public ExtensionTypes HypervisorType
        {
            // When the hypervisor or its configuration is null this falls back to XdHypervisor, a
            // type that gets no IP fallback in GetConnectionAddress.
            get => Hypervisor?.HypervisorConfiguration?.eHypervisorType ?? ExtensionTypes.XdHypervisor;
        }
        public string VMUUID
        {
            get
            {
                // Convert.ToString turns a null value into an empty string, so this does not
                // return null.
                return Convert.ToString(GetPropertyValue("VMUUID"));
            }
        }

        //A human-readable representation of the VMs power state
        public VMStatus Status { get; set; }

        #endregion

        #region Modifiers

        protected override void OnAfterPropertiesChanged(RecordPropertyUpdateContext context, RecordUpdateResult result)
        {
            base.OnAfterPropertiesChanged(context, result);

            //rename in xendata doesn't directly change the folderPath field
            if (context.HasUpdateOn("hFolderPath"))
            {
                // A folder change touches only hFolderPath, so ParentFolderPath is also reported
                // as updated for anything listening to it.
                result.AddUpdatedProperty("ParentFolderPath");
            }
            if (context.HasUpdateOn("vmName"))
            {
                // vmName feeds sName, so a rename is reported under both names.
                result.AddUpdatedProperty("sName");
            }

            
            // Runs after every update, whatever changed, so the Status text follows the current
            // Status value.
            UpdateProperty("Status", GetStatusString(), context, result);            
        }

        /// <summary>
        /// For windows VMs, ZalriVio Agents are installed when the machine is powered on. 
        /// This function tells us if we are still waiting for the agent to install. 
        /// To do this, we need an IP address for the VM to be able to connect to the WMI service, so we 
        /// assume a VM without an IP address has not yet been installed.
        /// </summary>
        /// <returns></returns>
        public bool IsPendingInstallStatus()
        {
            // Returns true only when a host name or IP address is found and IsWindowsRecord holds.
            return (!string.IsNullOrEmpty(this.GetConnectionAddress()) && this.IsWindowsRecord);
        }

        #region Host & Hypervisor Interaction

        public override void AssociateToHost(paHostRecord host)
        {
            // Reassigning the same host returns early, so the VM is not removed and then re-added
            // to that host.
            if (Host == host) 
                return;


            // Must run before Host is replaced, so the old host drops this guest and the
            // hypervisor is told using the old host.
            UpdateLinksToHost();
            Host = host;

            if (Host != null)
            {
                Host.AddGuestRecord(this);
                Hypervisor.AddVmToHost(this, Host);
            }
        }

        protected override void OnDisposing()
        {
            base.OnDisposing();

            // Passes isDisposing so the hypervisor can handle detachment of a VM that is going
            // away.
            UpdateLinksToHost(true);
        }

        private void UpdateLinksToHost(bool isDisposing = false)
        {
            this.Host?.RemoveGuestRecord(this);
            this.Hypervisor.UpdateVmHostAssignment(this, this.Host, isDisposing);
        }

        #endregion

        public string GetConnectionAddress()
        {
            return GetConnectionAddress(out _);
        }

        public string GetConnectionAddress(out bool isDnsName)
        {
            // Stays false unless the host-name branch is taken.
            isDnsName = false;

            //prefer GuestHostName regardless of instant clone or not
            if (!string.IsNullOrEmpty(oData.GuestHostName))
            {
                isDnsName = true;
                return oData.GuestHostName;
            }
            // Example: a VScene VM with no GuestHostName and IPAddresses ["a","b"] returns "a".
            // Any type not listed, or a listed type with no IPs, returns an empty string.
            switch (this.HypervisorType)
            {
                //otherwise, if instant clone, VScene or AWS, just try the first ip address
                case ExtensionTypes.CloudStack:
                case ExtensionTypes.VScene:
                case ExtensionTypes.AWS:
                    if (this.oData.IPAddresses.Length > 0)
                    {
                        return this.oData.IPAddresses[0];
                    }
                    break;
            }

            return string.Empty;
        }

        public override void WriteActionParameters(paAction action, Instruction oInstruction)
        {
            base.WriteActionParameters(action, oInstruction);

            // Written after the base call, so "Machine" replaces any target type the base set.
            action.AuditingInfo.TargetType = "Machine";
        }

        public string GetStatusString()
        {
            return this.Status.GetDescription();
        }
        #endregion
        #endregion
    }
}

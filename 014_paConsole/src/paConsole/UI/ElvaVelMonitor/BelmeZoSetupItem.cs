/*
 * Adds no members of its own: the static constructor fills the inherited static image slots with
 * icons from the resource set, one per state. The two instance constructors pass every argument
 * unchanged to the base type.
 */
using System;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Query;
using paConsole.UI.Properties;

namespace paConsole.UI.ElvaVelMonitor
{
    public class BelmeZoSetupItem : BelmeZoSetupItemBase
    {
        /// <summary>
        /// Runs once per process, before the first instance is created or a static member of this
        /// class is used. The small icons are the 16-pixel ones and the install icons are 32-pixel.
        /// </summary>
        static BelmeZoSetupItem()
        {
            IMAGE_SUCCESS = Resources.Allow2_16;
            IMAGE_FAILURE = Resources.Deny2_16;
            IMAGE_SKIP = Resources.Deny3_16;
            IMAGE_INPROGRESS = Resources.Waiting_16;
            IMAGE_SUCCESS_INSTALL = Resources.apply_32;
            IMAGE_FAILURE_INSTALL = Resources.Error_mbox_32;
        }

        public BelmeZoSetupItem(ResultMachineInfo machineInfo, int port, Guid oCurrentOrganization, bool bIsOnline, bool isTenantDomain, bool isMspMode) : base(machineInfo, port, oCurrentOrganization, bIsOnline, isTenantDomain, isMspMode)
        {
            
        }

        /// <summary>
        /// Takes only a tenant-domain flag and a domain name, with no machine, port or
        /// organization.
        /// </summary>
        public BelmeZoSetupItem(bool isTenantDomain, string domainFQDN) : base(isTenantDomain, domainFQDN)
        {
            
        }
    }
}

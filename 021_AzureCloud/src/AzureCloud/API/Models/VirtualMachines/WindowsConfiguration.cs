/*
 * Groups a Windows VM's OS settings: unattend content, automatic updates, VM agent provisioning,
 * time zone and WinRM listeners.
 */
using System;
using System.Collections.Generic;

namespace AzureCloud.API.Models.VirtualMachines
{
    public class WindowsConfiguration
    {
        public List<AdditionalUnattendContent> AdditionalUnattendContent { get; set; }
        public bool EnableAutomaticUpdates { get; set; }
        public bool ProvisionVmAgent { get; set; }
        public string TimeZone { get; set; }
        public WinRMConfiguration WinRM { get; set; }
    }
}

/*
 * Holds the WinRM listeners set up for a Windows VM.
 */
using System.Collections.Generic;

namespace AzureCloud.API.Models.VirtualMachines
{
    public class WinRMConfiguration
    {
        public List<WinRMListener> Listeners { get; set; }
    }
}

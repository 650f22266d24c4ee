/*
 * Wraps a single disk URI string, kept exactly as assigned with no checks.
 */
using System;
using Newtonsoft.Json;

namespace AzureCloud.API.Models.VirtualMachines
{
    public class VirtualHardDisk
    {
        public VirtualHardDisk()
        {

        }

        public string Uri { get; set; }
    }
}

/*
 * Groups a virtual machine's data disks, source image reference and OS disk in one mutable holder;
 * each member stays null until assigned.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AzureCloud.API.Models.VirtualMachines
{
    public class StorageProfile
    {
        public StorageProfile()
        {

        }

        public List<DataDisk> DataDisks { get; set; }
        public ImageReference ImageReference { get; set; }
        public OSDisk OsDisk { get; set; }
    }
}

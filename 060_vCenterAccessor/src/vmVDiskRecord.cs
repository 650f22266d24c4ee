/*
 * Holds one virtual disk of a VM. Along with the base property dictionary, it keeps the owning VM
 * record, the disk device, its controller, a type string and a performance-instance string.
 * UpdateRecord refreshes all of these from a newer disk record except the VM reference, which
 * stays as first set.
 */
using System;
using System.Collections.Generic;


namespace vCenterAccessor
{
    public class vmVDiskRecord: vmRecord
    {
        /// <summary>
        /// Constructor for vDisks, use associate VM as param
        /// </summary>
        /// <param name="data"></param>
        /// <param name="vm"></param>
        public vmVDiskRecord(Vim25Api.ObjectContent data, vmVirtualMachineRecord vm, Vim25Api.VirtualDisk disk, Vim25Api.VirtualController controller, string type, string perfInstance)
            :base(data)
        {
            // The VM link is assigned only here or through its setter; UpdateRecord never replaces
            // it.
            this.VM = vm;
            this.Disk = disk;
            this.Controller = controller;
            this.Type = type;
            this.PerfInstance = perfInstance;
           
        }
        public vmVirtualMachineRecord VM { get; set; }
        public Vim25Api.VirtualDisk Disk { get; set; }
        public Vim25Api.VirtualController Controller { get; set; }
        public string Type { get; set; }
        public string PerfInstance { get; set; }

        public override void UpdateRecord(vmRecord r, Dictionary<string, vmRecord> snapshot, int interval = 0)
        {
            // Properties are always taken from r first, even when r turns out not to be a disk
            // record.
            base.UpdateRecord(r, snapshot);
            vmVDiskRecord vrec = r as vmVDiskRecord;
            // If r is some other record type, only the property dictionary changes and the disk
            // fields keep their old values.
            if (vrec == null) return;
            this.Disk = vrec.Disk;
            this.Controller = vrec.Controller;
            this.Type = vrec.Type;
            this.PerfInstance = vrec.PerfInstance;
    
        }
    }
}

/*
 * Groups the cached data for one appliance: folders, plus the VM, virtual disk, host, datastore
 * and snapshot data sets.
 */
using System.Collections.Generic;
using NutanixDomain;

namespace NutanixAccessor.Records
{
    public class NutanixAppliance
    {
        /// <summary>
        /// Every data set and its inner dictionary start empty rather than null, so callers can add
        /// or look up entries right after construction.
        /// </summary>
        public NutanixAppliance()
        {
            VMachinesData = new VMachinesData { VMachine = new Dictionary<string, VMachine>() };
            VDisksData = new VDisksData { VDisk = new Dictionary<string, VDisk>() };
            HostsData = new HostsData { Host = new Dictionary<string, Host>() };
            DatastoresData = new DatastoresData { Datastore = new Dictionary<string, Datastore>() };
            SnapshotsData = new SnapshotsData { Snapshots = new Dictionary<string, Snapshots>() };
            Folder = new Dictionary<string, Folder>();

        }

        /// <summary>
        /// Folders sit in a bare dictionary, with no BaseData wrapper or last-update time.
        /// </summary>
        public Dictionary<string, Folder> Folder { get; set; }

        public VMachinesData VMachinesData { get; set; }
        public VDisksData VDisksData { get; set; }
        public HostsData HostsData { get; set; }
        public DatastoresData DatastoresData { get; set; }
        public SnapshotsData SnapshotsData { get; set; }

    }
}

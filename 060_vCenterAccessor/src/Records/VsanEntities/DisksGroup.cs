/*
 * Holds a vSAN disk group record with the fixed type label "VsanDiskGroup", plus its name, host
 * and group type.
 */
using System;

namespace vCenterAccessor.Records.VsanEntities
{
    public class DisksGroup : VsanBaseClass
    {
        public DisksGroup(string name, string vmHost, string diskGroupType) {
            // A new random GUID is drawn on each construction, so equal groups still get distinct
            // UUIDs.
            UUID = System.Guid.NewGuid();
            Type = "VsanDiskGroup";
            Name = name;
            VMHost = vmHost;
            DiskGroupType = diskGroupType;
        }
        public string Name { get; set; }
        public string VMHost { get; set; }
        public string DiskGroupType { get; set; }
    }
}

/*
 * Plain property bag describing one machine catalog: allocation and session support, physical or
 * virtual machines, unassigned and used counts, zone, and resource location. It holds no logic.
 */
using System.Reflection;

namespace XenDesktopMonitor.Internal.RestApi.Model
{
    public class CatalogDescriptor
    {
        public string AllocationType { get; set; }
        public string Description { get; set; }
        public bool MachinesArePhysical { get; set; }
        public string MinimumFunctionalLevel { get; set; }
        public string Name { get; set; }
        public string SessionSupport { get; set; }
        public string UUID { get; set; }
        public int Uid { get; set; }
        public int UnassignedCount { get; set; }
        public int UsedCount { get; set; }
        public string ZoneUid { get; set; }
        public string ZoneName { get; set; }

        public ResourceLocation ResourceLocation { get; set; }
    }
}

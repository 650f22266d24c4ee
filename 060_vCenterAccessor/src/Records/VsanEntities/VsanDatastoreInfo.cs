/*
 * Holds a datastore-level vSAN record with a random UUID. It carries nullable capacity, IO, rate
 * and latency figures, health status strings, storage settings, and links to a parent object and
 * its cluster.
 */
using System;

namespace vCenterAccessor.Records.VsanEntities
{
    public class VsanDatastoreInfo: VsanBaseClass
    {
        public VsanDatastoreInfo()
        {
            // A new GUID is drawn for every instance, so two records built for the same datastore
            // get different UUIDs.
            UUID = System.Guid.NewGuid();
            Type = "VsanDatastore";
        }
       
        /// <summary>
        /// Nullable floats let a metric that was never set stay null rather than read as zero.
        /// </summary>
        public float? vSANCongestion { get; set; }

        public float? vSANOutstandingIO { get; set; }

        public float? vSANTotalUsedCapacity { get; set; }

        public float? vSANTotalUsedPhysicallyWritten { get; set; }

        public float? vSANTotalUsedVMOverreserved { get; set; }

        public float? vSANTotalSystemOverhead { get; set; }
        public float? vSANFreeCapacity { get; set; }
        public string vSANClusterHealth { get; set; }
        public string vSANNetworkHealth { get; set; }
        public string vSANPhysicalDiskHealth { get; set; }       
        public string vSANDataHealth { get; set; }
        public string vSANLimitsHealth { get; set; }
        public string vSANHardwareCompatibilityHealth { get; set; }
        public string vSANPerformanceServiceHealth { get; set; }
        public string vSANBuildRecommendation { get; set; }
        public string vSANOnlineHealth { get; set; }
        public float? ReadIOPS { get; set; }
        public float? WriteIOPS { get; set; }
        public float? ReadRate { get; set; }
        public float? WriteRate { get; set; }
        public float? WriteLatency { get; set; }
        public float? ReadLatency { get; set; }
        public string Compression { get; set; }
        public string CapacityDeduplication { get; set; }
        public string DiskConfiguration { get; set; }
        public float? VsanHealth { get; set; }
        /// <summary>
        /// Here ParentGuid is a string, unlike the Guid in VsanClusterFolder, so it is stored as
        /// given and never parsed or checked as a GUID.
        /// </summary>
        public string ParentGuid { get; set; }
        public string ParentObjectKey { get; set; }
        public string ParentObjectType { get; set; }
        public string ClusterName { get; set; }
    }
}

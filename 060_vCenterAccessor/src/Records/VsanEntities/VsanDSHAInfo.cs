/*
 * Holds one host's vSAN performance and health snapshot: IOPS, throughput, latency, cache and
 * network figures, plus keys tying it to its cluster, datastore, host and parent object. It
 * extends VsanBaseClass, and its constructor fills that base's UUID and Type.
 */
using vCenterAccessor.Records.VsanEntities;
using System;

namespace vCenterAccessor.Records.VsanEntities
{
    public class VsanDSHAInfo: VsanBaseClass
    {
        /// <summary>
        /// Each instance gets a fresh random Guid, so two records built for the same host never
        /// share a UUID; Type is always set to the tag for this record kind.
        /// </summary>
        public VsanDSHAInfo()
        {
            this.UUID = Guid.NewGuid();
            this.Type = "VsanDSHA";
        }
        public string HostName { get; set; }
        /// <summary>
        /// Every metric is a nullable float, so one that is never assigned stays null instead of
        /// reading as 0.
        /// </summary>
        public float? vSANCongestion { get; set; }
        public float? vSANOutstandingIO { get; set; }
        public float? ReadIOPS { get; set; }
        public float? WriteIOPS { get; set; }
        public float? ReadRate { get; set; }
        public float? WriteRate { get; set; }
        public float? WriteLatency { get; set; }
        public float? ReadLatency { get; set; }
        public float? vSANLocalClientCacheHitIOPS { get; set; }
        public float? vSANLocalClientCacheHitRate { get; set; }
        public float? LatencyRcRead { get; set; }
        public float? LatencyRcWrite { get; set; }
        public float? LatencyWbRead { get; set; }
        public float? LatencyWbWrite { get; set; }
        public float? vSANDiskGroupMinimumReadCacheHitRate { get; set; }
        public float? vSANDiskGroupWriteBufferMinimumFreePercentage { get; set; }
        public float? vSANHostNetworkInboundIOThroughput { get; set; }
        public float? vSANHostNetworkOutboundIOThroughput { get; set; }
        public float? vSANHostNetworkInboundPacketsPerSecond { get; set; }
        public float? vSANHostNetworkOutboundPacketsPerSecond { get; set; }
        public float? vSANHostNetworkInboundPacketLossRate { get; set; }
        public float? vSANHostNetworkOutboundPacketLossRate { get; set; }
        /// <summary>
        /// The configuration text and the linking keys below have no default and stay null until
        /// assigned.
        /// </summary>
        public string vSANDiskConfiguration { get; set; }
        public string ParentGuid { get; set; }
        public string ParentObjectKey { get; set; }
        public string ParentObjectType { get; set; }
        public string ClusterName { get; set; }
        public string DatastoreUUID { get; set; }
        public string HostGuid { get; set; }
    }
}

/*
 * Holds a cluster-level vSAN record whose UUID comes from a key string. It also carries nullable
 * metrics, parent links and five counters, each of which pairs an optional number with a tag.
 */
using System;

namespace vCenterAccessor.Records.VsanEntities
{
    public class VsanClusterFolder: VsanBaseClass
    {
        public VsanClusterFolder(string key) {
            // new Guid(key) throws on a null key or on text not in GUID format. The same key
            // always yields the same UUID, unlike the random UUIDs of the sibling records.
            UUID = new Guid(key);
            Type = "VsanClusterFolder";
            // The counters are created up front so callers can set Value and Tag without null
            // checks.
            vSANInboundPacketLossRate = new CounterData();
            vSANOutboundPacketLossRate = new CounterData();
            vSANCacheHitRate = new CounterData();
            vSANMinReadCacheHitRate = new CounterData();
            vSANWriteBufferMinFreePercentage = new CounterData();
        }
        public Guid ParentGuid { get; set; }
        public string ParentKey { get; set; }
        public string ParentType { get; set; }
        public string ParentFullKey { get; set; }
        public float? vSANCongestion { get; set; }
        public string Compression { get; set; }
        public string CapacityDeduplication { get; set; }
        public string DiskConfiguration { get; set; }
        public float? VsanHealth { get; set; }
        public float? vSANFreeCapacity { get; set; }
        public CounterData vSANInboundPacketLossRate { get; set; }
        public CounterData vSANOutboundPacketLossRate { get; set; }
        public CounterData vSANCacheHitRate { get; set; }
        public CounterData vSANMinReadCacheHitRate { get; set; }     
        public CounterData vSANWriteBufferMinFreePercentage { get; set; }
    }
    /// <summary>
    /// Pairs an optional float reading with a text tag, and both stay null until set.
    /// </summary>
    public class CounterData { 
      public float? Value { get; set; }
      public string Tag { get; set; }
    }
}

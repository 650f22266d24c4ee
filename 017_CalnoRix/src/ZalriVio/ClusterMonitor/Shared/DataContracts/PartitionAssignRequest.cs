/*
 * Defines the serializable request that pairs one partition's record data with the set of record
 * ids it is assigned.
 */
using System.Runtime.Serialization;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;

namespace ZalriVio.ClusterMonitor.Shared.DataContracts
{
    [DataContract]
    public class PartitionAssignRequest
    {
        [DataMember]
        public ZalriVioRecordData Partition { get; set; }
        [DataMember]
        public IEnumerable<Guid> Records { get; set; }
    }
}

/*
 * Data-contract message that pairs a partition status with a time; with DataContract applied, only
 * members marked DataMember are serialized.
 */
using System;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using System.Runtime.Serialization;

namespace ZalriVio.ClusterMonitor.Shared.DataContracts {

    [DataContract]
    public class PartitionAssignResponse {

        [DataMember]
        public PartitionStatus Status { get; set; }

        [DataMember]
        public DateTime Time { get; set; }
    }
}

/*
 * Generic envelope for a query response: status, error details, counts, an array of TRecord
 * records, execution and caching metadata, and an optional continual query result. Every property
 * is tagged for DataContract and numbered 1 to 15 for protobuf-net, so the same object can travel
 * in either format. Unlike SerializableContinualQueryResult, nothing here is excluded from JSON.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataTables;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.NodeIterators;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Contracts
{
    [ProtoContract]
    [DataContract]
    public class SerializableQueryResult<TRecord>
    {
        [ProtoMember(1)]
        [DataMember]
        public string RequestId { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public bool Success { get; set; }

        [ProtoMember(3)]
        [DataMember]
        public string Error { get; set; }

        [ProtoMember(4)]
        [DataMember]
        public int ErrorCode { get; set; }

        [ProtoMember(5)]
        [DataMember]
        public int Total { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public int Returned { get; set; }

        /// <summary>
        /// The element type comes from the generic parameter, so the serialized record shape
        /// differs for each TRecord the class is closed over.
        /// </summary>
        [DataMember]
        [ProtoMember(7)]
        public TRecord[] Data { get; set; }

        [ProtoMember(8)]
        [DataMember]
        public ExecutionStats Stats { get; set; }

        [DataMember]
        [ProtoMember(9)]
        public long CurrentTime { get; set; }            

        [DataMember]
        [ProtoMember(10)]
        public PartialDataWarning PartialDataWarning { get; set; }

        [DataMember]
        [ProtoMember(11)]
        public PartialDataError PartialDataError { get; set; }

        [ProtoMember(12)]
        [DataMember]
        public CachedDataInfo CachedResultsInfo { get; set; }

        [DataMember]
        [ProtoMember(13)]
        public ProfilingInfo[] ProfilingInfo { get; set; }

        /// <summary>
        /// When the envelope is written as JSON, this nested object's own attributes drop its
        /// PartitionID, QueryID and DriverID. The envelope's QueryID at field 15 is still written.
        /// </summary>
        [DataMember]
        [ProtoMember(14)]
        public SerializableContinualQueryResult ContinualQueryResult { get; set; }

        [ProtoMember(15)]
        [DataMember]
        public string QueryID { get; set; }

        /// <summary>
        /// Interpolation calls each member's own ToString and writes null members as empty text.
        /// Array members such as Data and ProfilingInfo therefore show their type name rather than
        /// their elements.
        /// </summary>
        public override string ToString()
        {
            return $"RequestId={RequestId}, " +
                $"Success={Success}, " +
                $"Error={Error}, " +
                $"ErrorCode={ErrorCode}, " +
                $"Total={Total}, " +
                $"Returned={Returned}, " +
                $"Data={Data}, " +
                $"Stats={Stats}, " +
                $"CurrentTime={CurrentTime}, " +
                $"PartialDataWarning={PartialDataWarning}, " +
                $"PartialDataError={PartialDataError}, " +
                $"CachedResultsInfo={CachedResultsInfo}, " +
                $"ProfilingInfo={ProfilingInfo}, " +
                $"ContinualQueryResult={ContinualQueryResult}, " +
                $"QueryID={QueryID}"; 
        }
    }
}

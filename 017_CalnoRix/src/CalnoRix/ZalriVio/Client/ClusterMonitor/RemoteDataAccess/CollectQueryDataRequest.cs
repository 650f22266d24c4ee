/*
 * Names a partition by id and asks for Count records starting at Offset. protobuf-net writes the
 * fields under tags 1 to 3, and DataContract serializers write them under the property names.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    [ProtoContract]
    [DataContract]
    public class CollectQueryDataRequest
    {

        /// <summary>
        /// No member checks the id, offset or count, so a receiver must range-check them itself.
        /// </summary>
        private string partitionId;

        private int offset;

        private int count;

        public CollectQueryDataRequest()
        {
        }

        [DataMember]
        [ProtoMember(1)]
        public string PartitionId
        {
            get => partitionId;
            set => partitionId = value;
        }

        [ProtoMember(2)]
        [DataMember]
        public int Offset
        {
            get => offset;
            set => offset = value;
        }

        [DataMember]
        [ProtoMember(3)]
        public int Count
        {
            get => count;
            set => count = value;
        }
    }
}

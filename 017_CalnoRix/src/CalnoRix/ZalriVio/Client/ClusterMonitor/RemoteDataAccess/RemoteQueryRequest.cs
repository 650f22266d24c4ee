/*
 * Describes a paged query against a remote resource: the resource descriptor, a starting offset, a
 * page size and a projection string. Each is serialized under protobuf tags 1 to 4 and as a data
 * contract member.
 */
using System.Runtime.Serialization;
using ProtoBuf;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    [ProtoContract]
    [DataContract]
    public class RemoteQueryRequest
    {
        ResourceDescriptor resourceDescriptor;
        /// <summary>
        /// Offset and page size are not checked here; zero or negative values are passed on exactly
        /// as set.
        /// </summary>
        int offset;
        int pageSize;
        string projection;

        [DataMember]
        [ProtoMember(1)]
        public ResourceDescriptor ResourceDescriptor
        {
            get => resourceDescriptor;
            set => resourceDescriptor = value;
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
        public int PageSize
        {
            get => pageSize;
            set => pageSize = value;
        }

        [ProtoMember(4)]
        [DataMember]
        public string Projection
        {
            get => projection;
            set => projection = value;
        }
    }
}

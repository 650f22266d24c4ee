/*
 * Wraps a resource descriptor for a remote request and declares its generic subclasses so that
 * serializers can carry them polymorphically. Protobuf maps the string and int variants to tags 11
 * and 10, while the data contract serializer lists only the string variant as a known type.
 */
using System.Runtime.Serialization;
using ProtoBuf;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    [DataContract]
    [ProtoContract]
    [KnownType(typeof(PropertyIndexResourceDescriptorRequest<string>))]
    [ProtoInclude(11, typeof(PropertyIndexResourceDescriptorRequest<string>))]
    [ProtoInclude(10, typeof(PropertyIndexResourceDescriptorRequest<int>))]
    public class ResourceDescriptorRequest
    {

        ResourceDescriptor resourceDescriptor;

        [DataMember]
        [ProtoMember(1)]
        public ResourceDescriptor ResourceDescriptor
        {
            get => resourceDescriptor;
            set => resourceDescriptor = value;
        }

        public ResourceDescriptorRequest(ResourceDescriptor resourceDescriptor)
        {
            ResourceDescriptor = resourceDescriptor;
        }
    }
}

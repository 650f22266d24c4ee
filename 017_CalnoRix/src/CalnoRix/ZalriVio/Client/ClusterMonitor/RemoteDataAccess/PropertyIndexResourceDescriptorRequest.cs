/*
 * Extends the descriptor request with a typed copy of the descriptor's key, so protobuf can carry
 * the key under tag 2 as T. After deserialization, the hook writes that value back into the
 * descriptor's Key.
 */
using System.Runtime.Serialization;
using ProtoBuf;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    [ProtoContract]
    [DataContract]
    public class PropertyIndexResourceDescriptorRequest<T> : ResourceDescriptorRequest
    {
        T objectValue;

        [DataMember]
        [ProtoMember(2)]
        public T ObjectValue
        {
            get => objectValue;
            set => objectValue = value;
        }

        public PropertyIndexResourceDescriptorRequest(ResourceDescriptor resourceDescriptor) : base(resourceDescriptor)
        {
            // The cast throws if the key's runtime type is not T; for a boxed value type it must
            // be exactly T, so an int key needs T = int.
            ObjectValue = (T)resourceDescriptor.Key;
        }

        [ProtoBeforeSerialization]
        public void PreperForSerialization()
        {

        }

        [ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            ResourceDescriptor.Key = ObjectValue;
        }
    }
}

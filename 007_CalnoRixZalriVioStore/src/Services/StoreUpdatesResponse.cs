/*
 * Returns SBA descriptors together with a store id, an integer SyncMethod and the SQN inherited
 * from StoreBaseResponse.
 */
using CalnoRix.ZalriVio.Store.Domain;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Store.Services
{
    [DataContract]
    public class StoreUpdatesResponse : StoreBaseResponse
    {
        [DataMember]
        public SBADescriptorCollection SBACollection { get; set; }

        [DataMember]
        public string StoreId { get; set; }

        [DataMember]
        public int SyncMethod { get; set; }
    }
}

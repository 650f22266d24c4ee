/*
 * Returns item popularity records together with a store id and the inherited SQN.
 */
using CalnoRix.ZalriVio.Store.Domain;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Store.Services
{
    [DataContract]
    public class StorePopularityResponse : StoreBaseResponse
    {
        [DataMember]
        public ItemPopularityDescriptorCollection ItemsPopularity { get; set; }

        [DataMember]
        public string StoreId { get; set; }
    }
}

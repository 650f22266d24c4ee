/*
 * Adds a long SQN to BaseResponseObject, which the store update and popularity responses inherit.
 */
using CalnoRix.Configuration.Communicaton;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Store.Services
{
    [DataContract]
    public class StoreBaseResponse : BaseResponseObject
    {
        [DataMember]
        public long SQN { get; set; }
    }
}

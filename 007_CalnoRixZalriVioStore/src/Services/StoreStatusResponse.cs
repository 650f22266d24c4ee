/*
 * Carries only a HasUpdates flag. It derives straight from BaseResponseObject, so it has no SQN.
 */
using CalnoRix.Configuration.Communicaton;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Store.Services
{
    [DataContract]
    public class StoreStatusResponse : BaseResponseObject
    {
        [DataMember]
        public bool HasUpdates { get; set; }
    }
}

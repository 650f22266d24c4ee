using CalnoRix.ZalriVio.Store.Domain;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Store.Services
{
    /// <summary>
    /// Shares a script-based action of the organization with the store.
    /// </summary>
    [DataContract]
    public class ShareSBARequest : StoreBaseRequest
    {
        [DataMember]
        public SBADescriptor SBA { get; set; }
    }
}

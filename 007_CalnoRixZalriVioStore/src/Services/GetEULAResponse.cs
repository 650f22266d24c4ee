using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Store.Services
{
    [DataContract]
    public class GetEULAResponse : StoreBaseResponse
    {
        [DataMember]
        public string EULAContent { get; set; }
    }
}

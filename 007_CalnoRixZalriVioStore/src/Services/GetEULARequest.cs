using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Store.Services
{
    /// <summary>
    /// Asks the store for the text of a licence agreement version, with the identity of the
    /// request it is made from.
    /// </summary>
    [DataContract]
    public class GetEULARequest : StoreBaseRequest
    {
        public GetEULARequest()
        {
        }

        public GetEULARequest(StoreBaseRequest baseRequest)
        {
            UserId = baseRequest.UserId;
            OrganizationId = baseRequest.OrganizationId;
            StoreDescriptor = baseRequest.StoreDescriptor;
        }

        [DataMember]
        public string EULAId { get; set; }
    }
}

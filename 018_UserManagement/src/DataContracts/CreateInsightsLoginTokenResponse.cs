/*
 * Reply carrying an Insights login token id and URL; a TokenId that is never set is Guid.Empty,
 * and a URL that is never set is null.
 */
using System;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class CreateInsightsLoginTokenResponse : BaseResponse
    {
        public CreateInsightsLoginTokenResponse() : base() { }

        // The Insights login token id.
        [DataMember]
        public Guid TokenId { get; set; }

        // The Insights URL
        [DataMember]
        public string InsightsUrl { get; set; }
    }
}

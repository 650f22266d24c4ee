/*
 * Request for an Insights login token; it adds no members to BaseRequest.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class CreateInsightsLoginTokenRequest : BaseRequest
    {
        public CreateInsightsLoginTokenRequest() : base() { }
    }
}

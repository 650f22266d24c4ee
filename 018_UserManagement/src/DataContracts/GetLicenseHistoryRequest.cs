/*
 * Request for one environment's license purchase history, keyed by an EnvironmentId marked
 * MaxStringLength(40) and LDAPQueryText.
 */
using System.Runtime.Serialization;
using cuAttributes;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class GetLicenseHistoryRequest : BaseRequest
    {
        public GetLicenseHistoryRequest() : base() { }
        [DataMember, MaxStringLength(40), LDAPQueryText]
        public string EnvironmentId { get; set; }
    }
}

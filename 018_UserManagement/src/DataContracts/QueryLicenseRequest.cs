/*
 * Request to query one environment's current license, given by an EnvironmentId marked
 * MaxStringLength(40) and LDAPQueryText.
 */
using System.Runtime.Serialization;
using cuAttributes;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class QueryLicenseRequest : BaseRequest
    {
        public QueryLicenseRequest() : base() { }
        [DataMember, MaxStringLength(40), LDAPQueryText]
        public string EnvironmentId { get; set; }
    }
}

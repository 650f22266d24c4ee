/*
 * Request to activate a license, naming the license and the environment by string ids that are
 * each marked LDAPQueryText.
 */
using System.Runtime.Serialization;
using cuAttributes;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class ActivateLicenseRequest : BaseRequest
    {
        public ActivateLicenseRequest() : base() { }
        [DataMember, LDAPQueryText]
        public string LicenseId { get; set; }
        [DataMember, LDAPQueryText]
        public string EnvironmentId { get; set; }
    }
}

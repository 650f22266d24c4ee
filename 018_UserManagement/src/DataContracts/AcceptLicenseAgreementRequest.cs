/*
 * Request contract for accepting a license agreement, carrying the agreement version and extra
 * name-value properties; only members marked DataMember are serialized.
 */
using System.Runtime.Serialization;
using cuAttributes;
using System.Collections.Specialized;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class AcceptLicenseAgreementRequest : BaseRequest
    {
        public AcceptLicenseAgreementRequest() : base() { }
        [DataMember, MaxStringLength(20)]
        public string EULAVersion { get; set; }
        [DataMember]
        public StringDictionary AddtionalProperties { get; set; }
    }
}

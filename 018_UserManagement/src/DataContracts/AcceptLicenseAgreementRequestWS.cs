/*
 * This is the service-facing form of the accept request: it does not derive from BaseRequest,
 * names the user by a Guid, carries a passphrase, and holds the extra properties in an
 * sxSerializedDictionary.
 */
using System;
using System.Runtime.Serialization;
using CalnoRix.Collections;
using cuAttributes;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class AcceptLicenseAgreementRequestWS
    {
        [DataMember]
        public Guid UserId { get; set; }
        [DataMember, MaxStringLength(20)]
        public string EULAVersion { get; set; }
        [DataMember]
        public sxSerializedDictionary<string, string> AddtionalProperties { get; set; }
        [DataMember]
        public string Passphrase { get; set; }
    }
}

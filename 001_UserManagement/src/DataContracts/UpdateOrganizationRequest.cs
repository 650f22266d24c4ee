/*
 * Request contract carrying a passphrase, the organization data to apply and the requesting user's
 * id, held as a string rather than a Guid.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace UserManagement.DataContracts
{    
    [DataContract]
    public class UpdateOrganizationRequest
    {
        public UpdateOrganizationRequest()
        {
        }

        [DataMember]
        public string Passphrase { get; set; }

        [DataMember]
        public OrganizationInfo OrganizationInfo { get; set; }

        [DataMember]
        public string RequestingUserId { get; set; }

    }
}

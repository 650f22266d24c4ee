/*
 * Request carrying a full user account to update, together with a passphrase string.
 */
using System.ServiceModel;
using System.Runtime.Serialization;


namespace UserManagement.DataContracts
{
    [DataContract]
    public class UpdateAccountRequest
    {
        [DataMember]
        public UserAccount UserAccount { get; set; }
        [DataMember]
        public string Passphrase { get; set; }
    }
}

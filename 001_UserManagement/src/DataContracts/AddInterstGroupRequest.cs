/*
 * Request contract carrying a user group and a passphrase for an interest-group addition.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class AddInterstGroupRequest
    {
        [DataMember]
        public UserGroup UserGroup { get; set; }
        [DataMember]
        public string Passphrase { get; set; }
    }
}

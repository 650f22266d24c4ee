/*
 * Request contract carrying a user Guid and a passphrase for a registration file.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class RegistrationFileRequest
    {
        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public string Passphrase { get; set; }
    }
}

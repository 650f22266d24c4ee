/*
 * Data contract for an account lookup, carrying a user Guid, an account name and an email, plus
 * the passphrase and environment hash info the other requests here also send.
 */
using System;
using System.Runtime.Serialization;


namespace UserManagement.DataContracts
{
    [DataContract]
    public class GetAccountRequest
    {
        [DataMember]
        public Guid UserId { get; set; }
        [DataMember]
        public string AccountName { get; set; }
        [DataMember]
        public string EMail { get; set; }
        [DataMember]
        public string Passphrase { get; set; }
        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo { get; set; }
    }
}

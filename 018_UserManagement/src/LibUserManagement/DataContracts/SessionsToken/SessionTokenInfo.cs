using System;
using System.Runtime.Serialization;

namespace LibUserManagement.DataContracts.SessionsToken
{
    /// <summary>
    /// Names the session encryption a request is made under: the authority that issued it and the
    /// token's id, from an identifier of the form authority://token-id.
    /// </summary>
    [DataContract]
    public class SessionTokenInfo
    {
        [DataMember]
        public string Authority { get; set; }

        [DataMember]
        public Guid TokenId { get; set; }
    }
}

/*
 * Request to change a user's online status, carrying the new OnlineStatus, the session token info
 * and the user password as raw bytes; it relies on the default constructor.
 */
using System.Runtime.Serialization;
using LibUserManagement.DataContracts.SessionsToken;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class ChangeStatusRequest : BaseRequest
    {
        [DataMember]
        public OnlineStatus Status { get; set; }
        [DataMember]
        public SessionTokenInfo SessionTokenInfo { get; set; }
        [DataMember]
        public byte[] UserPassword { get; set; }

    }
}

/*
 * Request to disable notifications, naming the target by a user token string on top of the
 * BaseRequest fields.
 */
using System.Runtime.Serialization;
using cuAttributes;


namespace UserManagement.DataContracts
{
    [DataContract]
    public class DisableNotificationsRequest : BaseRequest
    {
        public DisableNotificationsRequest() : base() { }


        [DataMember]
        public string UserToken { get; set; }
    }
}

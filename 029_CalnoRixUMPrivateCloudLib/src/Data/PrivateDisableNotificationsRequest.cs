/*
 * Request contract holding only a user token string, serialized as UserToken, which stays null
 * unless set.
 */
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivateDisableNotificationsRequest
    {
        private string _UserToken;

        [DataMember]

        public string UserToken
        {
            get { return _UserToken; }
            set { _UserToken = value; }
        }
    }
}

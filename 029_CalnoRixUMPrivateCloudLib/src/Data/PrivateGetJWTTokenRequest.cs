/*
 * Request contract carrying organization and user identifiers as plain strings, serialized as
 * OrgID and UserID. Neither is parsed or checked here.
 */
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivateGetJWTTokenRequest
    {
        private string _OrgID;
        private string _UserID;

        [DataMember]
        public string OrgID
        {
            get { return _OrgID; }
            set { _OrgID = value; }
        }

        [DataMember]
        public string UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
    }
}

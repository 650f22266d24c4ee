using System;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// this class object is sent as part of the WCF contract to provide the correct info about the user we need to fetch his friends from DB
    /// </summary>
    [DataContract]
    public class GetUserFriendsRequest
    {
        /// <summary>
        /// unique user identification GUID
        /// </summary>
        [DataMember]
        public Guid UserId { get; set; }


        /// <summary>
        /// the passphrase agreed with the webservices server
        /// </summary>
        [DataMember]
        public string Passphrase { get; set; }
    }//class

}

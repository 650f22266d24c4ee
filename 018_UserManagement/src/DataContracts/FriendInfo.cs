using System;

using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// Represents a friend information
    /// </summary>
    [DataContract]
    public class FriendInfo
    {
        /// <summary>
        ///		User Id of the friend that is in Guid form
        /// </summary>

        [DataMember]
        public Guid UserId { get; set; }

        /// <summary>
        ///		The login name of the friend
        /// </summary>
        [DataMember]
        public string UserName { get; set; }

        /// <summary>
        ///		The firstname of the friend
        /// </summary>
        [DataMember]
        public string FirstName { get; set; }

        /// <summary>
        ///		The lastname of the friend
        /// </summary>
        [DataMember]
        public string LastName { get; set; }

        /// <summary>
        ///		The email of the friend
        /// </summary>
        [DataMember]
        public string EMail { get; set; }
    }
}

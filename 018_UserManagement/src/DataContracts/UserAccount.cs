/*
 * Serializable user account record that derives from the base response, so it can be returned as a
 * response itself. It can be turned into a friend record, and it can supply a default account for
 * the current process user.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts {

    /// <summary>
    /// The expandable converter lets property grid style editors show the nested properties.
    /// </summary>
    [DataContract]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class UserAccount : BaseResponse {
        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public string GraceDays { get; set; }

        [DataMember]
        public string MobileNumber { get; set; }

        /// <summary>
        /// Has no DataMember attribute, so it is not serialized and is dropped when sent over the
        /// wire.
        /// </summary>
        public string NtAccount { get; set; }

        /// <summary>
        /// Copies only email, names, id and user name into a new friend record; address, password,
        /// grace days and mobile number are not carried over.
        /// </summary>
        public FriendInfo ToFriendInfo() {
            FriendInfo friendInfo = new FriendInfo();
            friendInfo.EMail = Email;
            friendInfo.FirstName = FirstName;
            friendInfo.LastName = LastName;
            friendInfo.UserId = UserId;
            friendInfo.UserName = UserName;
            return friendInfo;
        }

        public static UserAccount DefaultUser {
            get {
                UserAccount defaultUser = new UserAccount();
                defaultUser.UserId = Guid.Empty;
                defaultUser.UserName = $"{Environment.UserDomainName}\\{Environment.UserName}";
                return defaultUser;
            }
        }
    }
}

/*
 * Data contract for a user account that also carries the BaseResponse fields, so it can be
 * returned as a service reply. The ExpandableObjectConverter lets property grids show its members
 * as an expandable node.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using License.WS.Shared.DataContracts;
using UserManagement.License;

namespace UserManagement.DataContracts
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [DataContract]
    public class UserAccount : BaseResponse
    {
        public UserAccount() { }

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
        /// Copies only the identity fields into a FriendInfo, mapping Email to EMail; address,
        /// password, grace days and mobile number are left out.
        /// </summary>
        public FriendInfo ToFriendInfo()
        {
            FriendInfo oFI = new FriendInfo();
            oFI.EMail = Email;
            oFI.FirstName = FirstName;
            oFI.LastName = LastName;
            oFI.UserId = UserId;
            oFI.UserName = UserName;
            return oFI;
        }

        /// <summary>
        /// Builds a new account on each read, with an empty GUID and the current process's domain
        /// and user joined by a backslash; e.g. domain CORP and user admin give "CORP\admin".
        /// </summary>
        public static UserAccount DefaultUser
        {
            get
            {
                var user = new UserAccount();
                user.UserId = Guid.Empty;
                user.UserName = string.Format(@"{0}\{1}", Environment.UserDomainName, Environment.UserName);
                return user;
            }
        }
    }//class
}

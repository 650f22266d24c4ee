/*
 * Request contract holding the inviting user's Guid and a single string for the colleagues' mail.
 * The string is stored as given, with no parsing or checking.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivateInviteColleaguesRequest
    {
        private Guid _InvitingUser;
        private string _ColleaguesMail;

        [DataMember]
        public Guid InvitingUser
        {
            get { return _InvitingUser; }
            set { _InvitingUser = value; }
        }

        [DataMember]
        public string ColleaguesMail
        {
            get { return _ColleaguesMail; }
            set { _ColleaguesMail = value; }
        }
    }
}

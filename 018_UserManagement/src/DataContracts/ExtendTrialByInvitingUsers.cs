using System.Collections.Generic;
using System.Runtime.Serialization;
using cuAttributes;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// Invites users by email to extend a trial; the mail subject and body travel with the request.
    /// </summary>
    [DataContract]
    public class ExtendTrialByInvitingUsersRequest : BaseRequest
    {

        #region Fields

        string _sUserId;
        EnvironmentHashInfo _oEnvironmentHashInfo;

        #endregion //Fields

        #region Properties

        /// <summary>
        /// Specify Unique ID of new user for the environment.
        /// It can be a domain user name in case authentication type is domain and current user is administrator.
        /// Otherwise in case user is reseller it should be his email address.
        /// </summary>
        [DataMember]
        [LDAPQueryText]
        [MaxStringLength(40)]
        public string UserId
        {
            get { return _sUserId; }
            set { _sUserId = value; }
        }

        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo
        {
            get { return _oEnvironmentHashInfo; }
            set { _oEnvironmentHashInfo = value; }
        }

        [DataMember]
        public List<string> EmailsTo { get; set; }

        [DataMember]
        public string MailSubject { get; set; }

        [DataMember]
        public string MailBody { get; set; }

        #endregion       //Properties
    }

    [DataContract]
    public class ExtendTrialByInvitingUsersResponse : BaseResponse
    {
        /// <summary>
        /// Starts empty so the list is never null after server-side construction.
        /// </summary>
        public ExtendTrialByInvitingUsersResponse()
        {
            UsersThatAlreadyHaveCU = new List<string>();
        }

        /// <summary>
        /// Invited users left out because they already have a CU.
        /// </summary>
        [DataMember]
        public List<string> UsersThatAlreadyHaveCU { get; set; }
    }
}

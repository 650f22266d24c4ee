/*
 * Request contract that adds sLoginIP, a list of AuthenticationClaim objects and a ThumbPrint
 * string to whatever BaseRequest supplies.
 */
using CalnoRix.Core.CalnoRix.Security.Sessions.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UserManagement.DataContracts;

namespace LibUserManagement.DataContracts.ServiceUser
{
    [DataContract]
    public class NewMspUserLoginRequest: BaseRequest
    {
        public NewMspUserLoginRequest()
        { }


        /// <summary>
        /// Under [DataContract] only [DataMember] members serialize, so a sender that omits Claims
        /// leaves it null.
        /// </summary>
        [DataMember]
        public string sLoginIP { get; set; }

        [DataMember]
        public List<AuthenticationClaim> Claims { get; set; }

        [DataMember]
        public string ThumbPrint { get; set; }
    }
}

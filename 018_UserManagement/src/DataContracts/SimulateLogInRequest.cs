/*
 * Request contract for a simulated log-in, holding the user's name and email, the application
 * version, environment hash info, the log-in IP address and an organization id, on top of
 * BaseRequest.
 */
using cuAttributes;
using System;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class SimulateLogInRequest : BaseRequest
    {
        #region CTOR
        public SimulateLogInRequest()
            : base()
        {
        }
        #endregion

        #region DataMembers

        [LDAPQueryText]
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        [LDAPQueryText]
        [Email]
        public string EMail { get; set; }

        [DataMember]
        [MaxStringLength(20)]
        public string AppVersion { get; set; }

        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo { get; set; }

        [DataMember]
        [IPAddress]
        public string sLoginIP { get; set; }

        /// <summary>
        /// Guid is a value type, so an organization id that is never sent stays Guid.Empty rather
        /// than null.
        /// </summary>
        [DataMember]
        public Guid OrganizationId { get; set; }
        #endregion
    }
}

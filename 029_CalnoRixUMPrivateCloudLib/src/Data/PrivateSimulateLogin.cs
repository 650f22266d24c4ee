/*
 * Two simulated-login request contracts. The monitor form names the user by Guid and the other
 * form names the user by login name. Both also send the app version, the login IP and the
 * organization Guid.
 */
using System;
using UserManagement.DataContracts;
using UserManagement.DataContracts.cuAttributes;
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivateSimulateLoginMonitorRequest
    {
        [DataMember]
        public Guid UserId { get; set; }
        /// <summary>
        /// User Management 시스템의 버전
        /// </summary>        
        [DataMember]
        public string AppVersion { get; set; }

        /// <summary>
        /// Only the monitor request tags sLoginIP with the IPAddress attribute; the same field in
        /// PrivateSimulateLoginRequest has none.
        /// </summary>
        [IPAddress]
        [DataMember]
        public string sLoginIP { get; set; }

        [DataMember]
        public Guid OrganizationId { get; set; }
    }

    [DataContract]
    public class PrivateSimulateLoginRequest
    {
        /// <summary>
        /// 사용자 Login ID
        /// </summary>
        [DataMember]
        public string UserName { get; set; }
        /// <summary>
        /// User Management 시스템의 버전
        /// </summary>  
        [DataMember]
        public string AppVersion { get; set; }

        [DataMember]
        public string sLoginIP { get; set; }

        [DataMember]
        public Guid OrganizationId { get; set; }

    }


}

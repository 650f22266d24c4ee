/*
 * Login request for a service user. It carries the computer name, organization Guid, app version,
 * login IP, traffic source ID and the Guid of the user who created the account.
 */
using System;
using UserManagement.DataContracts;
using UserManagement.DataContracts.ServiceUser;
using UserManagement.DataContracts.cuAttributes;
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivateServiceUserLoginRequest
    {
        [DataMember]
        public string ComputerName { get; set; }

        [DataMember]
        public Guid OrganizationId { get; set; }

        /// <summary>
        /// User Management 시스템의 버전
        /// </summary>        
        [DataMember]
        public string AppVersion { get; set; }

        /// <summary>
        /// Here sLoginIP is a plain string with no IPAddress attribute, unlike the same field in
        /// PrivateSimulateLoginMonitorRequest.
        /// </summary>
        [DataMember]
        public string sLoginIP { get; set; }

        [DataMember]
        public string sTraficSourceID { get; set; }

        /// <summary>
        /// 계정을 최초 생성한 사용자 아이디
        /// </summary>
        [DataMember]
        public Guid CreatingUserId { get; set; }


    }


}

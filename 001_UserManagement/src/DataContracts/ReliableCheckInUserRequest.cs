/*
 * Data contract for a check-in that, unlike CheckInUserRequest, also names the organization Guid
 * and reports the client's app version, table version, file version comments and a sessions key,
 * all as strings.
 */
using System;
using System.Runtime.Serialization;
using UserManagement.DataContracts;
using System.ServiceModel.Channels;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class ReliableCheckInUserRequest
    {
        [DataMember]
        public string Passphrase { get; set; }
        [DataMember]
        public Guid gUserId { get; set; }
        [DataMember]
        public Guid gOrganizationId { get; set; }
        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo { get; set; }
        [DataMember]
        public string AppVersion { get; set; }
        [DataMember]
        public string sTableVersion { get; set; }
        [DataMember]
        public string sFileVersionComments { get; set; }
        [DataMember]
        public string sSessionsKey { get; set; }
    }
}

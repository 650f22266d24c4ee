/*
 * Data contract request that adds only an application version string to the base request.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts.ServiceUser {

    [DataContract]
    public class InstallOrUpdateMonitorRequest : BaseRequest {

        [DataMember]
        public string AppVersion { get; set; }
    }
}

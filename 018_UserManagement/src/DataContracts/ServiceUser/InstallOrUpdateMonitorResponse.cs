/*
 * Data contract response that declares no members of its own beyond the base response.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts.ServiceUser {

    [DataContract]
    public class InstallOrUpdateMonitorResponse : BaseResponse {}
}

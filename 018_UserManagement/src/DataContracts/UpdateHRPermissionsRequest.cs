/*
 * Data contract request that carries a historical reporting permissions object to apply, added to
 * the base request.
 */
using System.Runtime.Serialization;
using UserManagement.DataContracts.Organization;

namespace UserManagement.DataContracts {

    [DataContract]
    public class UpdateHRPermissionsRequest : BaseRequest {

        [DataMember]
        public HistoricalReportingPermissions HRPermissions { get; set; }
    }
}

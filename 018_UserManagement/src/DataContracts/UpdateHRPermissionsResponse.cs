/*
 * Data contract response with one flag, SomeUsersNotActivatedApp, added to the base response.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts {

    [DataContract]
    public class UpdateHRPermissionsResponse : BaseResponse {

        [DataMember]
        public bool SomeUsersNotActivatedApp { get; set; }
    }
}

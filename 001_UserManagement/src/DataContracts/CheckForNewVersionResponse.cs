/*
 * Version-check reply carrying new-version details and a minimum application version string, plus
 * the inherited error and message fields.
 */
using System.ServiceModel;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class CheckForNewVersionResponse : BaseResponse
    {

        [DataMember]
        public NewVersionInfo oNewVersionInfo { get; set; }
        [DataMember]
        public string MinApplicationVersion { get; set; }
    }
}

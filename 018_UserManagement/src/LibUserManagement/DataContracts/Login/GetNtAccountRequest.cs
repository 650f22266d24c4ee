using System.Runtime.Serialization;
using UserManagement.DataContracts;

namespace LibUserManagement.DataContracts.Login
{
    /// <summary>
    /// Asks for the NT account the service knows for a user principal name.
    /// </summary>
    [DataContract]
    public class GetNtAccountRequest
    {
        [DataMember]
        public string Upn { get; set; }
        [DataMember]
        public string OrgId { get; set; }
        [DataMember]
        public EnvironmentHashInfo EnvironmentHashInfo { get; set; }
    }
}

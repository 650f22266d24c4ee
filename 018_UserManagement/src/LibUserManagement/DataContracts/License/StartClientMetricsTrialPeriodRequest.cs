using System.Runtime.Serialization;
using cuAttributes;
using UserManagement.DataContracts;

namespace LibUserManagement.DataContracts.License
{
    [DataContract]
    public class StartClientMetricsTrialPeriodRequest : BaseRequest
    {
        [DataMember, LDAPQueryText, MaxStringLength(40)]
        public string EnvironmentId { get; set; }
    }
}

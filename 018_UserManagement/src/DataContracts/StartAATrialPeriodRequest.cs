/*
 * Request to start the AA trial period for one environment, named by an EnvironmentId marked
 * LDAPQueryText and MaxStringLength(40).
 */
using System.Runtime.Serialization;
using cuAttributes;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class StartAATrialPeriodRequest : BaseRequest
    {
        public StartAATrialPeriodRequest() : base() { }
        [DataMember, LDAPQueryText, MaxStringLength(40)]
        public string EnvironmentId { get; set; }
    }
}

/*
 * Request to start the Solve trial period for one environment, named by an EnvironmentId marked
 * LDAPQueryText and MaxStringLength(40).
 */
using System.Runtime.Serialization;
using cuAttributes;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class StartSolveTrialPeriodRequest : BaseRequest
    {
        public StartSolveTrialPeriodRequest() : base() { }
        [DataMember, LDAPQueryText, MaxStringLength(40)]
        public string EnvironmentId { get; set; }
    }

}

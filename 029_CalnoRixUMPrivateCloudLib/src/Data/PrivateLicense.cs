/*
 * Request contracts for starting the AA and the client-metrics trial periods, each naming the
 * target environment by one string.
 */
using UserManagement.DataContracts;
using License.WS.Shared.DataContracts;
using UserManagement.DataContracts.cuAttributes;
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    #region PrivateStartAATrialPeriod
    [DataContract]
    public class PrivateStartAATrialPeriodRequest
    {
        /// <summary>
        /// Both request classes put the same attributes and the same limit of 40 on EnvironmentId,
        /// so keep them matched when changing either one.
        /// </summary>
        [MaxStringLength(40)]
        [LDAPQueryText]
        [DataMember]
        public string EnvironmentId { get; set; }
    }
    #endregion

    #region PrivateStartClientMetricsTrialPeriod
    [DataContract]
    public class PrivateStartClientMetricsTrialPeriodRequest
    {        
        [MaxStringLength(40)]
        [LDAPQueryText]
        [DataMember]
        public string EnvironmentId { get; set; }
    }
    #endregion
}

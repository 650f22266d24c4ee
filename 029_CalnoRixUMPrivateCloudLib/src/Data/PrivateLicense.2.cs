/*
 * Response contracts for the two trial-period start operations. Each one adds a single serialized
 * success flag to what PrivateBaseResponse carries, and pairs with the request class of the same
 * name.
 */
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    #region PrivateStartAATrialPeriod
    [DataContract]
    public class PrivateStartAATrialPeriodResponse : PrivateBaseResponse
    {
        [DataMember]
        public bool IsSuccess { get; set; }
    }
    #endregion

    #region PrivateStartClientMetricsTrialPeriod
    [DataContract]
    public class PrivateStartClientMetricsTrialPeriodResponse : PrivateBaseResponse
    {
        [DataMember]
        public bool IsSuccess { get; set; }
    }
    #endregion
}

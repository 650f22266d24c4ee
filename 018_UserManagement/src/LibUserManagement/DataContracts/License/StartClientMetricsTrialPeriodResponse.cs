using System.Runtime.Serialization;
using UserManagement.DataContracts;

namespace LibUserManagement.DataContracts.License.StartClientMetricsTrialPeriodResponse
{
    /// <summary>
    /// Whether the client-metrics trial was started.
    /// </summary>
    [DataContract]
    public class StartClientMetricsTrialPeriodResponse : BaseResponse
    {
        [DataMember]
        public bool IsSuccess { get; set; }
    }
}

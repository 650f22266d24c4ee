/*
 * Reply to starting the AA trial period; IsSuccess stays false unless the reply sets it true.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class StartAATrialPeriodResponse : BaseResponse
    {
        public StartAATrialPeriodResponse() : base() { }
        [DataMember]
        public bool IsSuccess { get; set; }
    }
}

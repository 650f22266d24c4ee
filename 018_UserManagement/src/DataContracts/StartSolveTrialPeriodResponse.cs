/*
 * Reply to starting the Solve trial period; IsSuccess stays false unless the reply sets it true.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class StartSolveTrialPeriodResponse : BaseResponse
    {
        public StartSolveTrialPeriodResponse() : base() { }
        [DataMember]
        public bool IsSuccess { get; set; }
    }
}

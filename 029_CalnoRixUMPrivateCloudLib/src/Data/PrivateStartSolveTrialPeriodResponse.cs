/*
 * Result of UMPrivateCloudClient.StartSolveTrialPeriod, extending PrivateBaseResponse with a
 * single serialized success flag.
 */
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivateStartSolveTrialPeriodResponse : PrivateBaseResponse
    {
        /// <summary>
        /// Defaults to false, so a response lacking this value reads as unsuccessful.
        /// </summary>
        private bool isSuccess;

        public PrivateStartSolveTrialPeriodResponse()
        {
        }

        /// <summary>
        /// Whether the trial of Solve is successful
        /// </summary>
        [DataMember]
        public bool IsSuccess
        {
            get { return isSuccess; }
            set { isSuccess = value; }
        }
    }
}

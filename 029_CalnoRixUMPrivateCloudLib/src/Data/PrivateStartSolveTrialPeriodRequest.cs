using UserManagement.DataContracts.cuAttributes;
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivateStartSolveTrialPeriodRequest
    {
        private string environmentId;

        public PrivateStartSolveTrialPeriodRequest()
        {
        }

        /// <summary>
        /// Id of the environment for which Solve should be trialled
        /// </summary>
        [DataMember]
        [LDAPQueryText]
        [MaxStringLength(40)]
        public string EnvironmentId
        {
            // The setter stores the value unchecked, so null or longer strings pass through this
            // class.
            get { return environmentId; }
            set { environmentId = value; }
        }
    }
}

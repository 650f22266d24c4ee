using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Communication.DataContracts
{
    /// <summary>
    /// The agent's answer to the monitor's registration: its role, and whether it wants the
    /// branch name settings sent again because its version of them differs.
    /// </summary>
    [DataContract]
    public class RegisterResponse
    {
        [DataMember]
        public string RoleInfo { get; set; }

        [DataMember]
        public bool SendNewBranchNameConfig { get; set; }
    }
}

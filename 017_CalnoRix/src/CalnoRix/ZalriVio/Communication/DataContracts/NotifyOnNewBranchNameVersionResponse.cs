using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Communication.DataContracts
{
    /// <summary>
    /// Whether the agent wants the new branch name settings sent to it.
    /// </summary>
    [DataContract]
    public class NotifyOnNewBranchNameVersionResponse
    {
        [DataMember]
        public bool SendNewConfig { get; set; }
    }
}

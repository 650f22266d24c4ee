using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Communication.DataContracts
{
    /// <summary>
    /// Tells an agent the version of the branch name settings the monitor now holds.
    /// </summary>
    [DataContract]
    public class NotifyOnNewBranchNameVersionRequest
    {
        [DataMember]
        public long NewBranchVersion { get; set; }
    }
}

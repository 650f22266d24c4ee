using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Communication.DataContracts
{
    /// <summary>
    /// The branch name settings of one version that the monitor sends to an agent, with the
    /// branch that applies when no address matches.
    /// </summary>
    [DataContract]
    public class SetNewBranchNameVersionRequest
    {
        [DataMember]
        public Collection<BranchNameItem> Branches { get; set; }

        [DataMember]
        public long SettingVersion { get; set; }

        [DataMember]
        public string DefaultValue { get; set; }
    }
}

using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Communication.DataContracts
{
    /// <summary>
    /// One branch name with the addresses that map to it, in the order of its index.
    /// </summary>
    [DataContract]
    public class BranchNameItem
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Adresses { get; set; }

        [DataMember]
        public int Index { get; set; }
    }
}

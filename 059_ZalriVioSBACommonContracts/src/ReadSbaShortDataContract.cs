using System.Runtime.Serialization;

namespace ZalriVio.SBA.Common.Contracts
{
    /// <summary>
    /// A script action as listed in repository updates: its descriptor and sharing data, without
    /// the script itself.
    /// </summary>
    [DataContract]
    public class ReadSbaShortDataContract
    {
        [DataMember(Order = 1)]
        public ReadSbaDescriptorDataContract SbaDescriptorDataContract { get; set; }

        [DataMember(Order = 2)]
        public SbaSharingDescriptorDataContract SbaSharingDescriptorDataContract { get; set; }
    }
}

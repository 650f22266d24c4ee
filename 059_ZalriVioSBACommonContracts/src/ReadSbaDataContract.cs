using System.Runtime.Serialization;

namespace ZalriVio.SBA.Common.Contracts
{
    /// <summary>
    /// A whole script action as the store returns it.
    /// </summary>
    [DataContract]
    public class ReadSbaDataContract
    {
        [DataMember(Order = 1)]
        public ReadSbaDescriptorDataContract SbaDescriptorDataContract { get; set; }

        [DataMember(Order = 2)]
        public SbaExecutionDescriptorDataContract SbaExecutionDescriptorDataContract { get; set; }

        [DataMember(Order = 3)]
        public SbaSharingDescriptorDataContract SbaSharingDescriptorDataContract { get; set; }
    }
}

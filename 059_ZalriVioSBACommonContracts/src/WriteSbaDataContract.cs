/*
 * Groups the three parts of a request to write an Sba. It matches UpdateSbaDataContract, except
 * that its descriptor is WriteSbaDescriptorDataContract, which adds the root id and dates.
 */
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace ZalriVio.SBA.Common.Contracts
{
    [DataContract]
    public class WriteSbaDataContract
    {
        [DataMember(Order = 1)]
        [Required]
        public WriteSbaDescriptorDataContract SbaDescriptorDataContract { get; set; }

        [DataMember(Order = 2)]
        [Required]
        public SbaExecutionDescriptorDataContract SbaExecutionDescriptorDataContract { get; set; }

        [DataMember(Order = 3)]
        [Required]
        public SbaSharingDescriptorDataContract SbaSharingDescriptorDataContract { get; set; }
    }
}

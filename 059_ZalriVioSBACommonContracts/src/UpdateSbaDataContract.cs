/*
 * Groups the three parts of an Sba update: descriptor, execution settings and sharing metadata.
 * Each part is marked required, and they serialize in that order by their DataMember Order values.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace ZalriVio.SBA.Common.Contracts
{
    [DataContract]
    public class UpdateSbaDataContract
    {
        [DataMember(Order = 1)]
        [Required]
        public UpdateSbaDescriptorDataContract SbaDescriptorDataContract { get; set; }

        [Required]
        [DataMember(Order = 2)]
        public SbaExecutionDescriptorDataContract SbaExecutionDescriptorDataContract { get; set; }

        [Required]
        [DataMember(Order = 3)]
        public SbaSharingDescriptorDataContract SbaSharingDescriptorDataContract { get; set; }
    }
}

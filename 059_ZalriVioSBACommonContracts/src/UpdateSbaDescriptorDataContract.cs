/*
 * Describes an Sba's identity and catalog data for an update. WriteSbaDescriptorDataContract
 * extends it, and ProtoInclude lets protobuf-net carry that subtype wherever this type is
 * expected.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using ProtoBuf;

namespace ZalriVio.SBA.Common.Contracts
{
    /// <summary>
    /// Tag 100 holds the subtype's own Order 1–3 fields in a nested message, so they stay apart
    /// from these fields.
    /// </summary>
    [ProtoInclude(100, typeof(WriteSbaDescriptorDataContract))]
    [DataContract]
    public class UpdateSbaDescriptorDataContract
    {
        [DataMember(Order = 1)]
        [Required]
        public Guid? SbaId { get; set; }

        [DataMember(Order = 2)]
        [Required]
        public string Name { get; set; }

        [DataMember(Order = 3)]
        public string Description { get; set; }

        [DataMember(Order = 4)]
        public string Category { get; set; }

        [DataMember(Order = 5)]
        [Required]
        [RegularExpression(@"^(\d+\.)?(\d+\.)?(\*|\d+)$")]
        public string Version { get; set; }

        [DataMember(Order = 6)]
        public string LastEditorName { get; set; }

        [DataMember(Order = 7)]
        public string CreatorName { get; set; }
        
        [DataMember(Order = 8)]
        public string CheckSum { get; set; }
        
        [DataMember(Order = 9)]
        public IconDescriptorDataContract Icon { get; set; }
    }
}

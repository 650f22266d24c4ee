using System;
using System.Runtime.Serialization;
using ZalriVio.Common.Enums;

namespace ZalriVio.SBA.Common.Contracts
{
    /// <summary>
    /// A script action's descriptor as the store returns it: the written fields plus the store's
    /// own (store id, sequence number, status, publishing data).
    /// </summary>
    [DataContract]
    public class ReadSbaDescriptorDataContract
    {
        [DataMember(Order = 1)]
        public Guid SbaId { get; set; }

        [DataMember(Order = 2)]
        public string Name { get; set; }

        [DataMember(Order = 3)]
        public string Description { get; set; }

        [DataMember(Order = 4)]
        public string Category { get; set; }

        [DataMember(Order = 5)]
        public string Version { get; set; }

        [DataMember(Order = 6)]
        public string LastEditorName { get; set; }

        [DataMember(Order = 7)]
        public string CreatorName { get; set; }

        [DataMember(Order = 8)]
        public string CheckSum { get; set; }

        [DataMember(Order = 9)]
        public IconDescriptorDataContract Icon { get; set; }

        [DataMember(Order = 10)]
        public Guid RootSbaId { get; set; }

        [DataMember(Order = 11)]
        public DateTime DateCreated { get; set; }

        [DataMember(Order = 12)]
        public DateTime DateModified { get; set; }

        [DataMember(Order = 13)]
        public DateTime DatePublished { get; set; }

        [DataMember(Order = 14)]
        public Guid StoreId { get; set; }

        [DataMember(Order = 15)]
        public long Sqn { get; set; }

        [DataMember(Order = 16)]
        public SBAStatus Status { get; set; }

        [DataMember(Order = 17)]
        public string EulaVersion { get; set; }

        [DataMember(Order = 18)]
        public bool IsVersionAudited { get; set; }
    }
}

using System.Runtime.Serialization;
using ZalriVio.Common.Enums;

namespace ZalriVio.SBA.Common.Contracts
{
    /// <summary>
    /// One argument a script action takes. Value types are nullable, as in the execution
    /// descriptor, so a field the caller left out can be told from a default.
    /// </summary>
    [DataContract]
    public class SbaArgumentDescriptorDataContract
    {
        [DataMember(Order = 1)]
        public string ArgumentId { get; set; }

        [DataMember(Order = 2)]
        public ScriptArgumentType? ArgumentType { get; set; }

        [DataMember(Order = 3)]
        public string Name { get; set; }

        [DataMember(Order = 4)]
        public string DefaultValue { get; set; }

        [DataMember(Order = 5)]
        public int? ArgumentNumber { get; set; }

        [DataMember(Order = 6)]
        public string ArgumentName { get; set; }

        [DataMember(Order = 7)]
        public EmptyBehavior? EmptyBehavior { get; set; }

        [DataMember(Order = 8)]
        public string ValidationString { get; set; }

        [DataMember(Order = 9)]
        public string ValidationError { get; set; }

        [DataMember(Order = 10)]
        public bool? MaskTypedCharacters { get; set; }

        [DataMember(Order = 11)]
        public long? EntityType { get; set; }
    }
}

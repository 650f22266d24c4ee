using System.Runtime.Serialization;
using System.Xml.Serialization;
using CalnoRix.Configuration;
using CalnoRix.Core.Auditing;

namespace CalnoRix.ZalriVio.Store.Domain
{
    /// <summary>
    /// One argument of a stored script, keyed by ArgumentId.
    /// </summary>
    [DataContract]
    public class SBAArgumentDescriptor : IKeyedItem
    {
        [DataMember, ConfigAttribute(IsShouldAudit = false)]
        public string ArgumentId { get; set; }
        [DataMember, ConfigAttribute(AuditValTranslator = typeof(EnumValTranslator<global::ZalriVio.Common.Enums.ScriptArgumentType>))]
        public ushort ArgumentType { get; set; }
        [DataMember, ConfigAttribute]
        public string Name { get; set; }
        [DataMember, ConfigAttribute(AuditValTranslator = typeof(ArgumentMaskTypedTranslator))]
        public string DefaultValue { get; set; }
        [DataMember, ConfigAttribute]
        public int ArgumentNumber { get; set; }
        [DataMember, ConfigAttribute]
        public string ArgumentName { get; set; }
        [DataMember, ConfigAttribute(AuditValTranslator = typeof(EnumValTranslator<global::ZalriVio.Common.Enums.EmptyBehavior>))]
        public ushort EmptyBehavior { get; set; }
        [DataMember, ConfigAttribute]
        public string ValidationString { get; set; }
        [DataMember, ConfigAttribute]
        public string ValidationError { get; set; }
        [DataMember, ConfigAttribute]
        public bool MaskTypedCharacters { get; set; }
        [DataMember, ConfigAttribute(AuditValTranslator = typeof(IEntityTypeTranslator))]
        public long EntityType { get; set; }
        [DataMember, ConfigAttribute]
        public string SharedCredentialsId { get; set; }

        /// <summary>
        /// Typed views over the ushort codes; kept out of XML so only the codes are written.
        /// </summary>
        [XmlIgnore]
        public global::ZalriVio.Common.Enums.ScriptArgumentType eArgumentType
        {
            get { return (global::ZalriVio.Common.Enums.ScriptArgumentType)ArgumentType; }
            set { ArgumentType = (ushort)value; }
        }

        [XmlIgnore]
        public global::ZalriVio.Common.Enums.EmptyBehavior eEmptyBehavior
        {
            get { return (global::ZalriVio.Common.Enums.EmptyBehavior)EmptyBehavior; }
            set { EmptyBehavior = (ushort)value; }
        }

        public string GetKey()
        {
            return ArgumentId;
        }
    }
}

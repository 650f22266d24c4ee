using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates.Data;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Templates
{
    /// <summary>
    /// Query for templates. Every filter is optional and nullable, so an unset filter is not sent
    /// and does not narrow the results.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class GetTriggerTemplatesRequest
    {
        /// <summary>
        /// Null means no filter on source.
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(1)]
        public TriggerTemplateSource? Source { get; set; }

        /// <summary>
        /// Null means no filter on type.
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(2)]
        public TriggerTemplateType? Type { get; set; }

        /// <summary>
        ///     Filter the results by name, case-insenstive.
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(3)]
        public string Name { get; set; }

        /// <summary>
        ///     If this field has been set, get templates according to this template id.
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(4)]
        public string TemplateId { get; set; }
    }
}

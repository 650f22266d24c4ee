using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates.Data;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Templates
{
    /// <summary>
    /// Request to create a template. Type is required because the comment says it changes how
    /// creation proceeds. HttpHeaders is sent as one string, not a map, so any header dictionary
    /// must be serialized by the caller. DisableJsonValidation is a required bool, so it is always
    /// sent and false keeps validation on.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class CreateTriggerTemplateRequest
    {
        /// <summary>
        ///     Template name.
        /// </summary>
        [DataMember(IsRequired = true)]
        [ProtoMember(1)]
        public string Name { get; set; }

        /// <summary>
        ///     Specify what kind of template are we creating, the type will affect the creation itself.
        /// </summary>
        [DataMember(IsRequired = true)]
        [ProtoMember(2)]
        public TriggerTemplateType Type { get; set; }

        /// <summary>
        ///     The new body of the template, UTF8 encoded.
        /// </summary>
        [DataMember(IsRequired = true)]
        [ProtoMember(3)]
        public string Body { get; set; }

        /// <summary>
        ///     The new subject of the template, UTF8 encoded, empty if not specified.
        ///     Only relevant for specific templates, e.g. email title.
        ///     The subject cannot be inserted using enrichment.
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(4)]
        public string Subject { get; set; }

        /// <summary>
        ///     HTTP headers to send with the request, a dictionary between the headers names and headers values.
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(5)]
        public string HttpHeaders { get; set; }

        /// <summary>
        ///     If true, the new template is not validated against the static schema.
        /// </summary>
        [DataMember(IsRequired = true)]
        [ProtoMember(6)]
        public bool DisableJsonValidation { get; set; }
    }
}

using System.Runtime.Serialization;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Templates
{
    /// <summary>
    /// Request to change a template. Only Id and DisableJsonValidation are required. The other
    /// fields are optional, and the contract itself does not say what a null field means.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class UpdateTriggerTemplateRequest
    {
        /// <summary>
        ///     The id of the template to update
        /// </summary>
        [DataMember(IsRequired = true)]
        [ProtoMember(1)]
        public string Id { get; set; }

        /// <summary>
        ///     The new name of the template.
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(2)]
        public string Name { get; set; }

        /// <summary>
        ///     The new body of the template, UTF8 encoded.
        /// </summary>
        [DataMember(IsRequired = false)]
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

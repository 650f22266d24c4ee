using System.Runtime.Serialization;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Templates
{
    /// <summary>
    /// Reply to a template delete. Id is required and Name optional, so a caller can rely only on
    /// the id being present.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class DeleteTriggerTemplateResponse
    {
        /// <summary>
        ///     Template name.
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(1)]
        public string Name { get; set; }

        /// <summary>
        ///     The id of the deleted template
        /// </summary>
        [DataMember(IsRequired = true)]
        [ProtoMember(2)]
        public string Id { get; set; }
    }
}

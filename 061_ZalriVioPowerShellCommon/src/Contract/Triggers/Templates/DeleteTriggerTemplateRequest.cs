using System.Runtime.Serialization;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Templates
{
    /// <summary>
    /// Request naming the one template to delete; the id is required.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class DeleteTriggerTemplateRequest
    {
        /// <summary>
        ///     The id of the template to delete
        /// </summary>
        [DataMember(IsRequired = true)]
        [ProtoMember(1)]
        public string Id { get; set; }
    }
}

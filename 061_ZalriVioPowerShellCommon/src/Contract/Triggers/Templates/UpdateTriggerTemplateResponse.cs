/*
 * Returns the template as it stands after an update, under protobuf field 1; the member is
 * optional and may be null.
 */
using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates.Data;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Templates
{
    [DataContract]
    [ProtoContract]
    public class UpdateTriggerTemplateResponse
    {
        /// <summary>
        ///     The newly updated template.
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(1)]
        public TriggerTemplate Template { get; set; }
    }
}

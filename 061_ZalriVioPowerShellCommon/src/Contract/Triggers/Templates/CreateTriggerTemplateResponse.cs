/*
 * Returns the new TriggerTemplate under protobuf field 1; the member is optional, so it may arrive
 * null.
 */
using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates.Data;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Templates
{
    [DataContract]
    [ProtoContract]
    public class CreateTriggerTemplateResponse
    {
        /// <summary>
        ///     The newly created template.
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(1)]
        public TriggerTemplate Template { get; set; }
    }
}

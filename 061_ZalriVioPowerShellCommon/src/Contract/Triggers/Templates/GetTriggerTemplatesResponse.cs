using System.Collections.Generic;
using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates.Data;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Templates
{
    /// <summary>
    /// Reply to a template query. The collection is optional and may be null rather than empty.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class GetTriggerTemplatesResponse
    {
        /// <summary>
        ///     Speicifies a list of trigger templates in the system.
        /// </summary>
        [DataMember(IsRequired = false)]
        [ProtoMember(1)]
        public ICollection<TriggerTemplate> Templates { get; set; }
    }
}

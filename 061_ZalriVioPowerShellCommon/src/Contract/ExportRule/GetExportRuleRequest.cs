/*
 * Asks for one export rule by its string id; View is nullable, so a request may leave it out.
 */
using System.Runtime.Serialization;
using ProtoBuf;
using ZalriVio.PowerShell.Common.Contract.ExportRule.Data;

namespace ZalriVio.PowerShell.Common.Contract.ExportRule
{
    [DataContract]
    [ProtoContract]
    public class GetExportRuleRequest
    {
        [DataMember]
        [ProtoMember(1)]
        public string RuleId { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public PsExportRuleView? View { get; set; }
    }
}

/*
 * Identifies the export rule to remove by its string id alone, under tag 1.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.ExportRule
{
    [DataContract]
    [ProtoContract]
    public class RemoveExportRuleRequest
    {
        [DataMember]
        [ProtoMember(1)]
        public string RuleId { get; set; }
    }
}

/*
 * Wraps a single PsExportRule under protobuf tag 1, so a whole export rule travels as one message.
 */
using ProtoBuf;
using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Contract.ExportRule.Data;

namespace ZalriVio.PowerShell.Common.Contract.ExportRule
{
    [DataContract]
    [ProtoContract]
    public class AddExportRuleRequest
    {
        [DataMember]
        [ProtoMember(1)]
        public PsExportRule Rule { get; set; }
    }
}

/*
 * Asks to replace a cloud connection's breakdown rules. It carries the same five filter values as
 * CloudConnectionBreakdownRules, held as arrays instead of lists, plus a ConnectionId. Protobuf
 * tags 1 to 6 fix the binary layout, so renumbering breaks existing senders and receivers.
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.CloudConnection
{
    [DataContract][ProtoContract]
    public class UpdateCloudConnectionBreakdownRulesRequest
    {
        [DataMember][ProtoMember(1)] public string ConnectionId { get; set; }
        [DataMember][ProtoMember(2)] public string[] SelectedRegions { get; set; }
        [DataMember][ProtoMember(3)] public bool SelectedAllRegions { get; set; }
        [DataMember][ProtoMember(4)] public string ResourceGroupWildCard { get; set; }
        [DataMember][ProtoMember(5)] public string[] IncludedRG { get; set; }
        [DataMember][ProtoMember(6)] public string[] ExcludedRG { get; set; }
    }
}

/*
 * Describes a stored event log rule as returned to callers, with included and excluded ids given
 * both singly and as EventIdRange pairs.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.EventLog.Data
{
    [DataContract]
    [ProtoContract]
    public class EventLogRuleOutput
    {
        [DataMember]
        [ProtoMember(1)]
        public string RuleId { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string Name { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public string LogName { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public string ProviderName { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public int[] EventIds { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public EventIdRange[] EventIdRanges { get; set; }

        [DataMember]
        [ProtoMember(7)]
        public int[] ExcludeEventIds { get; set; }

        [DataMember]
        [ProtoMember(8)]
        public EventIdRange[] ExcludeEventIdRanges { get; set; }

        /// <summary>
        /// Levels are strings here, while the add and update requests send them as int arrays.
        /// </summary>
        [DataMember]
        [ProtoMember(9)]
        public string[] Levels { get; set; }

        /// <summary>
        /// Named IsEnabled here, unlike Enabled on the requests and responses; renaming it would
        /// change the DataMember name and so the DataContract form, while protobuf tag 10 would
        /// still match.
        /// </summary>
        [DataMember]
        [ProtoMember(10)]
        public bool IsEnabled { get; set; }
    }
}

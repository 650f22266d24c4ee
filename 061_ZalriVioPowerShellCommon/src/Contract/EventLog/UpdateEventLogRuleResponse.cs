/*
 * Returns the summary fields of an updated rule, as the add response does, plus the whole rule as
 * EventLogRuleOutput under tag 5.
 */
using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Contract.EventLog.Data;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.EventLog
{
    [DataContract]
    [ProtoContract]
    public class UpdateEventLogRuleResponse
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
        public bool Enabled { get; set; }

        /// <summary>
        /// Holds the full rule, whose own enabled flag is named IsEnabled.
        /// </summary>
        [DataMember]
        [ProtoMember(5)]
        public EventLogRuleOutput UpdatedRule { get; set; }
    }
}

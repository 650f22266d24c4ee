/*
 * Carries the fields for creating an event log rule for one organization. It can be serialized two
 * ways: by DataContractSerializer, which uses the DataMember property names, and by protobuf-net,
 * which uses the ProtoMember numbers. Those tag numbers identify each field on the wire, so they
 * must stay stable, and any new member needs a fresh number.
 */
using System;
using System.Runtime.Serialization;
using ProtoBuf;
using ZalriVio.PowerShell.Common.Contract.EventLog.Data;

namespace ZalriVio.PowerShell.Common.Contract.EventLog
{
    [DataContract]
    [ProtoContract]
    public class AddEventLogRuleRequest
    {
        [DataMember]
        [ProtoMember(1)]
        public Guid OrgId { get; set; }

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

        [DataMember]
        [ProtoMember(9)]
        public int[] Levels { get; set; }

        /// <summary>
        /// A plain bool, so an unset value arrives as false.
        /// </summary>
        [DataMember]
        [ProtoMember(10)]
        public bool Enabled { get; set; }
    }
}

/*
 * Asks for the event log rules of one organization, identified only by its Guid under tag 1.
 */
using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.EventLog
{
    [DataContract]
    [ProtoContract]
    public class GetEventLogRulesRequest
    {
        [DataMember]
        [ProtoMember(1)]
        public Guid OrgId { get; set; }
    }
}

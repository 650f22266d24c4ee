/*
 * Summary of one incident trigger, with its id, name, enabled flag, type and source; all five must
 * be present when the data is deserialized.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Data
{
    [DataContract]
    public class IncidentTrigger
    {
        [DataMember(IsRequired = true)] public string TriggerId { get; set; }

        [DataMember(IsRequired = true)] public bool IsEnabled { get; set; }

        [DataMember(IsRequired = true)] public string TriggerName { get; set; }

        [DataMember(IsRequired = true)] public IncidentTriggerType Type { get; set; }

        [DataMember(IsRequired = true)] public IncidentTriggerSourceType Source { get; set; }
    }
}

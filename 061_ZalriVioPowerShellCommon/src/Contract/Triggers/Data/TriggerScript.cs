/*
 * Describes a trigger script by its id and name, the record types it lists and its last editor,
 * all required when deserialized.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CalnoRix.ZalriVio;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Data
{
    [DataContract]
    public class TriggerScript
    {
        [DataMember(IsRequired = true)] public string Id { get; set; }

        [DataMember(IsRequired = true)] public string Name { get; set; }

        [DataMember(IsRequired = true)] public List<eEntityType> RecordTypes { get; set; }

        [DataMember(IsRequired = true)] public string LastEditor { get; set; }
    }
}

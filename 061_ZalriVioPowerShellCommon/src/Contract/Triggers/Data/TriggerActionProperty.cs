/*
 * A name and value pair; the name is required and the value may be absent.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Data
{
    [DataContract]
    public class TriggerActionProperty
    {
        [DataMember(IsRequired = true)] public string Name { get; set; }

        [DataMember(IsRequired = false)] public string Value { get; set; }
    }
}

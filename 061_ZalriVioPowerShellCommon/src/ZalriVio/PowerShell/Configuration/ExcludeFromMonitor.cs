/*
 * Monitor exclusion setting: Inherit, Exclude or None; Inherit is 0, so
 * default(ExcludeFromMonitor) is Inherit.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Configuration
{
    public enum ExcludeFromMonitor
    {
        [EnumMember]
        Inherit,
        [EnumMember]
        Exclude,
        [EnumMember]
        None,
    }
}

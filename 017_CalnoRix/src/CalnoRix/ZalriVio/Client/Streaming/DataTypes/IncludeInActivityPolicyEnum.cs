using CalnoRix.ZalriVio.Schema.Properties;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    /// <summary>
    /// Overrides an aggregated value lazy evaluation, of a single activity session
    /// </summary>
    [System.Flags]
    public enum IncludeInActivityPolicyEnum
    {
        /// <summary>
        /// Always is 0, so HasFlag(Always) is true for every value. Test for it by equality
        /// instead.
        /// </summary>
        Always = 0,
        SessionPolicy = 1 << 0,
        Costume = 1 << 1, // when the property is expects to be local trough the WMI/PS query
        SkipCloseDisconnectPolicy = 1 << 2, // the value should be kept on Close/Disconnect activity state event
    }
}

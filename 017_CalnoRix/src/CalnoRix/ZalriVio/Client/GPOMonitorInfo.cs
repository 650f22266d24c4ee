using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// The group policy state of the monitor, as the monitor's service hands it to a console; the
    /// configuration manager keeps the last one it read. No caller reads a member of it yet.
    /// </summary>
    [DataContract]
    public class GPOMonitorInfo
    {
    }
}

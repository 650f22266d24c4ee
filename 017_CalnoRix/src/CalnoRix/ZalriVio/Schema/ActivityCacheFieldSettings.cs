using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// A field's activity-cache options, as stored under the "ActivityCacheFieldSettings" key of
    /// its FieldSettings (read back from the schema's JSON by property name).
    /// </summary>
    public class ActivityCacheFieldSettings
    {
        /// <summary>Keeps a companion "_Tag" field beside the counter.</summary>
        public bool CreateTagField { get; set; }

        /// <summary>Takes the value from snapshots only.</summary>
        public bool IgnoreUpdates { get; set; }

        public bool UseUpdateDiscoveryTime { get; set; }

        public bool UserCounterInHeader { get; set; }

        public bool IsMapped { get; set; }

        /// <summary>The number each mapped value stands for.</summary>
        public Dictionary<string, int> ValueMapping { get; set; }
    }
}

using System.Collections.Generic;
using Embedded;

namespace HyperVCollector
{
    /// <summary>
    /// Reads per-datastore facts for the cluster shared volumes of a clustered host; each result
    /// is a dictionary keyed by the volume's cluster resource id.
    /// </summary>
    public class DatastoreMetricsReader
    {
        private PerfCounterCache perfCounters;
        private Dictionary<string, string> latestDatastores;

        public DatastoreMetricsReader(PerfCounterCache perfCounters, Dictionary<string, string> latestDatastores)
        {
            this.perfCounters = perfCounters;
            this.latestDatastores = latestDatastores;
        }

        [Marker]
        public object GetDatastoreName()
        {
            return new Dictionary<string, string>(latestDatastores, System.StringComparer.OrdinalIgnoreCase);
        }
    }
}

using System;
using System.Collections.Generic;
using ObviNex.API.MonitorData;
using ObviNex.API.Model;

namespace Monitoring
{
    /// <summary>
    /// Records failed HTTP calls in per-entity-type statistics.
    /// </summary>
    internal class HttpCallsMonitor : IHttpCallLogger
    {
        private readonly IReadOnlyDictionary<EntityType, HttpCallsStat> stats;

        public HttpCallsMonitor(IReadOnlyDictionary<EntityType, HttpCallsStat> stats)
        {
            // A missing dictionary is rejected at construction, so RecordCall never has to check
            // for null.
            this.stats = stats ?? throw new ArgumentNullException(nameof(stats));
        }

        /// <summary>
        /// Adds an error entry to the statistics of the given entity type, if such statistics exist.
        /// </summary>
        /// <param name="et">Entity type</param>
        /// <param name="path">API path</param>
        /// <param name="httpStatusCode">HTTP status code</param>
        /// <param name="body">Response body</param>
        public void RecordCall(EntityType et, string path, int httpStatusCode, string body)
        {
            // Entity types with no entry in the dictionary are dropped silently; the dictionary is
            // read-only here, so the set of tracked types is fixed by whoever builds it.
            if (stats.TryGetValue(et, out var stat))
            {
                // Errors are stamped in UTC at the moment they are recorded, not when the request
                // was sent.
                stat.AddError(DateTimeOffset.UtcNow, path, httpStatusCode, body);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using CommonLibrary.RestApi;

namespace XenDesktopMonitor.Internal.RestApi
{
    /// <summary>
    /// Records each failed request in the call statistics of its entity type, where the snapshot
    /// picks the errors up; entity types without statistics are not recorded.
    /// </summary>
    internal class DataCollectorErrorsLogger : IDataCollectorErrorsLogger
    {
        private readonly IReadOnlyDictionary<EntityType, HttpCallsStat> _stats;

        public DataCollectorErrorsLogger(IReadOnlyDictionary<EntityType, HttpCallsStat> stats)
        {
            _stats = stats ?? throw new ArgumentNullException(nameof(stats));
        }

        public void LogError(EntityType entityType, string url, int errorCode, string errorMessage)
        {
            if (_stats.TryGetValue(entityType, out var stat))
            {
                stat.AddError(DateTimeOffset.UtcNow, url, errorCode, errorMessage);
            }
        }
    }
}

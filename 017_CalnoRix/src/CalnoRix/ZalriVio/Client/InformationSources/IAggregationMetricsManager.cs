using CalnoRix.ZalriVio.Client.Records.DB;
using System;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    /// <summary>
    /// Runs on a repeating schedule and must be disposed.
    /// </summary>
    public interface IAggregationMetricsManager : IRepetitiveJob, IDisposable
    {
        TimeSpan FolderAggregationInterval { get; set; }

        TimeSpan ProcessAggregationInterval { get; set; }

        /// <summary>
        /// Creates a manager limited to one folder's subtree, backed by its own records DB.
        /// </summary>
        IAggregationMetricsManager CreateSubTreeManager(string folderId, IRecordsDB aggregationDB);
    }
}

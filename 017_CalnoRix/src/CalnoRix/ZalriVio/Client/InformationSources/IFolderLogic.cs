/*
 * Updates a FolderStat from records and a records database, and updates a target FolderStat from a
 * child FolderStat, with a flag for root updates.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public interface IFolderLogic
    {
        void UpdateMetrics(AggregationMetricsManager.FolderStat folderstat, IEnumerable<paRecord> instances, IRecordsDB recordsdb);
        void UpdateAuxStats(AggregationMetricsManager.FolderStat target, AggregationMetricsManager.FolderStat childStat, bool isRootUpdate);
    }
}

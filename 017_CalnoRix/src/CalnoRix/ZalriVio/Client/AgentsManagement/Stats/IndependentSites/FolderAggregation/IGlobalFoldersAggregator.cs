/*
 * Adds to the global aggregator contract a call that aggregates a read-only collection of folder
 * records under a Guid correlation id.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.FolderAggregation
{
    public interface IGlobalFoldersAggregator : IGlobalAggregator
    {
        void AggregateFolders(IReadOnlyCollection<ZalriVioRecordData> aggregationRecords, Guid correlationId);
    }
}

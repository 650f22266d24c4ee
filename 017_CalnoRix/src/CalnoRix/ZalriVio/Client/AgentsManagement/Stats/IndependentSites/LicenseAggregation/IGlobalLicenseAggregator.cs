/*
 * Adds to the global aggregator contract a call that aggregates license usage from a read-only
 * collection of records under a Guid correlation id.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LicenseAggregation
{
    public interface IGlobalLicenseAggregator : IGlobalAggregator
    {
        void AggregateLicenseUsage(IReadOnlyCollection<ZalriVioRecordData> aggregationRecords, 
                                   Guid correlationId);
    }
}

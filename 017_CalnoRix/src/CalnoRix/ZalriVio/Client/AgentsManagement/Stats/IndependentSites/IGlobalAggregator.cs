/*
 * Base aggregator contract. InitiateAggregation starts a run for a correlation id and accepts a
 * CancellationToken, and the contract exposes separate events for completed and failed aggregation
 * data.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.Events;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites
{
    public interface IGlobalAggregator
    {
        event EventHandler<GlobalAggregationCompletedEventArgs> GlobalAggregationDataCompleted;
        event EventHandler<GlobalAggregationFailedEventArgs> GlobalAggregationDataFailed;

        Task InitiateAggregation(Guid correlationId, CancellationToken token);
    }
}

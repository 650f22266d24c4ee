/*
 * Settable wait time for complete data, and the tolerated data-loss percentage as an int.
 */
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public interface IDataLossPolicyProvider
    {
        TimeSpan TimeoutForCompleteData { get; set; }

        int AcceptableDataLossPercentage { get; set; }
    }
}

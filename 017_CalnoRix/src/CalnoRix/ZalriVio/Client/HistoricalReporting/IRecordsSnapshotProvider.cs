/*
 * Supplies point-in-time lists of records and connected channels, a repository catalog keyed by
 * Guid, and an observable over the records database.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Monitor.Metrics;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public interface IRecordsSnapshotProvider
    {
        IList<paRecord> GetSnapshot();
        IList<ChannelInfo> GetConnectedChannels();
        Dictionary<Guid, paRepositoryRecord> GetCatalog();
        BatchObservable CreateRecordsDBObservable();
    }
}

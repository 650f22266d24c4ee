/*
 * Observes a single record in the records database, with add, remove and update event argument
 * types. The constructor forwards the resource, database, logger factory and partitioned task gate
 * to the base along with the fixed value 10.
 */
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Throttling;
using System;


namespace CalnoRix.ZalriVio.Client.Observables
{
    /// <summary>
    /// this observable will observe changes to an actual record in the DB
    /// </summary>
    public partial class DBRecordObservable : DBObservable<paRecord,AddRecordEventArgs, RemoveRecordEventArgs, UpdateRecordEventArgs>
    {

        internal DBRecordObservable(ResourceDescriptor resource, RecordsDB RecordsDB, IObservableLoggerFactory factory, IPartitionedTaskFactory<Guid> gate) : base(resource, RecordsDB, factory, gate, 10)
        {
        }
    }
}

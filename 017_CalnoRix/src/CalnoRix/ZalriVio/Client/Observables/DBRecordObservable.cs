/*
 * Specializes DBObservable for records, binding it to the add, remove and update record event
 * argument types.
 */
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Streaming;

namespace CalnoRix.ZalriVio.Client.Observables
{
    public partial class DBRecordObservable :
        DBObservable<Records.paRecord,
            AddRecordEventArgs,
            RemoveRecordEventArgs,
            UpdateRecordEventArgs>
    {
        /// <summary>
        /// Internal, so only this assembly creates it. It passes the same constant 10 to the base
        /// as PropertyValueGroupsObservable does.
        /// </summary>
        internal DBRecordObservable(Records.DB.ResourceDescriptor resource, Records.DB.RecordsDB recordsDatabase, IObservableLoggerFactory loggerFactory, 
            Throttling.IPartitionedTaskFactory<System.Guid> taskFactory)
            : base(resource, recordsDatabase, loggerFactory, taskFactory, 10)
        {
        }
    }
}

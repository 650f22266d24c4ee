/*
 * Adds a record to the association node by building its association, buffering it as an update and
 * storing its id info under the record ID, then passing the record to each local index.
 */
namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using CalnoRix.ZalriVio.Client.Records.DB;

    public partial class AssociationNode : DBObserver, IAssociationNode, IAssociationObserver, IDBObserver, IDisposable
    {
        private async void AddRecord(string tableName, paRecord record, HashSet<ILocalAssociationIndex> indexes)
        {
            try
            {
                // Records from the MonitorMetrics table wait for metricsDelay before any
                // processing.
                if (tableName.Equals("MonitorMetrics"))
                    await Task.Delay(metricsDelay);
                // Buffering and the id-map update happen together under lockObject.
                lock (lockObject)
                {
                    var association = CreateAssoicationRecord(record);
                    updatesBuffer.AddAssoication(association, "owner added");
                    var idInfo = new AssociationIdInfo()
                    {
                        Id = record.ID,
                        NodeId = GetNodeId(),
                        Order = GetTableOrder(record.EntityName),
                        Flags = association.AttendanceFlag
                    };
                    // A repeated add for the same ID replaces the stored entry.
                    recordsToAssoications.AddOrUpdate(record.ID, idInfo, (id, existing) => idInfo);
                }
                // Indexes are updated after the lock is released.
                foreach (var indexer in indexes)
                    indexer.AddOrUpdate(record);
            }
            catch (Exception e)
            {
                // Failures are logged and not rethrown.
                log.Error("Error occurred while adding record " + record.ID + " from table " + tableName + ".", e);
            }
        }
    }
}

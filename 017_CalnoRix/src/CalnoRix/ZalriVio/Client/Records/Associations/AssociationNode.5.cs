/*
 * Adds or refreshes the association data for one database record. It builds an association record
 * and queues it in the update buffer, then stores the record's id info keyed by record ID. Finally
 * it updates every index with the record. Records from the MonitorMetrics table are processed only
 * after a configured delay. Failures are logged with the record ID and table name instead of being
 * thrown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using log4net;
using CalnoRix.ZalriVio.Client.IServiceInterfaces;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.DB.LocalDBStores;
using CalnoRix.ZalriVio.EventMgmt;
using CalnoRix.ZalriVio.Monitor;
using CalnoRix.ZalriVio.Monitor.Tools;


namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    public partial class AssociationNode : DBObserver, IAssociationNode
    {
        async Task AddOrUpdateRecordAsync(paRecord obj)
        {
            try
            {
                if (_tableName.Equals("MonitorMetrics"))
                    await Task.Delay(_monitorMetricsDelay);

                // The buffer insertion and the id-map update happen together under lockObject; the
                // index updates run after the lock is released.
                lock (lockObject)
                {
                    AssociationRecord associationRecord = CreateAssoicationRecord(obj);

                    updatesBuffer.AddAssoication(associationRecord, "owner added");

                    var idInfo = new AssociationIdInfo { Id = obj.ID, NodeId = GetNodeId(), Order = GetTableOrder(obj.EntityName), Flags = associationRecord.AttendanceFlag };
                    // An existing entry for the same record ID is replaced with the new id info.
                    recordsToAssoications.AddOrUpdate(obj.ID, idInfo, (_, __) => idInfo);
                }

                foreach (var index in indices)
                {
                    index.AddOrUpdate(obj);

                }
            }
            catch (Exception ex)
            {
                log.Error($"Error occurred while adding record {obj.ID} from table {_tableName}.", ex);
            }
            
        }
    }
}

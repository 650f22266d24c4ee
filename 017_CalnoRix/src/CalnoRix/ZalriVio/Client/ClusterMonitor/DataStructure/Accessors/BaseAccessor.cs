using System;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors
{
    /// <summary>
    /// Typed access to one record of a cluster table. Getters read the record; setters collect
    /// the changed properties, which GetDirtyData returns for an insert or update.
    /// </summary>
    public abstract class BaseAccessor
    {
        protected paRecord record;
        protected ZalriVioRecordData data;
        protected IRecordsDB recordsDb;

        protected BaseAccessor(paRecord record)
        {
            this.record = record;
            data = new ZalriVioRecordData(record.TableName, record.ID);
        }

        /// <summary>
        /// The record with this id in the table, as the database holds it; a new record when the
        /// database has none.
        /// </summary>
        protected BaseAccessor(string tableName, string id, IRecordsDB recordsDb)
        {
            this.recordsDb = recordsDb;
            record = recordsDb.GetRecord(tableName, id);
            data = new ZalriVioRecordData(tableName, id);
        }

        public string Id
        {
            get { return data.RecordId; }
        }

        public Guid RecordGuid
        {
            get { return Guid.Parse(Id); }
        }

        public ZalriVioRecordData GetDirtyData()
        {
            return data;
        }

        /// <summary>
        /// Forgets the changes collected so far, so the next GetDirtyData holds only later ones.
        /// </summary>
        public void ResetUpdates()
        {
            data = new ZalriVioRecordData(data.TableName, data.RecordId);
        }

        /// <summary>
        /// The record as the database now holds it, when the accessor was made from a database.
        /// </summary>
        public paRecord GetRecord()
        {
            return recordsDb?.GetRecord(data.TableName, data.RecordId) ?? record;
        }
    }
}

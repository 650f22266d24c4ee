/*
 * Wraps any object as a table record so that a virtual table can serve it through the normal
 * record machinery. The factory builds creation parameters from a record ID and the table name,
 * and keeps the source object so that field getters in VirtualTableBase.CreateField can read it.
 */
using ZalriVio.PowerShell.Common.ScriptBlockResults;
using System;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    public class VirtualRecord : paRecord
    {
        public VirtualRecord(RecordCreationParams param, object source) : base(param)
        {
            Source = source;
        }
        /// <summary>
        /// Creates one instance of VirtualRecord from the given source
        /// </summary>
        /// <param name="table"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        public static VirtualRecord CreateFromSource(string table, object source, IServiceProvider serviceProvider)
        {
            // The ID is a fresh GUID unless the source is itself a record, whose ID is then reused
            // so the wrapped record keeps its identity.
            var id = Guid.NewGuid().ToString();
            if (source is paRecord record)
            {
                id = record.ID;
            }

            var param = new RecordCreationParams(new Schema.ZalriVioRecordData
            {
                RecordId = id,
                TableName = table
            })
            {
                ServiceProvider = serviceProvider
            };

            return new VirtualRecord(param, source);
        }
        public override eEntityType EntityType => eEntityType.table;
        public override string Identity => $"{EntityName} - {ID}";
        public object Source { get; private set; }
    }
}

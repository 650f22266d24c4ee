/*
 * Cancelable event data carrying a DataTable, its entity type, and that type's TableRequests taken
 * from a DBBucket.
 */
using System.Data;
using System.ComponentModel;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Components
{
    public class DBTableUpdateEventArgs : CancelEventArgs
    {
        public DBTableUpdateEventArgs(DBBucket bucket, eEntityType eType, DataTable table)
        {
            this.DataTable = table;
            this.TableEntityType = eType;
            // Uses the dictionary indexer, so a bucket with no requests for eType throws
            // KeyNotFoundException here.
            this.TableRequest = bucket.oTableRequests[eType];
        }

        public DBBucket.TableRequests TableRequest { get; private set; }
        public eEntityType TableEntityType { get; private set; }
        public DataTable DataTable { get; private set; }
    }
}

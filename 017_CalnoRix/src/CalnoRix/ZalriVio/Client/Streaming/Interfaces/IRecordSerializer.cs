/*
 * Gathers record summaries for one table through Append, then writes them to a file path with
 * Flush, which returns a long.
 */
using CalnoRix.ZalriVio.Client.Cache;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Streaming.Interfaces
{
    public interface IRecordSerializer
    {
        string TableName { get; }
        int RowsCount { get; }

        void Append(IEnumerable<SchemaRecordSummary> schemaRecordSummaries);
        long Flush(string fullFilePath);
    }

}

/*
 * Splits one table's linked list of record summaries, keyed by table name, into upload files under
 * a folder path.
 */
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public interface IFileSplitter
    {
        IList<FileForUpload> Split(string folderPath, KeyValuePair<string, LinkedList<SchemaRecordSummary>> tableName2Records);
    }
}

/*
 * Saves a read-only collection of records and loads a collection back.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Schema;

namespace FolderTreeSync
{
    internal interface IRecordDataStore
    {
        void SaveRecords(IReadOnlyCollection<ZalriVioRecordData> records);

        IReadOnlyCollection<ZalriVioRecordData> LoadRecords();
    }
}

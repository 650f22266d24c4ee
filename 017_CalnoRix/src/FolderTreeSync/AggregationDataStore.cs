/*
 * Holds the latest aggregation records in memory as a snapshot for a later upload.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Schema;

namespace FolderTreeSync
{
  internal class AggregationDataStore : IAggregationDataStore, IRecordDataStore, AggregationDataSource
  {
    private IReadOnlyCollection<ZalriVioRecordData> AggregationData { get; set; } = null!;

    public void SaveRecords(IReadOnlyCollection<ZalriVioRecordData> aData)
    {
      // Each save builds a new list of clones, so the reference LoadRecords returns changes on
      // every save, and the submit job relies on that.
      var data = new List<ZalriVioRecordData>();
      
      foreach (var record in aData)
      {
        var d = record.Clone();
        d.PrepareUpdatesForSerializations();
        data.Add(d);
      }

      AggregationData = data;
    }

    public IReadOnlyCollection<ZalriVioRecordData> LoadRecords()
    {
      return AggregationData;
    }
  }
}

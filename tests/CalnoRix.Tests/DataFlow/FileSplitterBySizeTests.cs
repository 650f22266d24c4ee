using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.Streaming.Components;
using Xunit;

namespace CalnoRix.Tests.DataFlow
{
    // The streaming upload: a table's records split into files of at most MaxRows records.
    public class FileSplitterBySizeTests
    {
        [Fact]
        public void RecordsAreSplitInOrderIntoFilesOfAtMostMaxRowsNamedByTableAndIndex()
        {
            var records = new LinkedList<SchemaRecordSummary>(Enumerable.Range(0, 5).Select(i => new SchemaRecordSummary("Computer", "Computers")));
            var folder = Path.Combine(Path.GetTempPath(), "packet");

            var files = new FileSplitterBySize(2).Split(folder, new KeyValuePair<string, LinkedList<SchemaRecordSummary>>("Computers", records));

            Assert.Equal(new[] { 2, 2, 1 }, files.Select(f => f.NumOfRecords));
            Assert.Equal(records.First(), files[0].Records.First());
            Assert.All(files, f => Assert.Equal(folder, Path.GetDirectoryName(f.FullFileName)));
            Assert.StartsWith("Computers_2_" + files[2].ID, files[2].FileName);
            Assert.Equal(30000, new FileSplitterBySize(0).MaxRows);
        }
    }
}

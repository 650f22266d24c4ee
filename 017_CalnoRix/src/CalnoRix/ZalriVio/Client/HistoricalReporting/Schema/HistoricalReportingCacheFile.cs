/*
 * Wraps an activity schema descriptor as the single object that the XML-backed schema cache writes
 * to disk and reads back.
 */
using CalnoRix.ZalriVio.Uploader;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Schema
{
    public class HistoricalReportingCacheFile
    {
        private ZalriVioActivitySchemaDescriptor _schemaDescriptor;

        public HistoricalReportingCacheFile()
        { }

        public ZalriVioActivitySchemaDescriptor SchemaDescriptor
        {
            get => _schemaDescriptor;
            set => _schemaDescriptor = value;
        }
    }
}

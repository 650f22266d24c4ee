/*
 * Creates Parquet record serializers for a table. The table's column adapters are turned into
 * field-build arguments and then into Parquet fields. The second class exposes the same factory
 * interface and forwards each call to one internal StreamingIopProvider.
 */
using System.Linq;
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Client.Streaming.Adapters;
using CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders;
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public class StreamingIopProvider : IStreamingIoProviderFactory
    {
        private readonly Schema2ParquetAdapter mSchema2ParquetAdapter = new Schema2ParquetAdapter();

        public IRecordSerializer CreateTableWriter(StreamingTableWriterCreationArgs args)
        {
            // Each column maps to its name and target type, plus a flag that is true exactly when
            // the adapter has no default value.
            var columnsOutput = args.ColumnsAdapters.Select(adapter => new DataFieldBuildArgs(adapter.Name, adapter.TargetType, adapter.DefaultValue == null)).ToList();
            var parquetFields = mSchema2ParquetAdapter.Convert2ParquetFields(columnsOutput);
            return new ParquetSerializer(args.TableName, parquetFields);
        }
    }

    public class StreamingIoProviderAbstractFactory : IStreamingIoProviderFactory
    {
        private readonly IStreamingIoProviderFactory mIoProvider;

        public StreamingIoProviderAbstractFactory()
        {
            mIoProvider = new StreamingIopProvider();
        }

        public IRecordSerializer CreateTableWriter(StreamingTableWriterCreationArgs columns)
        {
            // The constructor always assigns mIoProvider, so the null-conditional call never
            // short-circuits here.
            return mIoProvider?.CreateTableWriter(columns);
        }
    }
}

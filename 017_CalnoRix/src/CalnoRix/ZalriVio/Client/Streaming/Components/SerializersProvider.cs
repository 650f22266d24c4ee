/*
 * Lazily creates one table writer per table name and caches it. The columns come from the schema
 * adapter, and the writer itself is built by the IO provider factory. FlushAll force-flushes every
 * cached writer and sums the counts they return; Clear drops the cache so the next request builds
 * new writers.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.IOProvider;
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Uploader;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public class SerializersProvider : ISerializersProvider
    {
        private readonly IIOProviderFactory mIoProviderAbstractFactory;
        private readonly IActivitySchemaAdapter mSchemaAdapterClient;
        private readonly IDictionary<string, TableWriterBase> mTablesByName;

        public SerializersProvider(IActivitySchemaAdapter schemaAdapterClient, IIOProviderFactory iOProviderAbstractFactory)
        {
            mSchemaAdapterClient = schemaAdapterClient;
            mIoProviderAbstractFactory = iOProviderAbstractFactory;
            mTablesByName = new Dictionary<string, TableWriterBase>();
        }

        public void Clear()
        {
            mTablesByName.Clear();
        }

        public long FlushAll()
        {
            long result = 0;
            foreach (var serializer in mTablesByName.Values)
            {
                // Flush(true) is called on each writer in turn; an empty cache yields 0.
                result += serializer.Flush(true);
            }

            return result;
        }

        public IEnumerable<TableWriterBase> Serializers { get { return mTablesByName.Values; } }

        /// <summary>
        /// folderPath is used only when a writer is created. A later call for the same table with a
        /// different folder gets the cached writer, still bound to the first folder.
        /// </summary>
        public TableWriterBase GetSerializer(string folderPath, string tableName)
        {
            TableWriterBase result;
            if (!mTablesByName.TryGetValue(tableName, out result))
            {
                List<InputColumnMap> columns = mSchemaAdapterClient.GetTableColumns(tableName);
                result = mIoProviderAbstractFactory.CreateTableWriter(new TableWriterCreationArgs(tableName, folderPath, columns));
            }
            // Also runs on a cache hit, where it stores the same writer again and leaves the cache
            // unchanged.
            mTablesByName[tableName] = result;
            return result;
        }
    }
}

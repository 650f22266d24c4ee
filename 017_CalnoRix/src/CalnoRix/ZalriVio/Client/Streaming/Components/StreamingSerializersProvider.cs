/*
 * Thread-safe, lazy cache of one record serializer per table name. A lookup first reads the
 * concurrent dictionary without a lock. On a miss, it rechecks under a lock before asking the
 * schema adapter for the table's column adapters and creating a serializer through the factory. An
 * unknown table yields null and caches nothing, so later calls retry the lookup.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders;
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public class StreamingSerializersProvider : IStreamingSerializersProvider
    {
        private readonly IStreamingIoProviderFactory mIoProviderAbstractFactory;
        private readonly ISchemaAdapterClient mSchemaAdapterClient;
        /// <summary>
        /// Typed as IDictionary but backed by ConcurrentDictionary, so lock-free reads and Count
        /// are safe alongside writes made under the lock.
        /// </summary>
        private readonly IDictionary<string, IRecordSerializer> mSerializersByTableName = new ConcurrentDictionary<string, IRecordSerializer>();

        public StreamingSerializersProvider(ISchemaAdapterClient schemaAdapterClient, IStreamingIoProviderFactory iOProviderAbstractFactory)
        {
            mSchemaAdapterClient = schemaAdapterClient;
            mIoProviderAbstractFactory = iOProviderAbstractFactory;
        }

        public void Clear()
        {
            mSerializersByTableName.Clear();
        }

        public int Count { get { return mSerializersByTableName.Count; } }
        public IEnumerable<IRecordSerializer> Serializers { get { return mSerializersByTableName.Values; } }

        public IRecordSerializer GetSerializer(string tableName)
        {
            IRecordSerializer result;
            if (!mSerializersByTableName.TryGetValue(tableName, out result))
            {
                // Without the lock and the second check, two threads that miss at once could each
                // build a serializer for the same table, and one would overwrite the other.
                lock (mSerializersByTableName)
                {
                    if (!mSerializersByTableName.TryGetValue(tableName, out result))
                    {
                        SchemaTableAdapter columns;
                        // When the table is unknown, result keeps the null default from
                        // TryGetValue and is returned as null.
                        if (mSchemaAdapterClient.TryGetTableAdaptersByTableName(tableName, out columns))
                        {
                            result = mIoProviderAbstractFactory.CreateTableWriter(new StreamingTableWriterCreationArgs(tableName, columns.AllColumnsAdapters));
                            mSerializersByTableName[tableName] = result;
                        }
                    }
                }
            }


            return result;
        }
    }
}

using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.HistoricalReporting;

namespace CalnoRix.ZalriVio.Client.Streaming.Interfaces
{
    /// <summary>
    /// The schema client is passed on each call rather than held by the adapter.
    /// </summary>
    public interface IAggregatedDataToSchemaAdapter
    {
        /// <summary>
        /// Converts 'CollectionOfGroupedRecordsContainers' to be a valid strings that was generated based on schema and custom properties
        /// </summary>
        SchemaIntervalSummary Convert2SchemaTableSummary(ISchemaAdapterClient schemaAdapterClient, RawIntervalSummary intervalSummary);
    }
}

/*
 * Produces interval summaries for one organization. GetAndResetAggregatedData wraps the records
 * repository's SummarizeCurrentDataState for a given end of interval in a RawIntervalSummary. That
 * summary is tagged with the schema adapter's SchemaVersion and a fresh Guid. The repository,
 * schema adapter, aggregated-data adapter and organization ID come from the constructor and are
 * not replaced afterwards. CycleCount is a plain settable counter, and ApplySettings is called
 * once at the end of construction.
 */
using log4net;
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.Streaming.Adapters;
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;
using CalnoRix.ZalriVio.Client.Streaming.Repositories;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming
{
    public class StreamingActivityRecorder : IStreamingActivityStateElapsed
    {
        protected readonly static ILog s_log = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.StreamingActivityRecorder");
        readonly private RecordsDataRepository r_RecordsDataRepository;
        readonly private IAggregatedDataToSchemaAdapter r_AggregatedDataToSchemaAdapter;
        readonly private ISchemaAdapterClient r_SchemaAdapter;

        readonly private string r_organizationID;
        public string OrgId
        {
            get { return r_organizationID; }
        }

        /// <summary>
        /// Starts at 1 and is changed only through the setter.
        /// </summary>
        private uint m_cycleCount = 1;
        public uint CycleCount
        {
            get { return m_cycleCount; }
            set { m_cycleCount = value; }
        }

        public long Elapsed
        {
            get { return 0; }
        }

        /// <summary>
        /// Settings are applied after every field is assigned, so ApplySettings can rely on the
        /// stored dependencies.
        /// </summary>
        public StreamingActivityRecorder(RecordsDataRepository recordsDataRepository, ICacheActivitySettings activitySettings, ISchemaAdapterClient activitySchemaAdapter, string orgId, AggregatedDataToSchemaAdapter aggregatedDataToSchemaAdapter)
        {
            this.r_RecordsDataRepository = recordsDataRepository;
            this.r_SchemaAdapter = activitySchemaAdapter;
            this.r_AggregatedDataToSchemaAdapter = aggregatedDataToSchemaAdapter;
            this.r_organizationID = orgId;

            this.ApplySettings(activitySettings);
        }

        public void ApplySettings(ICacheActivitySettings activitySettings)
        {

        }

        /// <summary>
        /// Each call creates a new Guid, so two summaries for the same endOfInterval still get
        /// different IDs. Whatever is summarized comes from the repository's current state at the
        /// moment of the call.
        /// </summary>
        public RawIntervalSummary GetAndResetAggregatedData(DateTime endOfInterval)
        {
            s_log.Info($"GetAndResetAggregatedData called.. followingTimeContext={endOfInterval:yyyy-MM-dd HH:mm:ss.fff}");
            return new RawIntervalSummary(r_SchemaAdapter.SchemaVersion, Guid.NewGuid())
            {
                TimeStamp = endOfInterval,
                RecordsSummaries = r_RecordsDataRepository.SummarizeCurrentDataState(endOfInterval)
            };
        }
    }
}

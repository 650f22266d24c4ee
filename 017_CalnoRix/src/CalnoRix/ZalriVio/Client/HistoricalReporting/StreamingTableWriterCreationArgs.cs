using CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    /// <summary>
    /// Create a new <see cref="StreamingTableWriterCreationArgs"/>.
    /// </summary>
    public class StreamingTableWriterCreationArgs
    {
        /// <summary>
        /// Only the table name and column adapters are set here. The other properties keep their
        /// defaults: null, false or DateTime.MinValue.
        /// </summary>
        public StreamingTableWriterCreationArgs(string tableName, IEnumerable<SchemaFieldAdapter> columnsAdapters)
        {
            TableName = tableName;
            // The sequence is stored as given without being copied, so a lazy or later-modified
            // sequence is what consumers enumerate.
            ColumnsAdapters = columnsAdapters;
        }

        /// <summary>
        /// Gets the underlying activity factory.
        /// </summary>
        public IHistoricalReportingFactory Factory { get; private set; }

        /// <summary>
        /// Gets relative table path see <see cref="IHistoricalReportingFactory.GetTableName(DateTime, SlaveMachine)"/>.
        /// </summary>
        public string RelPath { get;  private set; }

        /// <summary>
        /// Gets the alias for the table alias for the table if exists , 
        /// otherwise <see cref="IHistoricalReportingFactory.GetTableName(DateTime, SlaveMachine)"/>
        /// </summary>
        public string Alias { get; private set; }

        /// <summary>
        /// Gets the full absolute table file path.
        /// see <see cref="IHistoricalReportingFactory.GetTableName(DateTime, SlaveMachine)"/>.
        /// </summary>
        public string TableName { get; private set; }

        /// <summary>
        /// True if ZalriVio On-Premises edition.
        /// </summary>
        public bool IsOnPrem { get; private set; }

        /// <summary>
        /// First streaming data update.
        /// </summary>
        public DateTime FirstUpdateTime { get; internal set; }

        /// <summary>
        /// Gets the streaming schema to datatable columns adapters.
        /// </summary>
        public IEnumerable<SchemaFieldAdapter> ColumnsAdapters { get; internal set; }
    }
}

/*
 * Mutable snapshot of one record: entity and table names, an event state, start and last-update
 * times, a disconnection duration, and a map of field data keyed by field name. It implements
 * ITimedData but only holds values; nothing here computes or validates them.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public class RecordDataSummary : ITimedData
    {
        private string _entityName;
        private string _tableName;
        private EventTypeEnum _state;
        private DateTime _startTime;
        private TimeSpan _disconnectionDuration;
        private DateTime _lastUpdateTime;
        /// <summary>
        /// Starts as an empty Dictionary with the default string comparer, so keys are
        /// case-sensitive. The setter can replace the whole map without any check.
        /// </summary>
        private IDictionary<string, IFieldData> _fieldsDataByName = new Dictionary<string, IFieldData>();

        /// <summary>
        /// The field map is not a constructor argument, so callers fill FieldsDataByName after
        /// construction.
        /// </summary>
        public RecordDataSummary(string entityName, string tableName, EventTypeEnum state, DateTime startTime,
            DateTime lastUpdateTime, TimeSpan disconnectionDuration)
        {
            EntityName = entityName;
            TableName  = tableName;

            State                = state;
            StartTime            = startTime;
            LastUpdateTime       = lastUpdateTime;
            DisconnectionDuration = disconnectionDuration;
        }

        public string EntityName
        {
            get => _entityName;
            set => _entityName = value;
        }

        public IDictionary<string, IFieldData> FieldsDataByName
        {   
            get => _fieldsDataByName;
            set => _fieldsDataByName = value;
        }

        public string TableName
        {
            get => _tableName;
            set => _tableName = value;
        }

        public EventTypeEnum State
        {
            get => _state;
            set => _state = value;
        }

        public DateTime StartTime
        {
            get => _startTime;
            set => _startTime = value;
        }

        /// <summary>
        /// Stored as given; nothing here derives it from StartTime or LastUpdateTime.
        /// </summary>
        public TimeSpan DisconnectionDuration
        {
            get => _disconnectionDuration;
            set => _disconnectionDuration = value;
        }

        public DateTime LastUpdateTime
        {
            get => _lastUpdateTime;
            set => _lastUpdateTime = value;
        }
    }
}

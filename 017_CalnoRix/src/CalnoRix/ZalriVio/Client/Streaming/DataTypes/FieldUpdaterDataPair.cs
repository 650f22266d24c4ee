/*
 * Pairs one field's data with the handler that maintains it. Name and Value read and write
 * straight through to FieldData, and each record-level operation forwards to FieldHandler
 * unchanged, together with the caller's record data, field and timestamp. The pair keeps no state
 * beyond these two references, so the behavior comes entirely from the handler and the field data
 * it holds.
 */
using System;
using CalnoRix.ZalriVio.Client.Streaming.DataUpdaters;
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public class FieldUpdaterDataPair : IFieldDataHandlerTuple
    {
        private IFieldHandlerBase _fieldHandler;
        private IFieldData        _fieldData;

        /// <summary>
        /// Neither argument is checked. Name, Value and Clone need FieldData to be set, and the
        /// forwarding methods need FieldHandler to be set.
        /// </summary>
        public FieldUpdaterDataPair(IFieldData fieldData, IFieldHandlerBase dataUpdater)
        {
            FieldData    = fieldData;
            FieldHandler = dataUpdater;
        }

        public string Name
        {
            get => FieldData.Name;
            set => FieldData.Name = value;
        }

        public object Value
        {
            get => FieldData.Value;
            set => FieldData.Value = value;
        }

        /// <summary>
        /// Settable, so the handler can be swapped after construction, and later calls go to the
        /// new one.
        /// </summary>
        public IFieldHandlerBase FieldHandler
        {
            get => _fieldHandler;
            set => _fieldHandler = value;
        }

        public IFieldData FieldData
        {
            get => _fieldData;
            set => _fieldData = value;
        }

        public void Add(TimeStampedRecordData progressiveRecordData, IFieldData updatedDbField, DateTime updateTimestamp)
        {
            FieldHandler.Add(progressiveRecordData, updatedDbField, updateTimestamp);
        }

        /// <summary>
        /// Returns a copy of the field data only, not a new pair, so a caller that needs the
        /// handler must pair the clone again.
        /// </summary>
        public object Clone()
        {
            return FieldData.Clone();
        }

        public void Reset(TimeStampedRecordData progressiveRecordData, IFieldData fieldData)
        {
            FieldHandler.Reset(progressiveRecordData, fieldData);
        }

        public IFieldData Summarize(TimeStampedRecordData progressiveRecordData, string dbFieldName, DateTime timestamp)
        {
            return FieldHandler.Summarize(progressiveRecordData, dbFieldName, timestamp);
        }

        public void Update(TimeStampedRecordData progressiveRecordData, IFieldData updatedField, DateTime timestamp)
        {
            FieldHandler.Update(progressiveRecordData, updatedField, timestamp);
        }

        public void Align(TimeStampedRecordData progressiveRecordData, IFieldData updatedField, DateTime timestamp)
        {
            FieldHandler.Align(progressiveRecordData, updatedField, timestamp);
        }
    }
}

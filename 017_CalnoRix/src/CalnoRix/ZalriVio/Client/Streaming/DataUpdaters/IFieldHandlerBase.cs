/*
 * Handles one field inside a timestamped record's progressive data: adding and updating values at
 * a timestamp, aligning an existing field, resetting, and summarising a named database field into
 * an IFieldData. Every call takes the TimeStampedRecordData it works on as its first argument.
 */
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.DataUpdaters
{
    public interface IFieldHandlerBase
    {
        IFieldData Summarize(TimeStampedRecordData progressiveRecordData, string dbFieldName, DateTime timestamp);

        void Reset(TimeStampedRecordData progressiveRecordData, IFieldData fieldData);

        void Update(TimeStampedRecordData progressiveRecordData, IFieldData updatedField, DateTime timestamp);

        void Align(TimeStampedRecordData progressiveRecordData, IFieldData existField, DateTime timestamp);

        void Add(TimeStampedRecordData progressiveRecordData, IFieldData updatedDbField, DateTime updateTimestamp);
    }
}

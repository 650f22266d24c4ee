using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.DataUpdaters
{
    /// <summary>
    /// Per-field behaviour for a live record: add on first sight, merge updates, align to a point
    /// in time, and summarize then reset when the record is cut at an interval boundary.
    /// </summary>
    public abstract class FieldUpdaterBase : IFieldHandlerBase
    {
        /// <summary>
        /// This method is called ONLY to "cut" a record - on the specific time - and stop the current summary - it creates a FieldData with ONE sample in it.
        /// </summary>
        /// <param name="progressiveRecordData"></param>
        /// <param name="dbFieldName"></param>
        /// <param name="timestamp"></param>
        /// <returns>The IFieldData on the "summarize point"</returns>
        public abstract IFieldData Summarize(TimeStampedRecordData progressiveRecordData, string dbFieldName, DateTime timestamp);

        /// <summary>
        /// do anything that the field needs to reset - as we cut the record 
        /// </summary>
        /// <param name="progressiveRecordData"></param>
        /// <param name="fieldData"></param>
        public abstract void Reset(TimeStampedRecordData progressiveRecordData, IFieldData fieldData);

        /// <summary>
        /// Updates the existField (of a record that is on the repository) 
        /// with the new values from the FieldData that sits on the updatedDbField 
        /// </summary>
        /// <param name="progressiveRecordData">The record that holds the DbField </param>
        /// <param name="updatedField">The new updated value that should sit on the live Record</param>
        /// <param name="timestamp"></param>
        public abstract void Update(TimeStampedRecordData progressiveRecordData, IFieldData updatedField, DateTime timestamp);

        /// <summary>
        /// This method called on a new record on the repository, that doesn't have this field yet.
        /// </summary>
        /// <param name="progressiveRecordData">That record that is a new record</param>
        /// <param name="updatedDbField"> the addition of the record - holds raw typed data</param>
        /// <param name="updateTimestamp"></param>
        public abstract void Add(TimeStampedRecordData progressiveRecordData, IFieldData updatedDbField, DateTime updateTimestamp);


        /// <summary>
        /// Aligns the data to the time of the update
        /// </summary>
        /// <param name="progressiveRecordData">The record that holds the DbField </param>
        /// <param name="existField">the field that we index by</param>
        /// <param name="timestamp">The point in time to align to</param>
        public abstract void Align(TimeStampedRecordData progressiveRecordData, IFieldData existField, DateTime timestamp);
    }

}

/*
 * Binds one field's data to an IFieldDataUpdater that does the real work. Update passes the
 * incoming field's value to the updater, GetFieldData asks it for the summarized field, and Reset
 * asks it to align the stored data. Name and Value go straight through to the wrapped data, and a
 * clone gets copied data but shares the same updater.
 */
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.DataUpdaters;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    /// <summary>
    /// T must be a reference type that implements IFieldData so that Clone can cast the copied data
    /// back to T.
    /// </summary>
    public class UpdateableFieldData<T> : IUpdateableFieldData
        where T : class, IFieldData
    {
        protected readonly T                _fieldData;
        protected readonly IFieldDataUpdater _updater;

        public UpdateableFieldData(T fieldData, IFieldDataUpdater updater)
        {
            _fieldData = fieldData;
            _updater   = updater;
        }

        public string Name
        {
            get => _fieldData.Name;
            set => _fieldData.Name = value;
        }

        public object Value
        {
            get => _fieldData.Value;
            set => _fieldData.Value = value;
        }

        public object Clone()
        {
            // The cast expects _fieldData.Clone to return an instance of T; any other type throws
            // InvalidCastException.
            return new UpdateableFieldData<T>((T)_fieldData.Clone(), _updater);
        }

        public IFieldData GetFieldData(ITimedData timedData, DateTime updateTime)
        {
            return _updater.GetSummarizedFieldData(timedData, _fieldData, updateTime);
        }

        public void Reset()
        {
            _updater.AlignData(_fieldData);
        }

        public void Update(ITimedData timedData, IFieldData updatedField, DateTime timestamp, EventTypeEnum eventType)
        {
            _updater.TryUpdate(timedData, _fieldData, updatedField.Value, timestamp, eventType);
        }

        /// <summary>
        /// Virtual so that subclasses can change what aligning sends to the updater; this version
        /// behaves exactly like Update.
        /// </summary>
        public virtual void Align(ITimedData timedData, IFieldData updatedField, DateTime timestamp,
            EventTypeEnum eventType)
        {
            Update(timedData, updatedField, timestamp, eventType);
        }
    }
}

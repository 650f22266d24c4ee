/*
 * Field updater whose align, update and reset calls each take the progressive record data and a
 * CountersAggrigationFormats argument; align works from a database field name, while update and
 * reset work from an IFieldData.
 */
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Uploader;

namespace CalnoRix.ZalriVio.Client.Streaming.Interfaces
{
    public interface IFieldDataUpdaterOld
    {
        void AlignFieldData(TimeStampedRecordData progressiveRecordData, string dbFieldName, System.DateTime timestamp, CountersAggrigationFormats formats);

        void TryUpdate(TimeStampedRecordData progressiveRecordData, IFieldData updatedField, System.DateTime timestamp, CountersAggrigationFormats formats);

        void Reset(TimeStampedRecordData progressiveRecordData, IFieldData fieldData, CountersAggrigationFormats formats);
    }
}

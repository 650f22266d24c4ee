/*
 * Variant of UpdateableFieldData for aggregated fields. Its Align sends the field's own LastValue
 * back to the updater and ignores the incoming updatedField, while Update still sends the new
 * value.
 */
using System;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.DataUpdaters;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public class UpdateableAggregatedFieldData : UpdateableFieldData<IAggregatedFieldData>
    {
        public UpdateableAggregatedFieldData(IAggregatedFieldData fieldData, IFieldDataUpdater updater) : base(
            fieldData, updater)
        {
        }

        public override void Align(ITimedData timedData, IFieldData updatedField, DateTime timestamp,
            EventTypeEnum eventType)
        {
            _updater.TryUpdate(timedData, _fieldData, _fieldData.LastValue, timestamp, eventType);
        }
    }
}

using System;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.DataUpdaters;

namespace CalnoRix.ZalriVio.Client.Streaming.DataUpdaters
{
    public class LastUpdateFieldDataUpdater : SimpleFieldDataUpdater
    {
        /// <summary>
        /// Try to update combine the new dbFieldData into the existField.
        /// If update has succeed - this method returns true
        /// </summary>
        /// <param name="timedData">The "whole" record to help if needed, said - can be null</param>
        /// <param name="currField">the field that got the update message from the server</param>
        /// <param name="updatedValue"></param>
        /// <param name="updateTime">The time that the message was send from the server</param>
        /// <param name="eventType">Describes the type of the update message from the server</param>
        /// <returns></returns>
        public override bool TryUpdate(
            ITimedData timedData,
            IFieldData currField,
            object updatedValue,
            DateTime updateTime,
            EventTypeEnum eventType
        )
        {
            // timedData is dereferenced here, so in practice it cannot be null even though the doc
            // comment above says it can.
            if (UpdatePolicy.IsNeedUpdate(timedData.StartTime, currField, updatedValue, updateTime, eventType))
            {
                // The field stores the message time, not the incoming value.
                currField.Value = updateTime; 
            }

            // Always returns true, even when the policy declines the update.
            return true;
        }

    }
}

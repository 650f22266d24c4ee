using System;
using log4net;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.DataUpdaters
{
    /// <summary>
    /// Keeps the latest value in LastValue and copies it into Value during alignment. Subclasses
    /// override AlignData to compute aggregates instead.
    /// </summary>
    public class SimpleAggregatedFieldDataUpdater : SimpleFieldDataUpdater
    {
        #region Constructors

        public SimpleAggregatedFieldDataUpdater()
        {
        }

        #endregion

        #region Public members

        /// <summary>
        /// Gets the simple aggregated data updater type identifier
        /// </summary>
        public override DataUpdaterEnum DataUpdaterType => DataUpdaterEnum.SimpleAggregated;
        /// <inheritdoc/>
        /// <summary>
        /// Extracts summarized data from an aggregated field data at the specified update time
        /// </summary>
        /// <param name="timedData">The timed data containing session timing information (unused in implementation)</param>
        /// <param name="currField">The current field data containing the aggregated information</param>
        /// <param name="updateTime">The timestamp of the update (unused in implementation)</param>
        /// <returns>A cloned copy of the field data, or null if the field is not an aggregated field</returns>
        public override IFieldData GetSummarizedFieldData(ITimedData timedData, IFieldData currField, DateTime updateTime)
        {
            // Fields that are not aggregated return null rather than a plain clone.
            if (currField is IAggregatedFieldData ctrFieldData)
            {
                return (IFieldData)ctrFieldData.Clone();
            }
            return null;
        }

        /// <inheritdoc/>
        public override void AlignData(IFieldData fieldData)
        {
            if (fieldData is IAggregatedFieldData ctrFieldData)
            {
                // Aligns to the field's own LastUpdateTime, so the time-based overrides see no
                // elapsed interval from this call.
                AlignData(ctrFieldData, ctrFieldData.LastValue, ctrFieldData.LastUpdateTime);
            }
        }

        /// <summary>
        /// Assigns new data from the aggregated FieldData instance
        /// </summary>
        /// <param name="fieldData">The target aggregated FieldData instance</param>
        /// <param name="lastValue">The new value to assign</param>
        /// <param name="updateTime">The timestamp of the update</param>
        protected virtual void AlignData(IAggregatedFieldData fieldData, object lastValue, DateTime updateTime)
        {
            // Value simply mirrors the latest value in this class.
            fieldData.Value = lastValue; // No calculation is needed
        }

        /// <summary>
        /// Updates the aggregated field data with a new value.
        /// </summary>
        /// <param name="timedData">The timed data containing session timing information</param>
        /// <param name="currField">The current field data to be updated</param>
        /// <param name="updatedValue">The new value to apply to the aggregated field data</param>
        /// <param name="updateTime">The timestamp of when the update occurred</param>
        /// <param name="eventType">The type of data event being processed</param>
        /// <returns>True if the update was successful, otherwise false</returns>
        public override bool TryUpdate(ITimedData timedData, IFieldData currField, object updatedValue, DateTime updateTime, EventTypeEnum eventType)
        {
            // Non-aggregated fields are refused so that LastValue and the timing fields are known
            // to exist.
            if (!(currField is IAggregatedFieldData ctrFieldData))
            {
                return false;
            }
            // validations
            ValidateTimeSyncError(updateTime, ctrFieldData);
            // The time check runs before LastValue is set, so a reset cannot wipe the new value.
            // updatedValue must be a boxed float or null; any other boxed type throws.
            ctrFieldData.LastValue = ((float?)updatedValue);
            // The base update then applies UpdatePolicy to Value itself.
            return base.TryUpdate(timedData, ctrFieldData, updatedValue, updateTime, eventType);
        }

        #endregion

        #region Protected members


        /// <summary>
        /// Validate aggregated FieldData.
        /// </summary>
        /// <param name="updateTime">The update time</param>
        /// <param name="ctrFieldData">The accumulated FieldData instance</param>
        protected virtual void ValidateTimeSyncError(DateTime updateTime, IAggregatedFieldData ctrFieldData)
        {
            // When a time is earlier than the start of the window, the window restarts at that
            // time with no disconnection and an empty Value.
            if (updateTime < ctrFieldData.StartTime)  // Time Sync Error
            {
                ctrFieldData.StartTime = ctrFieldData.LastUpdateTime = updateTime;
                ctrFieldData.DisconnectionDuration = TimeSpan.Zero;
                ctrFieldData.Value = null;
            }
            else
            {
                // A time after the start but before the last update only pulls LastUpdateTime
                // back.
                if (updateTime < ctrFieldData.LastUpdateTime)
                {
                    ctrFieldData.LastUpdateTime = updateTime;
                }
            }
        }

        #endregion
    }
}

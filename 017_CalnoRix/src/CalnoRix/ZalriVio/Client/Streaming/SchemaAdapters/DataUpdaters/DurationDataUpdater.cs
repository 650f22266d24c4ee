using System;
using log4net;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.DataUpdaters
{
    /// <summary>
    /// Data updater that calculates duration in seconds with a maximum limit and prevents unnecessary duration updates
    /// </summary>
    public class DurationDataUpdater : SimpleFieldDataUpdater
    {
        #region Constructors

        /// <summary>
        /// maxTotalSeconds caps the reported duration, in seconds.
        /// </summary>
        public DurationDataUpdater(float maxTotalSeconds)
        {
            _maxTotalSeconds = maxTotalSeconds;
        }

        #endregion

        #region Public members

        /// <summary>
        /// Gets the duration in seconds data updater type identifier
        /// </summary>
        public override DataUpdaterEnum DataUpdaterType => DataUpdaterEnum.DurationInSec;

        /// <summary>
        /// Calculates and returns the duration in seconds for the field data, applying maximum time limits
        /// </summary>
        /// <param name="timedData">The timed data containing session timing and disconnection information</param>
        /// <param name="currField">The current field data to be updated with duration information</param>
        /// <param name="updateTime">The timestamp to use for duration calculation</param>
        /// <returns>A cloned copy of the updated field data with calculated duration, or the original field data if no update is needed</returns>
        public override IFieldData GetSummarizedFieldData(ITimedData timedData, IFieldData currField, DateTime updateTime)
        {
            // to check if the event was timmed out
            if (UpdatePolicy.IsNeedUpdate(timedData.StartTime,
                             currField,
                             currField.Value,
                             updateTime,
                             EventTypeEnum.Close))
            {
                //region totalSeconds
                int totalSeconds = (int)(updateTime - timedData.StartTime - timedData.DisconnectionDuration).StripMilliseconds().TotalSeconds;
                // The duration is the session time minus the time spent disconnected, with
                // milliseconds stripped. For example, a start at 10:00:00, an update at 10:05:30.8
                // and 30 s disconnected give 300. With a cap of 200, the result would be 200.
                if (totalSeconds > _maxTotalSeconds)
                {
                    // The capped branch stores a boxed float, while the other branch stores a
                    // boxed int.
                    currField.Value = _maxTotalSeconds;
                    _log.Debug($"totalSeconds={totalSeconds} and will updated to _maxTotalSeconds={_maxTotalSeconds}");
                }
                else
                {
                    currField.Value = totalSeconds;
                }
                //endregion
            }
            // A clone is returned even when the policy skipped the update, so the caller receives
            // the last stored duration.
            return (IFieldData)currField.Clone();
        }

        /// <summary>
        /// Duration updates are handled exclusively via the aggregation path, so this is a no-op.
        /// </summary>
        /// <param name="timedData">The timed data containing session timing information</param>
        /// <param name="currField">The current field data</param>
        /// <param name="updatedValue">The new value to apply (unused)</param>
        /// <param name="updateTime">The timestamp of when the update occurred</param>
        /// <param name="eventType">The type of data event being processed</param>
        /// <returns>Always true</returns>
        public override bool TryUpdate(ITimedData timedData, IFieldData currField, object updatedValue, DateTime updateTime, EventTypeEnum eventType)
        {
            // Returns true so callers treat this updater as successfully updated.
            return true;
        }
        #endregion

        #region Fields

        private readonly float _maxTotalSeconds;

        private static readonly ILog _log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders.DurationDataUpdater");

        #endregion
    }
}

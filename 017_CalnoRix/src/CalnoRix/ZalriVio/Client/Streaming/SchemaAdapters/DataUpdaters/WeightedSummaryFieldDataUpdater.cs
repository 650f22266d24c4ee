using System;
using System.Linq;
using log4net;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.DataUpdaters
{
    /// <summary>
    /// Builds a time-weighted summary: each value is weighted by the whole seconds it stayed the
    /// field's LastValue. Unlike the base class, TryUpdate does not consult UpdatePolicy.
    /// </summary>
    public class WeightedSummaryFieldDataUpdater : SimpleAggregatedFieldDataUpdater
    {
        #region Constructors

        public WeightedSummaryFieldDataUpdater()
        {
        }

        #endregion

        #region Public members

        /// <summary>
        /// Gets the weighted summary data updater type identifier
        /// </summary>
        public override DataUpdaterEnum DataUpdaterType => DataUpdaterEnum.WeightedSummary;

        /// <summary>
        /// Extracts summarized data from a weighted summary field data at the specified update time
        /// </summary>
        /// <param name="timedData">The timed data containing session timing information (unused in implementation)</param>
        /// <param name="currField">The current field data containing the aggregated weighted summary data</param>
        /// <param name="updateTime">The timestamp to use for data alignment and summarization</param>
        /// <returns>A cloned copy of the aligned field data with WeightedSummary value, or null if the data cannot be aligned</returns>
        public override IFieldData GetSummarizedFieldData(ITimedData timedData, IFieldData currField, DateTime updateTime)
        {
            // Fields that are not aggregated have no summary to report.
            IAggregatedFieldData ctrFieldData = currField as IAggregatedFieldData;
            if (ctrFieldData == null)
            {
                return null;
            }

            var weightedSummary = ctrFieldData.Value as WeightedSummary;
            if (weightedSummary == null)
            {
                return null;
            }
            // Aligning first credits the value still held with the seconds up to updateTime, so
            // the snapshot covers the whole period.
            AlignData(ctrFieldData, ctrFieldData.LastValue, updateTime);
            // The snapshot is taken before Clear so that the returned data still holds this
            // period. Clearing then starts the next period from empty.
            IFieldData retVal = (IFieldData)ctrFieldData.Clone();
            weightedSummary.Clear();

            return retVal;
        }


        /// <inheritdoc/>
        protected override void AlignData(IAggregatedFieldData fieldData, object lastValue, DateTime updateTime)
        {
            _log.Debug($"function=AlignData WeightedSummaryFieldDataUpdater with lastValue={lastValue} at updateTime={updateTime} fieldData={fieldData}");
            // A null Value is recovered here instead of failing, and a warning is logged.
            if (fieldData.Value == null)
            {
                _log.Warn("function=AlignData WeightedSummary Value is null, reinitializing. This may indicate an unexpected state transition.");
                fieldData.Value = new WeightedSummary();
            }

            if (fieldData.Value is WeightedSummary weightedSummary)
            {
                ValidateTimeSyncError(updateTime, fieldData);
                // Weights are truncated to whole seconds. For example, a last update at 10:00:00
                // and an update at 10:00:02.7 give weight 2. A gap under one second gives weight
                // 0.
                int nNewWeight = (int)(updateTime - fieldData.LastUpdateTime).TotalSeconds;
                // LastUpdateTime advances only when weight is positive, so gaps under one second
                // carry over and count toward the next call.
                if (nNewWeight > 0)
                {
                    // The weight goes to LastValue, the value held during the interval, and not to
                    // the incoming value.
                    weightedSummary.AddOrUpdate(fieldData.LastValue, nNewWeight);
                    fieldData.LastUpdateTime = updateTime;
                }
            }
            else
            {
                string typeName = fieldData.Value?.GetType()?.Name ?? "null";
                // Any other Value type is an inconsistent field state, so the method throws
                // instead of overwriting it.
                throw new ArgumentException($"function=AlignData Expected WeightedSummary but got {typeName}");
            }
        }

        /// <summary>
        /// Updates the weighted summary field data with a new value.
        /// A WeightedSummary value is reduced to its first key.
        /// </summary>
        /// <param name="timedData">The timed data containing session timing information</param>
        /// <param name="currField">The current field data to be updated</param>
        /// <param name="updatedValue">The new value to apply to the field data</param>
        /// <param name="updateTime">The timestamp of when the update occurred</param>
        /// <param name="eventType">The type of data event being processed</param>
        /// <returns>True if the update was successful, otherwise false</returns>

        public override bool TryUpdate(ITimedData timedData, IFieldData currField, object updatedValue, DateTime updateTime, EventTypeEnum eventType)
        {
            _log.Debug($"function=TryUpdate WeightedSummaryFieldDataUpdater with updatedValue={updatedValue} at updateTime={updateTime} currField={currField}");

            IAggregatedFieldData ctrFieldData = currField as IAggregatedFieldData;
            if (ctrFieldData == null)
            {
                return false;
            }

            // Alignment must run before LastValue changes, or the elapsed interval would be
            // credited to the new value.
            AlignData(ctrFieldData, ctrFieldData.LastValue, updateTime);

            object newValue = updatedValue;
            // A WeightedSummary input is reduced to its first key's Item; an empty summary becomes
            // null.
            if (updatedValue is WeightedSummary summary)
            {
                newValue = summary.Keys.Count > 0
                    ? summary.Keys.First().Item
                    : (float?)null;
            }

            // newValue must be a boxed float or null. Any other boxed type, such as an int, throws
            // on unboxing.
            ctrFieldData.LastValue = (float?)newValue;
            _log.Debug($"function=TryUpdate Updated WeightedSummary with newValue={newValue} updateTime={updateTime}");
            return true;
        }

        #endregion

        #region Protected members

        /// <inheritdoc/>
        protected override void ValidateTimeSyncError(DateTime updateTime, IAggregatedFieldData ctrFieldData)
        {
            // An update earlier than StartTime means the clock went backwards. The window restarts
            // at updateTime, and the accumulated weights are discarded.
            if (updateTime < ctrFieldData.StartTime)
            {
                ctrFieldData.StartTime = ctrFieldData.LastUpdateTime = updateTime;
                ctrFieldData.DisconnectionDuration = TimeSpan.Zero;

                if (ctrFieldData.Value is WeightedSummary weightedSummary)
                {
                    weightedSummary.Clear();
                }
                else
                {
                    // A missing or non-summary Value is replaced, so AlignData's type check then
                    // passes.
                    ctrFieldData.Value = new WeightedSummary();
                }
            }
            else
            {
                // If the time falls between StartTime and LastUpdateTime, LastUpdateTime is pulled
                // back and the next weight is measured from there. This never produces a negative
                // weight.
                if (updateTime < ctrFieldData.LastUpdateTime)
                {
                    ctrFieldData.LastUpdateTime = updateTime;
                }
            }
        }

        #endregion

        #region Fields

        private static readonly ILog _log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders.WeightedSummaryFieldDataUpdater");

        #endregion
    }
}

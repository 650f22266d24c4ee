/*
 * Feeds updates into an aggregated field's current state object and reads summaries back from it.
 * TryUpdate first reconciles the update time with the field's start and last-update times. If the
 * update policy allows, it then measures the duration since the last update and passes the value
 * and duration to the state. GetSummarizedFieldData asks the state for its summary, and AlignData
 * resets it. Both public entry points ignore fields that are not IAggregatedFieldData, returning
 * null or false.
 */
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using log4net;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.DataUpdaters
{
    public class AverageFieldDataUpdater : SimpleAggregatedFieldDataUpdater
    {
        private static readonly ILog Log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders.AverageFieldDataUpdater");

        public override DataUpdaterEnum DataUpdaterType => DataUpdaterEnum.AverageAggregated;

        public override IFieldData GetSummarizedFieldData(ITimedData timedData, IFieldData currField, DateTime updateTime)
        {
            if (!(currField is IAggregatedFieldData ctsFieldData))
            {
                return null;
            }

            string tempFieldData = null;

            // The before-snapshot is taken only with debug logging on. Both lines are logged only
            // when the current value is negative.
            if (Log.IsDebugEnabled)
            {
                tempFieldData = currField.ToString();
            }

            IFieldData summarizedFieldData = ctsFieldData.CurrentState.GetStateSummary(ctsFieldData);
            if (Log.IsDebugEnabled)
            {

                if (currField.Value != null && (float) currField.Value < 0)
                {
                    Log.Debug($"GetSummarizedFieldData Before: timedData={timedData}, currField={tempFieldData}");
                    Log.Debug($"GetSummarizedFieldData After: timedData={timedData}, currField={currField}, updateTime={updateTime}");
                }
            }
            return summarizedFieldData;
        }

        protected override void AlignData(IAggregatedFieldData fieldData, object lastValue, DateTime updateTime)
        {
            // lastValue and updateTime go unused; alignment is a plain reset of the state's data.
            fieldData.CurrentState.ResetData(fieldData);
        }

        public override bool TryUpdate(ITimedData timedData, IFieldData currField, object updatedValue,
            DateTime updateTime, EventTypeEnum eventType)
        {
            if (!(currField is IAggregatedFieldData ctrFieldData))
                return false;

            string tempFieldData = null;

            if (Log.IsDebugEnabled)
            {
                tempFieldData = currField.ToString();
            }

            // This check runs before Update because it may clear the state or move LastUpdateTime
            // back, and Update's duration reads LastUpdateTime.
            ValidateTimeSyncError(updateTime, ctrFieldData);
            Update(timedData.StartTime, ctrFieldData, updatedValue, updateTime, eventType);
            if (Log.IsDebugEnabled)
            {

                if (currField.Value != null && (float)currField.Value < 0)
                {
                    Log.Debug($"Before: currField=" + tempFieldData);
                    Log.Debug($"After: currField={currField}, timedData={timedData}," +
                              $"updatedValue={updatedValue}, updateTime={updateTime}, eventType={eventType}");
                }
            }
            return true;
        }


        protected virtual void Update(DateTime recordStartTime, IAggregatedFieldData currField, object newValue,
            DateTime updateTime, EventTypeEnum eventType)
        {
            if (!UpdatePolicy.IsNeedUpdate(recordStartTime, currField, newValue, updateTime,
                eventType))
            {
                return;
            }

            // The duration comes from the last-duration state in effect before this event. The
            // switch to the state mapped from eventType happens only after the value is recorded.
            TimeSpan currentLastDuration = currField.CurrentLastDurationState.GetLastDuration(updateTime, currField.LastUpdateTime);

            currField.CurrentState.Update(currField, newValue, updateTime, currentLastDuration);
            currField.TransitionLastDurationState(CalcLastDurationState.ConnectionStateMap[eventType]);
        }

        protected override void ValidateTimeSyncError(DateTime updateTime, IAggregatedFieldData ctrFieldData)
        {
            // An update at or before the field's start time clears the state at that time and
            // skips the next check. Otherwise, an update older than the last one moves
            // LastUpdateTime back to it.
            if (updateTime <= ctrFieldData.StartTime)
            {
                ctrFieldData.CurrentState.Clear(ctrFieldData, updateTime);
                return;
            }

            if (updateTime < ctrFieldData.LastUpdateTime)
            {
                ctrFieldData.LastUpdateTime = updateTime;
            }
        }
    }
}

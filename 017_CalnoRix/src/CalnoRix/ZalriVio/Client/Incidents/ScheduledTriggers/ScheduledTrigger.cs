/*
 * Keeps one incident trigger firing on its schedule by driving a one-shot System.Threading.Timer
 * that is recreated after every run. StartScheduler tears down any current timer, asks the
 * trigger's schedule settings for the span until the next invocation, records the absolute time
 * and arms a new timer through TryScheduleTime, which caps spans of 50 or more whole days at a
 * 49-day hop. Each firing enters TimerCallback, which hands the trigger to the observer on a
 * background task once IsTimeReached holds, then stops for good when the schedule has ended and
 * otherwise calls StartScheduler again. Failed rescheduling is retried against the count kept in
 * NumOfFailedScheduleTrials, and a ScheduledNextInvocationDateTime of DateTime.MinValue marks the
 * trigger as unscheduled.
 */
using log4net;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using ZalriVio.Core.Communication;
using ZalriVio.Core.Communication.DataTypes.Rest;
using CalnoRix.ZalriVio.Stats;
using paCommon.Core.Factories;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Analysis.Resources;
using System.ServiceModel;
using ZalriVio.ConfigurationModels.Abstractions.Data.Enums;
using ZalriVio.PowerShell.Common.Utilities;
using CalnoRix.ZalriVio.Client.Common;
using System.Xml.Serialization;
using CalnoRix.ZalriVio.Client.Common.data;
// ReSharper disable InconsistentLogPropertyNaming

namespace CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers
{
    public class ScheduledTrigger
    {
        /// <summary>
        /// Whole-day count (TimeSpan.Days) above which a span is not armed directly;
        /// TryScheduleTime arms a 49-day timer instead and the next firing recalculates.
        /// </summary>
        private const int MAX_SCHEDULED_DAYS_LIMIT = 49;

        /// <summary>
        /// StartScheduler failures allowed before RetryScheduling gives up by throwing; the check
        /// uses &gt;=, so the loop throws once three failures are recorded.
        /// </summary>
        private const int MAX_FAILED_SCHEDULE_TRIALS = 3;

        #region Exceptions

        public class AlreadyScheduledException : Exception
        {
            public AlreadyScheduledException(string message) : base(message)
            {
            }
        }

        #endregion Exceptions

        #region Logger

        private static readonly ILog _logger = LogManager.GetLogger("ScheduledTriggersLogger");

        #endregion Logger

        #region fields

        /// <summary>
        /// Due time used for the intermediate hop when a span exceeds the day limit; it is public
        /// and static, so a change here affects every instance.
        /// </summary>
        public static TimeSpan MaximumMilisecondsInitializeAllowed = TimeSpan.FromDays(MAX_SCHEDULED_DAYS_LIMIT);

        // ReSharper disable once InconsistentNaming
        private static ManualResetEvent manualResetEvent = new ManualResetEvent(false);

        /// <summary>
        /// Consecutive failures to arm the timer; StartScheduler increments it when no next time
        /// can be calculated or an exception is thrown, and resets it to zero once a timer is
        /// armed.
        /// </summary>
        public int NumOfFailedScheduleTrials;

        #endregion fields

        #region IScheduleTriggerProperties

        /// <summary>
        /// Schedule settings of the wrapped trigger, or null when there is no trigger or no
        /// settings; callers treat null as cannot schedule (StartScheduler), not reached
        /// (IsTimeReached) and ended (IsTriggerEnded).
        /// </summary>
        public IScheduleTriggerProperties Props => incidentTrigger?.TriggerScheduleSettings;

        #endregion IScheduleTriggerProperties

        public IncidentTrigger incidentTrigger { get; set; }

        /// <summary>
        /// The one-shot timer currently armed; replaced on every reschedule and given this instance
        /// as its state object.
        /// </summary>
        private Timer _scheduler { get; set; }
        private bool _isSchedulerDisposed { get; set; } = false;
        /// <summary>
        /// Holds ten minutes; used as the wait interval handed to the schedule calculation for
        /// non-new activations and as the upper bound StopScheduler waits for callbacks to finish.
        /// </summary>
        private TimeSpan MinIntervalThresholdSec { get; set; } = TimeSpan.FromMinutes(10);
        /// <summary>
        /// Tolerance window for IsScheduled: a recorded invocation time within three minutes of
        /// now, on either side, counts as not scheduled.
        /// </summary>
        private TimeSpan MaxGraceThresholdMinutes { get; set; } = TimeSpan.FromMinutes(3);
        public bool IsScheduled
        {
            get
            {
                // MinValue means nothing is recorded. Otherwise the trigger counts as scheduled
                // only when the recorded time is more than three minutes away from now in either
                // direction; e.g. a recorded 10:00 gives true at 09:50 (ten minutes ahead) or
                // 10:05 (five minutes past) and false at 09:58 or 10:02.
                if (ScheduledNextInvocationDateTime != DateTime.MinValue)
                {
                    var diff = ScheduledNextInvocationDateTime.Subtract(DateTime.Now);
                    if (diff > MaxGraceThresholdMinutes)
                        return true;
                    diff = DateTime.Now.Subtract(ScheduledNextInvocationDateTime);
                    if (diff > MaxGraceThresholdMinutes)
                        return true;
                }

                return false;
            }
        }

        public DateTime ScheduledNextInvocationDateTime { get; private set; }

        /// <summary>
        /// Guards writes to ScheduledNextInvocationDateTime; C# lock is re-entrant, so
        /// ResetNextInvocationTime can take it again when reached through TryScheduleTime inside
        /// StartScheduler's lock.
        /// </summary>
        private readonly object _locker;

        private TriggersObserver _triggerObserver { get; set; }

        public ScheduledTrigger(IncidentTrigger _incidentTrigger, TriggersObserver triggerObserver)
        {
            this.incidentTrigger = _incidentTrigger;
            _locker = new object();
            // MinValue is the unscheduled marker that IsScheduled and ResetNextInvocationTime rely
            // on.
            this.ScheduledNextInvocationDateTime = DateTime.MinValue;
            _triggerObserver = triggerObserver;
        }

        public bool StartScheduler(string sourceCall, bool newlyActivated = false)
        {
            var succeeded = true;
            try
            {
                // An active schedule is only logged and reported here; the call still disposes the
                // current timer and arms a new one below.
                if (IsScheduled)
                {
                    _logger.Warn(
                        $"[{incidentTrigger.TriggerID}][{incidentTrigger.TriggerName}] StartScheduler - This trigger was already scheduled for next invocation - next invocation time is: {ScheduledNextInvocationDateTime}, calling source method is: {sourceCall}\"");

                    var nextInvocationTime = ScheduledNextInvocationDateTime;
                    var stats = StatsController.GetController();
                    stats?.ReportEvent("ScheduledTriggerErrorStart", null, null,
                        new Tuple<string, object>[]
                        {
                            new("trigger_name", incidentTrigger?.TriggerName),
                            new("trigger_id", incidentTrigger?.TriggerID),
                            new("trigger_schedule_type",
                                incidentTrigger?.ConfigElement?.TriggerScheduleSettings?.ScheduleTypeEnum
                                    .Description()),
                            new("next_invocation_datetime", nextInvocationTime),
                            new("next_invocation_datetime_utc", nextInvocationTime.ToUniversalTime()),
                            new("num_failed_schedule_trials", NumOfFailedScheduleTrials),
                             new("source_method", sourceCall)
                        });
                }

                // Dispose(WaitHandle) signals the shared event when the old timer's callbacks have
                // finished; the wait is capped at three seconds, so a call made from
                // TimerCallback, where that callback is still running, moves on no later than the
                // cap.
                _scheduler?.Dispose(manualResetEvent);
                var invokedOnTime = manualResetEvent.WaitOne(TimeSpan.FromSeconds(3));
                _isSchedulerDisposed = true;

                lock (_locker)
                {
                    // Zero for a newly activated trigger, otherwise MinIntervalThresholdSec,
                    // passed as the final argument of the calculation.
                    var waitIntervalSec = newlyActivated ? TimeSpan.Zero : this.MinIntervalThresholdSec;
                    var now = DateTime.Now;
                    if (this.Props != null && this.Props.TryCalculateNextInvocationTime(out TimeSpan nextInvocationTime,
                            now, CultureInfo.CurrentCulture, waitIntervalSec))
                    {
                        // Uses the same captured now that the span was calculated from, so the
                        // recorded absolute time matches the timer's due time; e.g. now 08:00 with
                        // a span of 90 minutes records 09:30.
                        this.ScheduledNextInvocationDateTime = now.AddMilliseconds(nextInvocationTime.TotalMilliseconds);
                        // TryScheduleTime returns false for an ended trigger, and in that case the
                        // failure counter is left unchanged.
                        succeeded = TryScheduleTime(nextInvocationTime);
                        if (succeeded)
                            NumOfFailedScheduleTrials = 0;
                    }
                    else
                    {
                        succeeded = false;
                        // Counts toward the retry limit checked in RetryScheduling.
                        NumOfFailedScheduleTrials++;
                        _logger.Error($"[{incidentTrigger?.TriggerID}][{incidentTrigger?.TriggerName}]  StartScheduler - error in initializing the next invocation of the scheduled trigger");
                    }

                    _logger.Debug(
                        $"[{incidentTrigger?.TriggerID}][{incidentTrigger?.TriggerName}]  StartScheduler - next invocation time is = {ScheduledNextInvocationDateTime}, seconds = {ScheduledNextInvocationDateTime.Second}, milli-seconds = {ScheduledNextInvocationDateTime.Millisecond}");
                }
            }
            catch (Exception e)
            {
                // Exceptions are absorbed and turned into a false result, so TimerCallback's retry
                // loop sees a failure rather than an exception.
                succeeded = false;
                NumOfFailedScheduleTrials++;
                _logger.Error($"[{incidentTrigger?.TriggerID}][{incidentTrigger?.TriggerName}] StartScheduler - error {e}");

                var nextInvocationTime = ScheduledNextInvocationDateTime;
                var stats = StatsController.GetController();
                stats?.ReportEvent("ScheduledTriggerErrorStart", null, null,
                    new Tuple<string, object>[]
                    {
                        new("trigger_name", incidentTrigger?.TriggerName),
                        new("trigger_id", incidentTrigger?.TriggerID),
                        new("trigger_schedule_type",
                            incidentTrigger?.ConfigElement?.TriggerScheduleSettings?.ScheduleTypeEnum.Description()),
                        new("next_invocation_datetime", nextInvocationTime),
                        new("next_invocation_datetime_utc", nextInvocationTime.ToUniversalTime()),

                        new("num_failed_schedule_trials", NumOfFailedScheduleTrials),
                        new("source_method", sourceCall),
                        new("error", e)
                    });
            }

            return succeeded;
        }

        /// <summary>
        /// Runs on a thread-pool thread each time the one-shot timer fires; sender is the state
        /// object given to the Timer constructor, which TryScheduleTime sets to this instance.
        /// </summary>
        public void TimerCallback(object sender)
        {
            var succeeded = true;
            try
            {
                var methodName = System.Reflection.MethodBase.GetCurrentMethod()?.Name;
                // Any other state object is reported, with trigger details when it is an
                // IncidentTrigger, and the callback returns without rescheduling.
                if (!(sender is ScheduledTrigger scheduledTrigger))
                {
                    var errorMessage = "TimerCallback - trigger is null, cast failed";
                    _logger.Error(errorMessage);
                    if (sender is IncidentTrigger trigger)
                    {
                        StatsController.GetController()?.ReportEvent("ScheduledTriggerTimerCallbackCastFailError", null, null,
                            new Tuple<string, object>[]
                            {
                                new("trigger_name", trigger.TriggerName),
                                new("trigger_id", trigger.TriggerID),
                                new("error", errorMessage)
                            });
                    }
                    else
                    {
                        StatsController.GetController()?.ReportEvent("ScheduledTriggerTimerCallbackCastFailError", null, null,
                            new Tuple<string, object>[]
                            {
                                new("error", errorMessage)
                            });
                    }

                    return;
                }

                var triggerName = scheduledTrigger.incidentTrigger.TriggerName;
                var triggerId = scheduledTrigger.incidentTrigger.TriggerID;
                _logger.Debug($"[{triggerId}][{triggerName}] TimerCallback - start");

                // Reached means now is at or past StartTime minus MinimumDurationTime, so a run
                // can begin slightly before the scheduled start.
                if (scheduledTrigger.IsTimeReached())
                {
                    // trigger is almost due, note that timer callback may have occurred prior to trigger schedule time
                    _logger.Debug($"[{triggerId}][{triggerName}] TimerCallback - in IsTimeReached, call ObserveRecordsByTable");
                    _logger.Info($"[{triggerId}][{triggerName}] Scheduled trigger has started");
                    // The observer runs on its own task and is not awaited, so the stop or
                    // reschedule below proceeds while it works.
                    var task = Task.Run(() => _triggerObserver?.ObserveRecordsByTableForScheduled(scheduledTrigger.incidentTrigger));
                    // IsTriggerEnded also clears the recorded invocation time when it returns
                    // true.
                    if (scheduledTrigger.IsTriggerEnded())
                    {
                        _logger.Debug($"[{triggerId}][{triggerName}] TimerCallback - In IsTriggerEnded");
                        scheduledTrigger.StopScheduler(methodName);
                    }
                    else
                    {
                        succeeded = scheduledTrigger.StartScheduler(methodName);
                    }
                }
                else
                {
                    // An early firing, including a 49-day intermediate hop, only recalculates and
                    // re-arms the timer.
                    succeeded = scheduledTrigger.StartScheduler(methodName);
                }

                // The exception this throws after too many failures lands in the catch below,
                // where it is logged and reported.
                RetryScheduling(succeeded, scheduledTrigger, triggerId, triggerName, methodName);
                _logger.Debug($"[{triggerId}][{triggerName}] TimerCallback - end");
            }
            catch (Exception e)
            {
                _logger.Error($"TimerCallback - error {e}");
                if (sender is ScheduledTrigger trigger)
                {
                    var incidentTriggerConfig = trigger.incidentTrigger.ConfigElement;
                    var nextInvocationTime = trigger.ScheduledNextInvocationDateTime;
                    var stats = StatsController.GetController();
                    stats?.ReportEvent("ScheduledTriggerTimerCallbackError", null, null,
                        new Tuple<string, object>[]
                        {
                            new("trigger_name", trigger.incidentTrigger.TriggerName),
                            new("trigger_id", trigger.incidentTrigger.TriggerID),
                            new("trigger_schedule_type",
                                incidentTriggerConfig.TriggerScheduleSettings.ScheduleTypeEnum.Description()),
                            new("next_invocation_datetime", nextInvocationTime),
                            new("next_invocation_datetime_utc", nextInvocationTime.ToUniversalTime()),
                            new("error", e)
                        });
                }
            }
        }

        /// <summary>
        /// Loops while scheduling has failed and IsScheduled is false, calling StartScheduler again
        /// each round; it exits once a call succeeds or a time far enough from now is recorded, and
        /// throws once the failure counter reaches MAX_FAILED_SCHEDULE_TRIALS.
        /// </summary>
        private void RetryScheduling(bool succeeded, ScheduledTrigger scheduledTrigger, string triggerId,
            string triggerName, string methodName)
        {
            while (!succeeded && !scheduledTrigger.IsScheduled)
            {
                _logger.Error($"[{triggerId}][{triggerName}] RetryScheduling - failed to start scheduler");
                if (scheduledTrigger.NumOfFailedScheduleTrials >= MAX_FAILED_SCHEDULE_TRIALS)
                {
                    throw new Exception($"[{triggerId}][{triggerName}] Reached maximum number of trials to start scheduler");
                }
                succeeded = scheduledTrigger.StartScheduler(methodName);
            }
        }

        /// <summary>
        /// Arms the new timer for span unless the schedule has ended; the ended check runs only
        /// when the span is within the day limit.
        /// </summary>
        private bool TryScheduleTime(TimeSpan span)
        {
            var isSucceeded = true;
            // Example: a span of 60 days has Days = 60 > 49, so the timer is armed for 49 days
            // while ScheduledNextInvocationDateTime still holds the 60-day target, and the early
            // firing then recalculates.
            if (IsMaxNumOfScheduleryReached(span))
            {
                _logger.Debug($"[{this.incidentTrigger.TriggerID}][{this.incidentTrigger.TriggerName}]  TryScheduleTime - max timespan of {MAX_SCHEDULED_DAYS_LIMIT} days was reached");
                this._scheduler = new Timer(TimerCallback, this, MaximumMilisecondsInitializeAllowed, Timeout.InfiniteTimeSpan);
                _isSchedulerDisposed = false;
            }
            else if (IsTriggerEnded())
            {
                _logger.Debug($"[{this.incidentTrigger.TriggerID}][{this.incidentTrigger.TriggerName}]  TryScheduleTime - trigger has ended");
                // Returns false without arming a timer; IsTriggerEnded has already reset the
                // recorded time.
                isSucceeded = false;
            }
            else
            {
#pragma warning disable IDE0071
                _logger.Debug($"[{this.incidentTrigger.TriggerID}][{this.incidentTrigger.TriggerName}]  TryScheduleTime - run scheduler in {span.TotalSeconds:0.###} seconds, {span.TotalMilliseconds} milli-seconds");
#pragma warning restore IDE0071
                this._scheduler = new Timer(TimerCallback, this, span, Timeout.InfiniteTimeSpan);
                _isSchedulerDisposed = false;
            }

            return isSucceeded;
        }

        /// <summary>
        /// Stops and disposes the timer, then clears the recorded time; it does nothing when no
        /// timer exists or the timer is already marked disposed.
        /// </summary>
        public void StopScheduler(string sourceCall)
        {
            try
            {
                if (_isSchedulerDisposed || _scheduler == null)
                {
                    _logger.Debug($"[{incidentTrigger.TriggerID}][{incidentTrigger.TriggerName}]  StopScheduler - scheduler is null");
                    return;
                }

                // Change(Infinite, Infinite) prevents any further firing before disposal.
                bool disposeSucceeded = _scheduler.Change(Timeout.Infinite, Timeout.Infinite);
                _logger.Debug($"[{incidentTrigger.TriggerID}][{incidentTrigger.TriggerName}]  StopScheduler - dispose scheduler");
                _scheduler?.Dispose(manualResetEvent);
                // Waits up to MinIntervalThresholdSec, ten minutes, on the shared event that
                // Dispose signals.
                bool invokedOnTime = manualResetEvent.WaitOne(MinIntervalThresholdSec);
                _isSchedulerDisposed = true;
                ResetNextInvocationTime();
            }
            catch (Exception e)
            {
                _logger.Error($"[{incidentTrigger.TriggerID}][{incidentTrigger.TriggerName}] StopScheduler - error {e}");

                var nextInvocationTime = ScheduledNextInvocationDateTime;
                var stats = StatsController.GetController();
                stats?.ReportEvent("ScheduledTriggerErrorStop", null, null,
                    new Tuple<string, object>[]
                    {
                        new("trigger_name", incidentTrigger?.TriggerName),
                        new("trigger_id", incidentTrigger?.TriggerID),
                        new("trigger_schedule_type",
                            incidentTrigger?.ConfigElement?.TriggerScheduleSettings?.ScheduleTypeEnum.Description()),
                        new("next_invocation_datetime", nextInvocationTime),
                        new("next_invocation_datetime_utc", nextInvocationTime.ToUniversalTime()),
                        new("source_method", sourceCall),
                        new("error", e)
                    });
            }

        }

        private bool IsMaxNumOfScheduleryReached(TimeSpan span)
        {
            // Compares whole days only: 49 days 23 hours gives Days = 49 and is not over the
            // limit, while 50 days is.
            return span.Days > MAX_SCHEDULED_DAYS_LIMIT;
        }

        internal bool IsTriggerEnded()
        {
            // Missing schedule settings count as ended.
            bool isTriggerEnded = Props?.IsTriggerEnded() ?? true;
            _logger.Debug($"[{this.incidentTrigger.TriggerID}][{this.incidentTrigger.TriggerName}]  IsTriggerEnded - trigger ended = {isTriggerEnded}");
            if (isTriggerEnded)
            {
                ResetNextInvocationTime();
            }

            return isTriggerEnded;
        }

        /// <summary>
        /// False when there are no schedule settings. Example: a StartTime of 12:00 and a
        /// MinimumDurationTime of 5 minutes make this true from 11:55 on.
        /// </summary>
        public bool IsTimeReached()
        {
            var isReached = false;
            if (this.Props != null)
            {
                DateTime time = this.Props.StartTime.Subtract(this.Props.MinimumDurationTime);
                isReached = (DateTime.Now >= time);
                _logger.Debug($"[{this.incidentTrigger.TriggerID}][{this.incidentTrigger.TriggerName}]  IsTimeReached - {time} isReached= {isReached}");
            }

            return isReached;
        }

        /// <summary>
        /// Restores the unscheduled marker under the same lock StartScheduler holds while recording
        /// the time.
        /// </summary>
        private void ResetNextInvocationTime()
        {
            lock (_locker)
            {
                ScheduledNextInvocationDateTime = DateTime.MinValue;
            }
        }
    }
}

/*
 * Tracks the threshold state of one severity level for a counter as a state machine with the
 * states None, Pending and InStress. Each sample goes through Update with a value, which asks the
 * counter whether the configured threshold is crossed, and then through Update with a flag, which
 * moves between states. When a crossing has a positive DurationInSeconds, the state first becomes
 * Pending and the counter's record is asked to schedule a delayed re-evaluation. Once the crossing
 * has lasted that long, the state becomes InStress and LoadValue takes the configured load. Any
 * sample that does not cross resets everything and cancels the scheduled re-evaluation.
 */
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client;
using System;
using System.Threading;

namespace CalnoRix.ZalriVio.Performance
{
    public class CounterThresholdInfo : ICounterThresholdInfo
    {
        private readonly eSeverityLevel _severityType;
        private ThresholdStatus _thresholdStatus;
        private DateTime _crossTimestamp;
        private Int32 _loadValue;
        /// <summary>
        /// Duration the current pending countdown was scheduled with, or zero when not pending. It
        /// is compared with the config so that a longer configured duration restarts the countdown.
        /// </summary>
        private Int32 _pendingDurationSec;
        /// <summary>
        /// Threshold from the config on the last crossing sample.
        /// </summary>
        private double _crossedValue;
        private string _settingsLocation;
        private double _valueWhenCrossed;

        /// <summary>
        /// Cancels the delayed re-evaluation for the current Pending state. It is null when none is
        /// scheduled.
        /// </summary>
        private CancellationTokenSource _pendingThresholdStress;

        public CounterThresholdInfo(eSeverityLevel sevType)
        {
            _severityType = sevType;
        }

        public eSeverityLevel SeverityType => _severityType;

        public ThresholdStatus ThresholdStatus { get => _thresholdStatus; private set => _thresholdStatus = value; }

        public DateTime CrossTimestamp { get => _crossTimestamp; private set => _crossTimestamp = value; }

        public int LoadValue { get => _loadValue; private set => _loadValue = value; }

        public double CrossedValue => _crossedValue;

        public string SettingsLocation { get => _settingsLocation; private set => _settingsLocation = value; }

        public double ValueWhenCrossed { get => _valueWhenCrossed; private set => _valueWhenCrossed = value; }

        /// <summary>
        /// Returns to None. It cancels a scheduled re-evaluation only when Pending, then clears
        /// load, pending duration, timestamp and settings location. CrossedValue and
        /// ValueWhenCrossed keep their last values.
        /// </summary>
        public void Reset()
        {
            LoadValue = 0;
            if (ThresholdStatus == ThresholdStatus.Pending)
            {
                DismmissRevisitRequest();
            }
            ThresholdStatus = ThresholdStatus.None;
            _pendingDurationSec = 0;
            CrossTimestamp = DateTime.MinValue;
            SettingsLocation = "";
            SettingsLocation = "";
        }

        /// <summary>
        /// A null config or a disabled config counts as not crossed, which resets any state other
        /// than None.
        /// </summary>
        public void Update(PerfCounter counter, CounterThresholdDescriptor config, double value, string definedOn)
        {
            double crossingValue = 0;
            bool crossed = false;

            if (config != null)
            {
                if (config.Enabled)
                {
                    crossed = counter.IsValueCrossedThreshold(value, config.Threshold, this.SeverityType);
                    if (crossed)
                    {
                        crossingValue = config.Threshold;
                    }
                }
            }
            if (crossed)
            {
                if (this.ThresholdStatus != ThresholdStatus.None)
                {
                    //verify that the existing threshold is valid
                    if (!counter.IsValueCrossedThreshold(value, config.Threshold, this.SeverityType))
                    {
                        //not valid - need to start over
                        Reset();
                    }
                }
            }
            if (crossed)
            {
                //remember the threshold value to see if user changed it
                _crossedValue = crossingValue;

                //remember what we saw when reporting
                ValueWhenCrossed = value;
            }

            Update(counter, config, crossed, definedOn);
        }

        /// <summary>
        /// Drives the state changes. A sample that does not cross resets any active state. Every
        /// crossing sample records definedOn as SettingsLocation.
        /// </summary>
        public void Update(PerfCounter counter, CounterThresholdDescriptor config, bool crossed, string definedOn)
        {
            if (!crossed)
            {
                if (this.ThresholdStatus != ThresholdStatus.None)
                {
                    Reset();
                }
                return;
            }

            SettingsLocation = definedOn;

            switch (ThresholdStatus)
            {
                // pending - verify duration
                case ThresholdStatus.Pending:
                    {
                        DateTime now = DateTime.Now;
                        // The elapsed time is measured from the first crossing sample. With
                        // DurationInSeconds 60 and a crossing at 10:00:00, a sample at 10:00:45
                        // stays Pending, and a sample at 10:01:00 or later enters InStress.
                        TimeSpan pending = now.Subtract(this.CrossTimestamp);
                        double pendingSec = pending.TotalSeconds;
                        
                        // enough time has passed - in stress
                        if (pendingSec >= config.DurationInSeconds)
                        {
                            EmbraceStress(config, definedOn);
                            DismmissRevisitRequest();
                        }
                        else
                        if (config.DurationInSeconds > _pendingDurationSec)
                        {
                            DismmissRevisitRequest();
                            PendingThreshold(counter, config, definedOn);
                        }
                        break;
                    }

                // LoadValue is refreshed from the config on every InStress sample.
                case ThresholdStatus.InStress:
                    {
                        DateTime now = DateTime.Now;
                        TimeSpan pending = now.Subtract(this.CrossTimestamp);
                        double pendingSec = pending.TotalSeconds;
                        
                        // A duration raised above the elapsed time schedules a new countdown.
                        // EmbraceStress still runs next, so the state stays InStress with a
                        // pending duration of zero.
                        if (pendingSec < config.DurationInSeconds)
                        {
                            PendingThreshold(counter, config, definedOn);
                        }
                        EmbraceStress(config, definedOn);
                    }
                    break;

                default:
                    // CrossTimestamp is set only when leaving None, so Pending and InStress both
                    // measure from here.
                    this.CrossTimestamp = DateTime.Now;
                    //embrace stress right away in case of 0 seconds
                    if (config.DurationInSeconds <= 0)
                    {
                        EmbraceStress(config, definedOn);
                        break;
                    }
                    PendingThreshold(counter, config, definedOn);
                    break;
            }
        }

        private void PendingThreshold(PerfCounter counter, CounterThresholdDescriptor config, string definedOn)
        {
            ThresholdStatus = ThresholdStatus.Pending;

            _pendingDurationSec = config.DurationInSeconds;

            SettingsLocation = definedOn;

            StartPendingCountdown(counter);
        }

        private void EmbraceStress(CounterThresholdDescriptor config, string definedOn)
        {
            ThresholdStatus = ThresholdStatus.InStress;
            LoadValue = config.LoadValue;
            _pendingDurationSec = 0;
            SettingsLocation = definedOn;
        }

        /// <summary>
        /// Cancels any earlier countdown before creating a new token source, so older scheduled
        /// re-evaluations see a cancelled token. If counter.Record is null, nothing is scheduled,
        /// but the state still stays Pending.
        /// </summary>
        private void StartPendingCountdown(PerfCounter counter)
        {
            // if one thread is running. stop it.
            _pendingThresholdStress?.Cancel();

            // now create a new cancellation token for a new thread.
            _pendingThresholdStress = new CancellationTokenSource();

            // fire the next thread with the required detaills
            counter.Record?.DelayStressCalculation(counter, System.TimeSpan.FromSeconds(_pendingDurationSec), _pendingThresholdStress.Token);

        }

        /// <summary>
        /// Setting the source to null after cancelling makes a repeated call do nothing.
        /// </summary>
        public void DismmissRevisitRequest()
        {
            _pendingThresholdStress?.Cancel();
            _pendingThresholdStress = null;
        }
    }
}

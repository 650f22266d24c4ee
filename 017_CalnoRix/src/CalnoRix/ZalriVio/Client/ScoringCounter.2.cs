/*
 * Presents the worst of many scoring levels as one status counter. A dictionary keeps a tally of
 * how many sources sit at each eScoringValue. Update moves one tally from an old level to a new
 * one, then sets the counter's value to the highest level with a positive tally, in the order
 * High, Mid, Low, NA, ERR. SeverityLevel maps that value to Critical, Warning, Good or None. Init
 * builds the paint style and stress descriptor and seeds one NA tally, while several base hooks
 * are overridden to do nothing.
 */
using System;
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using CalnoRix.Common;
using CalnoRix.Common.Serialization;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Client
{
    public class ScoringCounter : PerfCounter
    {
        /// <summary>
        /// Holds one entry for every eScoringValue from construction on, so indexing by any defined
        /// level never throws KeyNotFoundException.
        /// </summary>
        private Dictionary<eScoringValue, int> CounterScoring;
        /// <summary>
        /// Null until Init runs; GetCounterStressDescriptor returns it as it is.
        /// </summary>
        private CounterStressDescriptor m_counterStressDescriptor;

        public ScoringCounter() : base()
        {
            CounterScoring = new Dictionary<eScoringValue, int>();
            var scoringArr = Enum.GetValues(typeof(eScoringValue));
            foreach (eScoringValue scoringValue in scoringArr)
            {
                CounterScoring[scoringValue] = 0;
            }
        }

        #region initialization
        public override void Init(ZalriVioFieldDescriptor fieldDescriptor, RecordCacheCreationContext context, CounterUpdateBehavior behavior)
        {
            base.Init(fieldDescriptor, context, behavior);
            InitCounterPaintStyle();
        }
        
        /// <summary>
        /// This funcion Inits a paintstyle for ScoringCounter - use the relevant paintstyle as defined by ICounter
        /// </summary>
        private void InitCounterPaintStyle()
        {
            // Displays the counter as a status, with both scale ends at Critical severity and
            // formatting through the scoring formatter.
            __paintStyle = new CounterPaintStyle
            {
                CounterName = this.CounterName,
                DisplayBy = CounterProperties.XmlCSerializable,
                DisplayType = eCounterDisplayType.eCounterDisplayStatus,
                MaxScale = (ushort) eSeverityLevel.Critical,
                MinScale = (ushort) eSeverityLevel.Critical,
                FormatterName = CounterFormmaterName.ScoringCounterFormatter,
            };
            
            // Thresholds of 2 and 1 are given, but both are disabled.
            m_counterStressDescriptor = new CounterStressDescriptor()
            {
                CounterName = this.CounterName,
                SeverityBy = CounterProperties.XmlCSerializable,
                HighValue = new CounterThresholdDescriptor()
                {
                    Enabled = false,
                    Threshold = 2
                },
                MidValue = new CounterThresholdDescriptor()
                {
                    Enabled = false,
                    Threshold = 1
                }
            };

            UpdateValue(0f);
            // Seeds one NA tally, so GetScoringValue returns NA until an Update adds a higher
            // level.
            CounterScoring[eScoringValue.NA] += 1;
        }
        #endregion
        
        #region overrides

        protected override CounterStressDescriptor GetCounterStressDescriptor(out bool isInherited, out paTreeContainerEntityRecord definedOn)
        {
            // Reports the descriptor as defined on this counter itself, not inherited from any
            // container.
            isInherited = false;
            definedOn = null;
            return m_counterStressDescriptor;
        }

        #endregion
        #region IPerfCounter

        public override eSeverityLevel SeverityLevel
        {
            get
            {
                // Compares the stored value with each level cast to float. High maps to Critical,
                // Mid to Warning and Low to Good, while NA, ERR and any other value give None.
                if (fCurrentValue == (float)eScoringValue.High)
                {
                    return eSeverityLevel.Critical;
                }

                if (fCurrentValue == (float) eScoringValue.Mid)
                {
                    return eSeverityLevel.Warning;
                }

                if (fCurrentValue == (float) eScoringValue.Low)
                {
                    return eSeverityLevel.Good;
                }

                if (fCurrentValue == (float) eScoringValue.NA || fCurrentValue == (float) eScoringValue.ERR)
                {
                    return eSeverityLevel.None;
                }
                
                else
                    return eSeverityLevel.None;
            }
            // Assignments are ignored; severity comes only from the current value.
            set
            {
            }
        }

        /// <summary>
        /// Updates and Calculates the value of the counter.
        /// The new value is set for the counter and the function returns 'true'.
        /// </summary>
        /// <param name="perfCounter">The perfCounter provided ot update the value</param>
        /// <param name="oldLevel">The old severity level</param>
        /// <param name="newLevel">The new severity level</param>
        public bool Update(PerfCounter perfCounter, eScoringValue oldLevel, eScoringValue newLevel)
        {
            // Unlike Calculate, the old level is decremented without a floor, so an oldLevel that
            // was never counted goes negative. Example: with tallies High 0, Mid 1, Low 2,
            // Update(Mid, High) gives High 1 and the value High. A later Update(High, Low) leaves
            // High 0, Mid 0, Low 3 and the value Low.
            CounterScoring[oldLevel] -= 1;
            CounterScoring[newLevel] += 1;
            if (CounterScoring[eScoringValue.High] > 0)
            {
                UpdateValue((float)eScoringValue.High);
            }
            else if (CounterScoring[eScoringValue.Mid] > 0)
            {
                UpdateValue((float) eScoringValue.Mid);
            }
            else if (CounterScoring[eScoringValue.Low] > 0)
            {
                UpdateValue((float) eScoringValue.Low);
            }
            else if (CounterScoring[eScoringValue.NA] > 0)
            {
                UpdateValue((float) eScoringValue.NA);
            }
            else if (CounterScoring[eScoringValue.ERR] > 0)
            {
                UpdateValue((float) eScoringValue.ERR);
            }
            else
            {
                // When no tally is positive, the counter falls back to NA instead of keeping its
                // previous value.
                UpdateValue((float) eScoringValue.NA);
            }
            // Always returns true, so a caller cannot tell whether the value changed.
            return true;
        }
        
        /// <summary>
        /// Gets the current scoring value of the counter.
        /// Shouldn't be used outside of the source file
        /// </summary>
        public eScoringValue GetScoringValue()
        {
            // Uses the same priority order as Update but only reads the tallies, changing neither
            // them nor the counter's value.
            if (CounterScoring[eScoringValue.High] > 0)
            {
                return eScoringValue.High;
            }

            if (CounterScoring[eScoringValue.Mid] > 0)
            {
                return eScoringValue.Mid;
            }
            if (CounterScoring[eScoringValue.Low] > 0)
            {
                return eScoringValue.Low;
            }
            if (CounterScoring[eScoringValue.NA] > 0)
            {
                return eScoringValue.NA;
            }
            if (CounterScoring[eScoringValue.ERR] > 0)
            {
                return eScoringValue.ERR;
            }

            return eScoringValue.NA;
        }
        
        /// <summary>
        /// DEPRECATED
        /// </summary>
        public float Calculate(PerfCounter perfCounter, eScoringValue oldLevel, eScoringValue newLevel)
        {
            // Unlike Update, a tally stops at zero here. The result is returned instead of being
            // passed to UpdateValue, and 0 comes back when no tally is positive.
            if (CounterScoring[oldLevel] > 0)
            {
                CounterScoring[oldLevel] -= 1;
            }
            CounterScoring[newLevel] += 1;
            if (CounterScoring[eScoringValue.High] > 0)
            {
                return (float)eScoringValue.High;
            }

            if (CounterScoring[eScoringValue.Mid] > 0)
            {
                return (float)eScoringValue.Mid;
            }
            if (CounterScoring[eScoringValue.Low] > 0)
            {
                return (float)eScoringValue.Low;
            }
            if (CounterScoring[eScoringValue.NA] > 0)
            {
                return (float)eScoringValue.NA;
            }
            if (CounterScoring[eScoringValue.ERR] > 0)
            {
                return (float)eScoringValue.ERR;
            }

            return 0;            
        }
        
        /// <summary>
        /// A function to get the value of the counter as a string
        /// </summary>
        /// <param name="scoringValue">The value to get the counter in string representation</param>
        /// <returns>The counter value as a string</returns>
        public static string GetScoringStr(eScoringValue scoringValue)
        {
            // Any value outside the five named levels, such as a cast integer, maps to "None".
            switch (scoringValue)
            {
                case eScoringValue.ERR:
                    return "ERR";
                case eScoringValue.NA:
                    return "NA";
                case eScoringValue.Low:
                    return "Low";
                case eScoringValue.Mid:
                    return "Mid";
                case eScoringValue.High:
                    return "High";
                default:
                    return "None";
            }
        }

        #endregion

        #region IPerfCounter members

        /// <summary>
        /// Left empty, so this counter adds no handling when its severity changes.
        /// </summary>
        protected override void NotifySeverityChanged(CounterSeverityChangedEventArgs e)
        {
        }

        /// <summary>
        /// Empty, so value updates trigger no extra work in this counter.
        /// </summary>
        protected override void OnUpdateValue()
        {
            // Ignore           
        }

        public override StressedCounterInfo GetCounterThresholdInfo()
        {
            // No threshold info is offered, in line with the disabled thresholds in the stress
            // descriptor.
            return null;
        }

        protected override void ResetTag()
        {
            Tag = null;
        }

        #endregion

        #region paint support

        // No paint support for this type of counter

        #endregion
        
    }
}

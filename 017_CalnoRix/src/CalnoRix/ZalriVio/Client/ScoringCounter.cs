/*
 * Combines many scoring levels into one counter. A tally per eScoringValue records how many
 * entries sit at each level, and the counter shows the worst level present, ranked High, Mid, Low,
 * NA, ERR. Init builds the paint style and a stress descriptor with both thresholds disabled, sets
 * the value and registers one NA entry. Update moves one entry between levels and stores the
 * result through UpdateValue, while Calculate makes the same move and only returns the result.
 * SeverityLevel reads the stored value back and maps it to a severity.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Auditing;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Serialization;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.StressLevel;

#endregion

namespace CalnoRix.ZalriVio.Client
{
    #region ScoringCounter, Calnorix.CU

    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class ScoringCounter : PerfCounter
    {
        /// <summary>
        /// Count of entries at each eScoringValue. The constructor sets every enum member to zero,
        /// so the indexer reads in Update, Calculate and GetScoringValue find a key for any defined
        /// level.
        /// </summary>
        private readonly Dictionary<eScoringValue, int> __dScoringStatues;
        /// <summary>
        /// Built in InitializePaintStyle and returned by GetCounterStressDescriptor; it is null
        /// until Init has run.
        /// </summary>
        private CounterStressDescriptor __counterStressDescriptor;
        #region CTR

        public ScoringCounter()
            : base()
        {
            __dScoringStatues = new Dictionary<eScoringValue, int>();
            foreach (eScoringValue scoringValue in Enum.GetValues(typeof(eScoringValue)))
            {
                __dScoringStatues[scoringValue] = 0;
            }
        }

        #endregion

        #region Public Methods
        
        public override void Init(ZalriVioFieldDescriptor fieldDescriptor, RecordCacheCreationContext context, CounterUpdateBehavior behavior)
        {            
            base.Init(fieldDescriptor, context, behavior);

            InitializePaintStyle();
        }

        private void InitializePaintStyle()
        {
           
                __paintStyle = new CounterPaintStyle
                {
                    CounterName = CounterName,
                    DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.FormattedValue,
                    DisplayType = eCounterDisplayType.Both,
                    MaxScale = 3,
                    MinScale = 3,
                    FormatterName = CounterFormmaterName.ScoringCounterFormatter
                };

           
                __counterStressDescriptor = new CounterStressDescriptor
                {
                    CounterName = CounterName,
                    SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.FormattedValue,
                    HighValue = new CounterThresholdDescriptor { Enabled = false, Threshold = 2 }, 
                    MidValue = new CounterThresholdDescriptor() { Enabled = false, Threshold = 1 }
                };

            // Starts the tally with one NA entry. A first Update(c, NA, Mid) then lowers NA to 0,
            // raises Mid to 1 and sets the value to Mid.
            UpdateValue(0);
            __dScoringStatues[eScoringValue.NA]++;
        }
        /// <summary>
        /// Always reports the counter's own descriptor as not inherited and defined on no container
        /// record.
        /// </summary>
        protected override CounterStressDescriptor GetCounterStressDescriptor(out bool isInherited,
         out paTreeContainerEntityRecord definedOn)
        {
            isInherited = false;
            definedOn = null;
            return __counterStressDescriptor;
        }

        /// <summary>
        /// Maps the stored float back to a severity by exact comparison with each level's numeric
        /// value: High gives Red, Mid gives Yellow, Low gives Green, and NA, ERR or any other value
        /// gives None. The setter discards assignments, so severity follows only the value.
        /// </summary>
        public override eSeverityLevel SeverityLevel
        {
            get
            {
                if (this.fCurrentValue == (float)eScoringValue.High)
                {
                    return eSeverityLevel.Red;
                }
                if (this.fCurrentValue == (float)eScoringValue.Mid)
                {
                    return eSeverityLevel.Yellow;
                }
                if (this.fCurrentValue == (float)eScoringValue.Low)
                {
                    return eSeverityLevel.Green;
                }
                if (this.fCurrentValue == (float)eScoringValue.NA)
                {
                    return eSeverityLevel.None;
                }
                if (this.fCurrentValue == (float)eScoringValue.ERR)
                {
                    return eSeverityLevel.None;
                }

                return eSeverityLevel.None;
            }
            set
            {
            }
        }

        /// <summary>
        /// Moves one entry from oldLevel to newLevel and stores the worst level still counted; with
        /// no entries at all it stores NA. oldLevel is decremented without a check, so it must name
        /// a level the entry really held. Example: with High at 1 and Low at 2, Update(c, High,
        /// Low) leaves Low at 3 and stores Low. The method always returns true.
        /// </summary>
        public bool Update(PerfCounter perfCounter, eScoringValue oldLevel, eScoringValue newLevel)
        {
            __dScoringStatues[oldLevel]--;
            __dScoringStatues[newLevel]++;

            if (__dScoringStatues[eScoringValue.High] > 0)
            {
                UpdateValue((float)eScoringValue.High);
            }
            else if (__dScoringStatues[eScoringValue.Mid] > 0)
            {
                UpdateValue((float)eScoringValue.Mid);
            }
            else if (__dScoringStatues[eScoringValue.Low] > 0)
            {
                UpdateValue((float) eScoringValue.Low);
            }
            else if (__dScoringStatues[eScoringValue.NA] > 0)
            {
                UpdateValue((float)eScoringValue.NA);
            }
            else if (__dScoringStatues[eScoringValue.ERR] > 0)
            {
                UpdateValue((float)eScoringValue.ERR);
            }
            else
            {
                UpdateValue((float)eScoringValue.NA);
            }

            return true;
        }

        /// <summary>
        /// Applies the same precedence as Update to the tallies without changing them, and falls
        /// back to NA when every count is zero.
        /// </summary>
        public eScoringValue GetScoringValue()
        {
            if (__dScoringStatues[eScoringValue.High] > 0)
            {
                return eScoringValue.High;
            }

            if (__dScoringStatues[eScoringValue.Mid] > 0)
            {
                return eScoringValue.Mid;
            }

            if (__dScoringStatues[eScoringValue.Low] > 0)
            {
                return eScoringValue.Low;
            }

            if (__dScoringStatues[eScoringValue.NA] > 0)
            {
                return eScoringValue.NA;
            }

            if (__dScoringStatues[eScoringValue.ERR] > 0)
            {
                return eScoringValue.ERR;
            }

            return eScoringValue.NA;
        }

        /// <summary>
        /// Makes the same move as Update with the same precedence, but lowers the old count only
        /// while it is above zero and returns the result instead of storing it. The tallies still
        /// change, so running both Update and Calculate for one transition counts it twice.
        /// </summary>
        public float Calculate(PerfCounter perfCounter, eScoringValue oldLevel, eScoringValue newLevel)
        {
            if (__dScoringStatues[oldLevel] > 0)
            {
                __dScoringStatues[oldLevel]--;
            }

            __dScoringStatues[newLevel]++;
            if (__dScoringStatues[eScoringValue.High] > 0)
            {
                return (float)eScoringValue.High;
            }
            if (__dScoringStatues[eScoringValue.Mid] > 0)
            {
                return (float)eScoringValue.Mid;
            }

            if (__dScoringStatues[eScoringValue.Low] > 0)
            {
                return (float)eScoringValue.Low;
            }

            if (__dScoringStatues[eScoringValue.NA] > 0)
            {
                return (float)eScoringValue.NA;
            }

            if (__dScoringStatues[eScoringValue.ERR] > 0)
            {
                return (float)eScoringValue.ERR;
            }
            
            return (float)eScoringValue.NA;
        }

        /// <summary>
        /// Any value outside the five named members yields "None".
        /// </summary>
        public static string GetScoringStr(eScoringValue scoringValue)
        {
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

        #region Protected Methods

        /// <summary>
        /// These two hooks are overridden with empty bodies, so the base class's behavior in them
        /// does not run for scoring counters.
        /// </summary>
        protected override void NotifySeverityChanged(CounterSeverityChangedEventArgs e)
        {
        }

        protected override void OnUpdateValue()
        {
        }

        #endregion

        public override StressedCounterInfo GetCounterThresholdInfo()
        {
            return null;
        }

        protected override void ResetTag()
        {
            Tag = null;
        }
    }

    #endregion ScoringCounter
}

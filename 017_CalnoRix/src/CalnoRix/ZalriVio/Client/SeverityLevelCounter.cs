/*
 * Shows a record's severity level as a counter value from 1 to 5, drawn as a simple horizontal
 * bar. Init and ResetForNewValue both run the base step first and then InitSeverityLevelCounter,
 * which rebuilds the paint style and a fixed stress descriptor and sets the value back to None.
 * Update turns a severity into its number and hands it to UpdateValue, and SeverityLevel groups
 * the stored value into Normal, Warning or Error. GetCounterThresholdInfo adds the threshold info
 * of the record's other stress-affecting counters to this counter's own.
 */
namespace CalnoRix.ZalriVio.Client
{
    using CalnoRix.ZalriVio.Schema;
    using CalnoRix.ZalriVio.Client.Records;
    using CalnoRix.ZalriVio.Performance;
    using System.Collections.Generic;

    public class SeverityLevelCounter:PerfCounter
    {
        /// <summary>
        /// Rebuilt by every InitSeverityLevelCounter call and handed out by
        /// GetCounterStressDescriptor, so a change made to it from outside lasts only until the
        /// next init or reset.
        /// </summary>
        protected CounterStressDescriptor stressDescriptor;

        public SeverityLevelCounter()
        {
        }

        public override void Init(ZalriVioFieldDescriptor fieldDescriptor, RecordCacheCreationContext context, CounterUpdateBehavior behavior)
        {
            base.Init(fieldDescriptor, context, behavior);
            InitSeverityLevelCounter();
        }

        internal override void ResetForNewValue(PerfData data)
        {
            base.ResetForNewValue(data);
            // A reset for a new value rebuilds the paint style and thresholds and drops the value
            // back to None.
            InitSeverityLevelCounter();
        }

        private void InitSeverityLevelCounter()
        {
            // create paint descriptor
            __paintStyle = new CounterPaintStyle();
            __paintStyle.CounterName = CounterName;
            // Displays the current value and formats it with the severity-level formatter instead
            // of as a plain number.
            __paintStyle.DisplayBy = global::ZalriVio.Common.Enums.CounterProperties.CurrentValue;
        
            __paintStyle.DisplayType = CalnoRix.ZalriVio.eCounterDisplayType.bar_horizontal_simple;
            __paintStyle.MaxScale = 5;
            __paintStyle.MinScale = 5;
            __paintStyle.FormatterName = CounterFormmaterName.SeverityLevelCounterFormatter;

            // Thresholds line up with the values from GetRecordSeverityLevelValue: 2 (Low) and
            // above is mid, 4 (High) and above is high.
            stressDescriptor = new CounterStressDescriptor()
            {
                CounterName = this.CounterName,
                SeverityBy = global::ZalriVio.Common.Enums.CounterProperties.CurrentValue              
            };
            stressDescriptor.HighValue = new CounterThresholdDescriptor(){Enabled = true, Threshold = 4};
            stressDescriptor.MidValue = new CounterThresholdDescriptor() { Enabled = true, Threshold = 2 };
            stressDescriptor.ErrStressLevel = global::ZalriVio.Common.Enums.CounterErrorStressLevel.HighStress;

            // Starts at None, which maps to 1, the bottom of the 1 to 5 bar.
            Update(CalnoRix.Common.eRecordSeverityLevel.None); //starting from start
            // Set after the Update call, so the counter's own MaxScale is 5 once initialization
            // finishes.
            this.MaxScale = 5;
        }

        /// <summary>
        /// Builds a CounterConfig with the same display type, scales and thresholds, mid 2 and high
        /// 4, that InitSeverityLevelCounter sets directly.
        /// </summary>
        private static CounterConfig ConstructCounterConfig()
        {
            return new CounterConfig()
            {
                DisplayValue = global::ZalriVio.Common.Enums.CounterProperties.CurrentValue,
                eType = CalnoRix.ZalriVio.eCounterDisplayType.bar_horizontal_simple,
                iMaxScale = 5,
                iMinScale = 5,
                SeverityHighValue = 4,
                SeverityMidValue = 2,
                SeverityValue = global::ZalriVio.Common.Enums.CounterProperties.CurrentValue,
                NumberFormat = ""
            };
        }

        /// <summary>
        /// Returns this counter's own descriptor and reports it as neither inherited nor defined on
        /// a container record, so callers get this counter's fixed thresholds.
        /// </summary>
        protected override CounterStressDescriptor GetCounterStressDescriptor(out bool isInherited, out paTreeContainerEntityRecord definedOn)
        {
            isInherited = false;
            definedOn = null;
            return stressDescriptor;
        }

        /// <summary>
        /// Returns whatever UpdateValue returns for the mapped number, for example 3 for Medium.
        /// </summary>
        public bool Update(CalnoRix.Common.eRecordSeverityLevel severity)
        {
            float value = GetRecordSeverityLevelValue(severity);
            return UpdateValue(value);
        }

        protected override void ResetTag()
        {
            this.Tag = null;
        }

        /// <summary>
        /// Maps None..Critical to 1..5; any other value falls back to 1, the same as None.
        /// </summary>
        private float GetRecordSeverityLevelValue(CalnoRix.Common.eRecordSeverityLevel severity)
        {
            switch (severity)
            {
                case CalnoRix.Common.eRecordSeverityLevel.None:
                    return 1;
                case CalnoRix.Common.eRecordSeverityLevel.Low:
                    return 2;
                case CalnoRix.Common.eRecordSeverityLevel.Medium:
                    return 3;
                case CalnoRix.Common.eRecordSeverityLevel.High:
                    return 4;
                case CalnoRix.Common.eRecordSeverityLevel.Critical:
                    return 5;
            }
            return 1;
        }

        /// <summary>
        /// Gives display text for a level; like the numeric mapping, any unlisted value falls back
        /// to None.
        /// </summary>
        public static string GetRecordSeverityLevelStr(CalnoRix.Common.eRecordSeverityLevel eRecordSeverityLevel)
        {
            switch (eRecordSeverityLevel)
            {
                case CalnoRix.Common.eRecordSeverityLevel.None:
                    return "None";
                case CalnoRix.Common.eRecordSeverityLevel.Low:
                    return "Low";
                case CalnoRix.Common.eRecordSeverityLevel.Medium:
                    return "Medium";
                case CalnoRix.Common.eRecordSeverityLevel.High:
                    return "High";
                case CalnoRix.Common.eRecordSeverityLevel.Critical:
                    return "Critical";
            }

            return "None";
        }
       
        public override CalnoRix.Common.eSeverityLevel SeverityLevel
        {
            get
            {
                // The stored number is cast straight to eRecordSeverityLevel, so the case that
                // matches depends on that enum's underlying values.
                switch ((CalnoRix.Common.eRecordSeverityLevel)this.fCurrentValue)
                {
                    case CalnoRix.Common.eRecordSeverityLevel.None:
                        return CalnoRix.Common.eSeverityLevel.Normal;

                    case CalnoRix.Common.eRecordSeverityLevel.Low:
                    case CalnoRix.Common.eRecordSeverityLevel.Medium:
                        return CalnoRix.Common.eSeverityLevel.Warning;
                    
                    case CalnoRix.Common.eRecordSeverityLevel.High:
                    case CalnoRix.Common.eRecordSeverityLevel.Critical:
                        return CalnoRix.Common.eSeverityLevel.Error;
                }

                // Values outside the listed cases give None rather than Normal.
                return CalnoRix.Common.eSeverityLevel.None;
            }
        }

        /// <summary>
        /// Hook method which handles severity changed event
        /// </summary>
        /// <param name="e"></param>
        protected override void NotifySeverityChanged(CounterSeverityChangedEventArgs e)
        { 
        }

        public override StressedCounterInfo GetCounterThresholdInfo()
        { 
            // A null from the base means there is no threshold info, and null is passed on without
            // building the list.
            StressedCounterInfo countThreshInfo = base.GetCounterThresholdInfo();

            if (countThreshInfo == null)
            {
                return null;
            }

            countThreshInfo.CountersForThreshhold = BuildCountersThreshold();
			return countThreshInfo;
        }

        /// <summary>
        /// Collects threshold info from the record's other counters that report more info and
        /// affect general stress, dropping null results; with no record it returns an empty list
        /// rather than null.
        /// </summary>
        protected virtual List<StressedCounterInfo> BuildCountersThreshold()
        {
            List<StressedCounterInfo> countersThreshold = new List<StressedCounterInfo>();
            
            paRecord record = Record;
            
            if (record == null)
            {
                return countersThreshold;
            }

            foreach (PerfCounter counter in record.Counters)
            {
                // Skipping this counter matters: calling GetCounterThresholdInfo on itself would
                // run this method again and recurse without end.
                if (counter.HasMoreInfo() && counter != this)
                {
                    if (counter.ShouldAffectGeneralStress)
                    {
                        StressedCounterInfo countThreshInfo = counter.GetCounterThresholdInfo();
                        if (countThreshInfo != null)
                        {
                            countersThreshold.Add(countThreshInfo);
                        }
                    }
                }
            }
            return countersThreshold;
        }
    }
}

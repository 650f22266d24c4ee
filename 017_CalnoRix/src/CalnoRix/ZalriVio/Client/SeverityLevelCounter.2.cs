/*
 * Shows a record's overall severity as a gauge counter. Init and InitFromPerfData both end with
 * SetDefaultValues, which replaces the paint style and stress descriptor with fixed settings:
 * scale 5 and thresholds 2 and 4. It also resets the value to the None level. Update maps each
 * eRecordSeverityLevel to a number from 1 to 5 and passes it to UpdateValue. The counter's
 * threshold information also lists the threshold information of the other stress-affecting
 * counters on the same record.
 */
using System;
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client
{
    public class SeverityLevelCounter : PerfCounter
    {
        public SeverityLevelCounter() : base()
        {
        }

        public override void Init(ZalriVioFieldDescriptor fieldDescriptor, RecordCacheCreationContext context, CounterUpdateBehavior behavior)
        {
            base.Init(fieldDescriptor, context, behavior);
            // The defaults are applied after base.Init, so they override any paint style or stress
            // settings that the base initialization set up.
            SetDefaultValues();
        }

        internal override void InitFromPerfData(PerfData perfData)
        {
            base.InitFromPerfData(perfData);

            // sometimes knowledgebase data is invalid, so make sure we have what we need to get a valid counter
            SetDefaultValues();
        }

        private void SetDefaultValues()
        {
            // Both objects are built new on each call, so any previous paint style or stress
            // descriptor is dropped rather than changed in place.
            __paintStyle = new CounterPaintStyle();

            __paintStyle.CounterName = CounterName;
            __paintStyle.DisplayBy = CounterProperties.CountAffectSeverity;
            __paintStyle.DisplayType = eCounterDisplayType.Gauge;
            __paintStyle.MaxScale = 5;
            __paintStyle.MinScale = 5;
            __paintStyle.FormatterName = CounterFormmaterName.SeverityLevelCounterFormatter;

            // This descriptor is the one GetCounterStressDescriptor returns, so it alone decides
            // this counter's stress thresholds.
            stressDescriptor = new CounterStressDescriptor
            {
                CounterName = CounterName,
                SeverityBy = CounterProperties.CountAffectSeverity
            };

            // With the 1 to 5 mapping in GetRecordSeverity, the threshold of 4 lines up with High
            // and the threshold of 2 lines up with Low.
            stressDescriptor.HighValue = new CounterThresholdDescriptor
            {
                Enabled = true,
                Threshold = 4
            };
            stressDescriptor.MidValue = new CounterThresholdDescriptor
            {
                Enabled = true,
                Threshold = 2
            };
#pragma warning disable 618 // For backwards compatibility
            stressDescriptor.ErrStressLevel = CounterErrorStressLevel.Bad;
#pragma warning restore 618

            // Update(None) stores 1, the lowest mapped value, so a freshly initialized counter
            // starts at the None level.
            Update(eRecordSeverityLevel.None);
            MaxScale = 5;
        }

        /// <summary>
        /// Builds a CounterConfig with the same values SetDefaultValues uses: a gauge with both
        /// scales at 5, severity thresholds of 4 and 2, and an empty number format.
        /// </summary>
        private static CounterConfig GetInboxConfiguration()
        {
            CounterConfig counterConfig = new CounterConfig();

            counterConfig.DisplayValue = CounterProperties.CountAffectSeverity;
            counterConfig.eType = eCounterDisplayType.Gauge;
            counterConfig.iMaxScale = Convert.ToInt64(5);
            counterConfig.iMinScale = 5;
            counterConfig.SeverityHighValue = 4;
            counterConfig.SeverityMidValue = 2;
            counterConfig.SeverityValue = CounterProperties.CountAffectSeverity;
            counterConfig.NumberFormat = "";

            return counterConfig;
        }

        /// <summary>
        /// The counter always reports its own descriptor as not inherited and not defined on any
        /// container, so container-level settings are not picked up here.
        /// </summary>
        protected override CounterStressDescriptor GetCounterStressDescriptor(out bool isInherited, out paTreeContainerEntityRecord definedOn)
        {
            isInherited = false;
            definedOn = null;
            return stressDescriptor;
        }

        /// <summary>
        /// Update counter data
        /// </summary>
        /// <returns>
        /// Return true if value was changed. otherwise return false
        /// </returns>
        public bool Update(eRecordSeverityLevel severity)
        {
            // For example, High maps to 4f. The result is whatever UpdateValue reports about
            // whether the value changed.
            float recordSeverity = GetRecordSeverity(severity);
            return base.UpdateValue(recordSeverity);
        }

        protected override void ResetTag()
        {
            //so this counter can be rasied
            Tag = null;
        }

        /// <summary>
        /// An undefined enum value falls to the default branch and gives 1, the same as None.
        /// </summary>
        private float GetRecordSeverity(eRecordSeverityLevel severity)
        {
            switch (severity)
            {
                case eRecordSeverityLevel.None:
                    return 1;
                case eRecordSeverityLevel.Low:
                    return 2;
                case eRecordSeverityLevel.Medium:
                    return 3;
                case eRecordSeverityLevel.High:
                    return 4;
                case eRecordSeverityLevel.Critical:
                    return 5;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Returns the English name of each level, and "None" for any undefined value.
        /// </summary>
        public static string GetRecordSeverityLevelStr(eRecordSeverityLevel eRecordSeverityLevel)
        {
            switch (eRecordSeverityLevel)
            {
                case eRecordSeverityLevel.None:
                    return "None";
                case eRecordSeverityLevel.Low:
                    return "Low";
                case eRecordSeverityLevel.Medium:
                    return "Medium";
                case eRecordSeverityLevel.High:
                    return "High";
                case eRecordSeverityLevel.Critical:
                    return "Critical";
                default:
                    return "None";
            }
        }

        #region GridViewFormatProvider overrides

        public override eSeverityLevel SeverityLevel
        {
            get
            {
                // The stored current value is cast straight back to eRecordSeverityLevel. None
                // counts as normal, Low and Medium as warning, High and Critical as error, and any
                // other value gives the default eSeverityLevel.
                switch ((eRecordSeverityLevel)fCurrentValue)
                {
                    case eRecordSeverityLevel.None:
                        return (eSeverityLevel.eNormal);
                    case eRecordSeverityLevel.Low:
                    case eRecordSeverityLevel.Medium:
                        return (eSeverityLevel.eWarning);
                    case eRecordSeverityLevel.High:
                    case eRecordSeverityLevel.Critical:
                        return (eSeverityLevel.eError);
                    default:
                        return (default(eSeverityLevel));
                }
            }
        }

        /// <summary>
        /// The empty body means severity changes of this counter raise no notification from this
        /// override.
        /// </summary>
        protected override void NotifySeverityChanged(CounterSeverityChangedEventArgs e)
        {
        }

        #endregion GridViewFormatProvider overrides

        #region IStressedCounter Members

        public override StressedCounterInfo GetCounterThresholdInfo()
        {
            StressedCounterInfo counterInfo = base.GetCounterThresholdInfo();
            if (counterInfo == null)
            {
                return null; //Aprantly this counter has no settings
            }

            // A null result from the base is returned as it is, and the list of contained counters
            // is attached only to a non-null result.
            counterInfo.CountersForThreshhold = BuildCountersThreshold();
            return counterInfo;
        }

        /// <summary>
        /// Without a record the method returns an empty list, not null.
        /// </summary>
        protected virtual List<StressedCounterInfo> BuildCountersThreshold()
        {
            List<StressedCounterInfo> etContainedInRecords = new List<StressedCounterInfo>();
            paRecord record = this.Record;
            if (record == null)
            {
                return (etContainedInRecords);
            }

            foreach (PerfCounter perfCounter in record.Counters)
            {
                // The check that perfCounter is not this counter matters. Including it would make
                // GetCounterThresholdInfo call BuildCountersThreshold on itself again without end.
                if (perfCounter.HasMoreInfo() && perfCounter != this && perfCounter.ShouldAffectGeneralStress)
                {
                    StressedCounterInfo hostInfo = perfCounter.GetCounterThresholdInfo();
                    if (hostInfo != null)
                    {
                        etContainedInRecords.Add(hostInfo);
                    }
                }
            }
            return etContainedInRecords;
        }

        #endregion IStressedCounter Members
    }
}

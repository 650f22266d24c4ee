/*
 * Holds one configurable threshold for a counter: a numeric threshold, a duration with its time
 * unit, a load value and an on/off flag. Two static defaults hand out disabled starting points,
 * SynchronizeChanges copies another instance's settings onto an existing one, and Clone makes an
 * independent copy.
 */
namespace CalnoRix.ZalriVio.Client
{
    using System;
    using CalnoRix.Configuration;
    using global::ZalriVio.Common.Enums;
    
    public class CounterThresholdDescriptor
    {
        #region Consts
        /// <summary>
        /// Each read builds a new disabled instance, so a caller can edit the result without
        /// changing what the next caller gets; the high default differs only in having LoadValue 2.
        /// </summary>
        public static CounterThresholdDescriptor DefaultMidValue
        {
            get
            {
                return new CounterThresholdDescriptor()
                {
                    Enabled = false,
                    LoadValue = 1
                };
            }
        }

        public static CounterThresholdDescriptor DefaultHighValue
        {
            get
            {
                return new CounterThresholdDescriptor()
                {
                    Enabled = false,
                    LoadValue = 2
                };
            }
        }

        #endregion

        [ConfigAttribute]
        public UInt64 Threshold { get; set; }
        [ConfigAttribute]
        public int DurationInSeconds { get; set; }
        [ConfigAttribute]
        public TimeUnits TimeUnits { get; set; }
        [ConfigAttribute]
        public int LoadValue { get; set; }
        [ConfigAttribute]
        public bool Enabled { get; set; }

        /// <summary>
        /// Copies all five configured properties onto this instance in place, so references already
        /// held to it see the new values; a null argument leaves it unchanged.
        /// </summary>
        public void SynchronizeChanges(CounterThresholdDescriptor other)
        {
            if (other == null)
            {
                return;
            }

            this.DurationInSeconds = other.DurationInSeconds;
            this.TimeUnits = other.TimeUnits;
            this.Enabled = other.Enabled;
            this.LoadValue = other.LoadValue;
            this.Threshold = other.Threshold;
        }

        /// <summary>
        /// Returns a new instance with the same five values, which can then be changed without
        /// touching this one.
        /// </summary>
        public CounterThresholdDescriptor Clone()
        {
            return new CounterThresholdDescriptor()
                {
                    DurationInSeconds = this.DurationInSeconds,
                    Enabled = this.Enabled,
                    LoadValue = this.LoadValue,
                    Threshold = this.Threshold,
                    TimeUnits = this.TimeUnits
                };
        }
    }
}

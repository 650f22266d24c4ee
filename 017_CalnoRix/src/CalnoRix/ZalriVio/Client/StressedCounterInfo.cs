/*
 * Data holder for one counter that crossed a threshold: severity, threshold status, crossing time,
 * raw and formatted crossed value, load weight, counter, table and description names, and the
 * settings folder as a Guid string. RecordStressNotificationEventArgs reads the description,
 * severity, weight, crossed value, time and folder fields when it builds alert text.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Components;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.Common;

namespace CalnoRix.ZalriVio.Client
{
    public class StressedCounterInfo
    {
        public eSeverityLevel SeverityType { get; set; }
        public ThresholdStatus ThresholdStatus { get; set; }
        public DateTime CrossTimestamp { get; set; }
        public int LoadValue { get; set; }
        public double CrossedValue { get; set; }
        public string FormatedCrossedValue { get; set; }
        public string CounterName { get; set; }
        public string TableName { get; set; }
        public string CounterDescription { get; set; }
        /// <summary>
        /// Kept as a string and passed as such to AlertsFactory.Current.FindFolder when the alert
        /// text is built.
        /// </summary>
        public string SettingsFolderGuid { get; set; }
        public string RecordFilter { get; set; }

        public string ProblemDescription { get; set; }
        public string CurrentValue { get; set; }
        public double dValue { get; set; }
        public string Tag { get; set; }
        public int TotalWeight { get; set; }
        /// <summary>
        /// Nested entries of the same type; null until assigned, since no initializer is given.
        /// </summary>
        public List<StressedCounterInfo> CountersForThreshhold { get; set; }
    }
}

/*
 * Holds one instance's cached CloudWatch figures, the volumes and monitoring flag that decide how
 * it is polled, and the metric requests built for it.
 */
using System;
using System.Collections.Generic;
using Amazon.CloudWatch.Model;

namespace AwsCollector.DataUnits
{
    public class CloudWatchUnit
    {
        /// <summary>
        /// Marked properties are queried under their own names; -1 means no reading yet or a failed
        /// query.
        /// </summary>
        [CriticalCloudWatchMetric]
        public double CPUUtilization { get; set; } = -1;
        [CriticalCloudWatchMetric]
        public double DiskReadOps { get; set; } = -1;
        [CriticalCloudWatchMetric]
        public double DiskWriteOps { get; set; } = -1;
        [CriticalCloudWatchMetric]
        public double NetworkIn { get; set; } = -1;
        [CriticalCloudWatchMetric]
        public double NetworkOut { get; set; } = -1;
        [CriticalCloudWatchMetric]
        public double CPUCreditBalance { get; set; } = -1;
        [CriticalCloudWatchMetric]
        public double CPUCreditUsage { get; set; } = -1;
        /// <summary>
        /// Volume figures are sums over all volumes and start at 0, not -1.
        /// </summary>
        public double VolumeWriteOps { get; set; } = 0;
        public double VolumeReadOps { get; set; } = 0;
        public DateTime UpdateTimeStamp { get; set; }
        public string InstanceID { get; set; }
        /// <summary>
        /// Keyed by metric name; built lazily by the collector and reused on every pass.
        /// </summary>
        public Dictionary<string, GetMetricStatisticsRequest> requests { get; set; }
        /// <summary>
        /// Chooses the fast or slow loop and the length of the lookback window.
        /// </summary>
        public bool MonitoringEnabled { get; set; }
        public List<string> Volumes { get; set; }
    }
}

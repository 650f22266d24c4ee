/*
 * Holds one EC2 instance's CloudWatch metric values with the volume list and the metric requests
 * keyed by string. Five metric properties carry the CriticalCloudWatchMetric marker, while the two
 * volume counters carry none. The CPU utilization setter logs a method name from the call stack,
 * the old value and the object's hash code, then stores the new value and logs it.
 */
using System.Collections.Generic;
using Amazon.CloudWatch.Model;
using System.Diagnostics;
using System.Reflection;
using log4net;


namespace AwsCollector.DataUnits
{
    public class CloudWatchUnit
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string InstanceID { get; set; }

        [CriticalCloudWatchMetric]
        public double NetworkIn { get; set; }

        [CriticalCloudWatchMetric]
        public double NetworkOut { get; set; }

        [CriticalCloudWatchMetric]
        public double DiskReadOps { get; set; }

        [CriticalCloudWatchMetric]
        public double DiskWriteOps { get; set; }

        private double _cpuUtilization;

        [CriticalCloudWatchMetric]
        public double CPUUtilization
        {
            get => _cpuUtilization;
            set
            {
                // StackFrame(2) skips the setter and its direct caller, so the logged name is the
                // method one level above the one that assigned the value.
                var st = new StackFrame(2);
                Logger.Debug(string.Format("Method Name: {0}, Value Before: " +
                                           "{1}, Hash: {2}", st.GetMethod().Name,
                    _cpuUtilization, GetHashCode()));
                _cpuUtilization = value;
                Logger.Debug(string.Format("Value After: {0}", _cpuUtilization));
            }
        }

        public double VolumeWriteOps { get; set; }

        public double VolumeReadOps { get; set; }

        public bool MonitoringEnabled { get; set; }

        public List<string> Volumes { get; set; }

        public Dictionary<string, GetMetricStatisticsRequest> requests { get; set; }

        /// <summary>
        /// Leaves Volumes and requests null and every number at zero until a caller assigns them.
        /// </summary>
        public CloudWatchUnit()
        {
            
        }





    }
}

/*
 * Polls CloudWatch for per-instance metrics of a set of EC2 instances and their EBS volumes, and
 * caches the latest average of each in a dictionary keyed by instance ID. SyncInstances keeps that
 * cache in step with the caller's instance list and splits instances into two groups by monitoring
 * state. StartCollecting launches a fast loop for monitored instances and a slow loop for the
 * rest. Each loop pass holds a lock shared with SyncInstances, queries every instance in its
 * group, then re-arms its own one-shot timer, so the next pass starts one interval after the
 * previous one ends. SetProperties copies the cached figures onto a reported record.
 */
using AwsCollector.DataUnits;
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Threading.Tasks;
using Amazon.CloudWatch.Model;
using Amazon.CloudWatch;
using System.Threading;

namespace AwsCollector
{
    /// <summary>
    /// Typical use is to construct, call SyncInstances to fill the cache, then call StartCollecting
    /// once; a pass over an empty cache queries nothing and just re-arms its timer.
    /// </summary>
    public class CloudWatchCollector
    {
        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Lookback window for monitored instances; with the 60-second period that is about two
        /// datapoints, of which only the newest is used.
        /// </summary>
        private const int cCloudWatchHighResolutionLookupMinutes = 2;
        /// <summary>
        /// Lookback window for unmonitored instances, about ten 60-second datapoints, again keeping
        /// only the newest.
        /// </summary>
        private const int cCloudWatchLowResolutionLookupMinutes = 10;
        /// <summary>
        /// Period of each CloudWatch datapoint, for both instance and volume requests.
        /// </summary>
        private const int cCloudWatchCollectionIntervalSeconds = 60;
        private const string cCloudWatchEC2Namespace = "AWS/EC2";
        /// <summary>
        /// Volume requests end up in this namespace, with a VolumeId dimension.
        /// </summary>
        private const string cCloudWatchEBSNamespace = "AWS/EBS";

        /// <summary>
        /// Shared by both loops and SyncInstances, which use it under
        /// _previousCollectionTaskDataLock; SetProperties reads it without taking that lock.
        /// </summary>
        private IDictionary<string, CloudWatchUnit> _processedInstancesCloudWatchData { get; set; }
        private TimeSpan _highResolutionPollingInterval { get; set; }
        private TimeSpan _lowResolutionPollingInterval { get; set; }
        private AmazonCloudWatchClient _cloudWatchClient { get; set; }
        /// <summary>
        /// Maps a metric name to the unit sent in its request; filled by
        /// InitCloudWatchMetricMeasurementUnits.
        /// </summary>
        private IDictionary<string, StandardUnit> _cloudWatchMetricsMeasurementUnits { get; set; }
        /// <summary>
        /// Each property name here is also the CloudWatch metric name that is queried, so renaming
        /// a marked property changes which metric is fetched.
        /// </summary>
        private List<PropertyInfo> _cloudWatchProperties { get; set; } = new List<PropertyInfo>();
        /// <summary>
        /// One-shot timers: each is re-armed only at the end of its own loop's pass.
        /// </summary>
        private Timer _timerFastCloudWatch { get; set; }
        private Timer _timerSlowCloudWatch { get; set; }
        /// <summary>
        /// Guards the fast loop (monitored instances): set before a pass is launched and cleared
        /// when it ends, so a tick during a pass launches nothing.
        /// </summary>
        private bool _isBackgroundCollectionTaskRunning { get; set; } = false;
        /// <summary>
        /// The same guard for the slow loop (unmonitored instances).
        /// </summary>
        private bool _isForegroundCollectionTaskRunning { get; set; } = false;
        /// <summary>
        /// Held for a whole collection pass and for all of SyncInstances, so a sync never
        /// interleaves with a pass.
        /// </summary>
        private object _previousCollectionTaskDataLock = new object();
        public CloudWatchCollector(TimeSpan detailedInterval, TimeSpan nonDetailedInterval, AmazonCloudWatchClient client)
        {
            _processedInstancesCloudWatchData = new Dictionary<string, CloudWatchUnit>();
            _highResolutionPollingInterval = detailedInterval;
            _lowResolutionPollingInterval = nonDetailedInterval;
            _cloudWatchClient = client;
            // Only properties carrying CriticalCloudWatchMetric are kept; with the CloudWatchUnit
            // shown that is seven properties.
            var properties = typeof(CloudWatchUnit).GetProperties();
            foreach (var prop in properties)
            {
                var attribute = prop.GetCustomAttributes(typeof(CriticalCloudWatchMetric), true).OfType<CriticalCloudWatchMetric>().FirstOrDefault();
                if (attribute != null) _cloudWatchProperties.Add(prop);
            }

            // The unit map must exist before the first request is built in getCloudWatchRequest.
            InitCloudWatchMetricMeasurementUnits();
        }

        public void StartCollecting()
        {
            logger.Debug("Start Collecting CloudWatch");
            //init timer.
            _timerFastCloudWatch = new Timer(t_TimerFastCloudWatchCallback, null, Timeout.Infinite, Timeout.Infinite);
            // Both timers start with infinite due time and period, so they never fire until a pass
            // ends and calls Change on them.
            _timerSlowCloudWatch = new Timer(t_TimerSlowCloudWatchCallback, null, Timeout.Infinite, Timeout.Infinite);
            // The first pass of each loop starts at once; the timers are created just above
            // because every pass ends by calling Change on its timer.
            Task.Factory.StartNew(BackgroundFastCloudWatchCollectionTaskMethod, TaskCreationOptions.LongRunning);
            Task.Factory.StartNew(BackgoundSlowCloudWatchCollectionTaskMethod, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Later metric queries go through this client, such as one rebuilt with new keys.
        /// </summary>
        public void ChangeClient(AmazonCloudWatchClient client)
        {
            _cloudWatchClient = client;
        }

        /// <summary>
        /// Copies the cached figures onto the reported record. Disk figures include the volume
        /// averages; a -1 disk figure (no reading) is not added to them, and stays -1 when nothing
        /// is known. Records not yet synced are left untouched.
        /// </summary>
        public void SetProperties(AwsUnit instanceResult)
        {
            // Diagnostic logging only: the first cached entry's CPU figure and hash code identify
            // which object the loops have been updating.
            var previousCollectionData = _processedInstancesCloudWatchData.FirstOrDefault().Value;

            double previousCollectionCpuUtilization = -1777;
            if (previousCollectionData != null)
                previousCollectionCpuUtilization = previousCollectionData.CPUUtilization;

            logger.DebugFormat("SetProperties First CPUUtil:{0} Hash: {1}", previousCollectionCpuUtilization, previousCollectionData != null ? previousCollectionData.GetHashCode() : 0);

            CloudWatchUnit cloudWatchInstanceData;
            bool found = _processedInstancesCloudWatchData.TryGetValue(instanceResult.InstanceId, out cloudWatchInstanceData);
            if (found)
            {
                // Only these fields are copied; CPUCreditBalance and CPUCreditUsage are collected
                // but not copied here.
                instanceResult.NetworkIn = cloudWatchInstanceData.NetworkIn;
                instanceResult.NetworkOut = cloudWatchInstanceData.NetworkOut;
                instanceResult.DiskReadOps = WithVolumeOps(cloudWatchInstanceData.DiskReadOps, cloudWatchInstanceData.VolumeReadOps);
                instanceResult.DiskWriteOps = WithVolumeOps(cloudWatchInstanceData.DiskWriteOps, cloudWatchInstanceData.VolumeWriteOps);
                instanceResult.CPUUtilization = cloudWatchInstanceData.CPUUtilization;
                instanceResult.VolumeWriteOps = cloudWatchInstanceData.VolumeWriteOps;
                instanceResult.VolumeReadOps = cloudWatchInstanceData.VolumeReadOps;
            }
        }

        /// <summary>
        /// Adds disk and volume figures, but a -1 disk figure is replaced by a positive volume sum.
        /// Examples: (-1, 30) gives 30; (5, 30) gives 35; (-1, 0) gives -1.
        /// </summary>
        private static double WithVolumeOps(double diskOps, double volumeOps)
        {
            return diskOps < 0 && volumeOps > 0 ? volumeOps : diskOps + volumeOps;
        }

        /// <summary>
        /// Makes the cache match the given instances: it adds new IDs, refreshes volumes and
        /// monitoring for known ones, drops IDs no longer present and returns the dropped IDs.
        /// </summary>
        public List<string> SyncInstances(Dictionary<string, EC2Responses> instances)
        {
            var previousCollectionData = _processedInstancesCloudWatchData.FirstOrDefault().Value;

            double previousCollectionCpuUtilization = -1777;
            if (previousCollectionData != null)
                previousCollectionCpuUtilization = previousCollectionData.CPUUtilization;
            logger.DebugFormat("Enter SyncInstances First CPUUtil:{0}", previousCollectionCpuUtilization);

            List<string> removedInstances = new List<string>();
            // Held for the whole sync so a running pass never sees an instance half-added or its
            // volume list being swapped.
            lock (_previousCollectionTaskDataLock)
            {
                bool monitoringEnabled = false;
                foreach (var instance in instances)
                {
                    monitoringEnabled = false;
                    // A null response or Monitoring leaves monitoring off, which puts the instance
                    // in the slow loop.
                    if ((instance.Value != null) && (instance.Value.InstaceResponse != null) && (instance.Value.InstaceResponse.Monitoring != null))
                        monitoringEnabled = !instance.Value.InstaceResponse.Monitoring.State.ToString().ToLower().Contains("disabled");

                    CloudWatchUnit currentCollectionData;
                    bool found = _processedInstancesCloudWatchData.TryGetValue(instance.Key, out currentCollectionData);

                    if (!found)
                    {
                        var newCwInstance = new CloudWatchUnit() { MonitoringEnabled = monitoringEnabled, InstanceID = instance.Key };
                        // Volume IDs are taken from the keys of the instance's VolumeResponse map.
                        newCwInstance.Volumes = instance.Value.VolumeResponse.Keys.ToList();
                        _processedInstancesCloudWatchData.Add(instance.Key, newCwInstance);
                    }
                    else
                    {
                        // A known instance keeps its cached figures and built requests; if its
                        // monitoring state changed, the other loop picks it up on its next pass.
                        currentCollectionData.Volumes = instance.Value.VolumeResponse.Keys.ToList();
                        currentCollectionData.MonitoringEnabled = monitoringEnabled;
                    }
                }
                // Removals are gathered first and applied in a second loop, since a Dictionary
                // cannot be changed while it is being enumerated. Example: cache {a, b} and input
                // {b, c} adds c, updates b and returns [a].
                foreach (var kvp in _processedInstancesCloudWatchData)
                {
                    if (!instances.ContainsKey(kvp.Key)) removedInstances.Add(kvp.Key);
                }
                foreach (var key in removedInstances)
                {
                    _processedInstancesCloudWatchData.Remove(key);
                }
            }

            previousCollectionData = _processedInstancesCloudWatchData.FirstOrDefault().Value;
            previousCollectionCpuUtilization = -1777;
            if (previousCollectionData != null)
                previousCollectionCpuUtilization = previousCollectionData.CPUUtilization;
            logger.DebugFormat("Exit SyncInstances First CPUUtil:{0}", previousCollectionCpuUtilization);
            return removedInstances;
        }

        /// <summary>
        /// One pass of a loop, run under the lock: it queries each cached instance whose
        /// MonitoringEnabled equals highResolutionEnabled, one instance after another, then
        /// schedules the next pass.
        /// </summary>
        private void t_DataCollectionLogic(bool highResolutionEnabled)
        {

            lock (_previousCollectionTaskDataLock)
            {
                var previousCollectionData = _processedInstancesCloudWatchData.FirstOrDefault().Value;
                double previousCollectionCpuUtilization = -1777;
                if (previousCollectionData != null)
                {
                    previousCollectionCpuUtilization = previousCollectionData.CPUUtilization;
                }
                logger.DebugFormat("Enter RefreshDataLogic with : {0}, First CPUUtil:{1}", highResolutionEnabled.ToString(), previousCollectionCpuUtilization);

                // check per instance if monitoring is enabled
                foreach (var instance in _processedInstancesCloudWatchData)
                {
                    // true selects monitored instances for the fast loop, false selects the rest
                    // for the slow loop.
                    if (instance.Value.MonitoringEnabled == highResolutionEnabled)
                        CollectPropertiesForInstance(instance.Value);
                }

                if (highResolutionEnabled)
                {
                    // Due time is the interval in milliseconds and the period is infinite, so the
                    // timer fires once. For example, a 60-second interval gives 60000.
                    bool result = _timerFastCloudWatch.Change((int)_highResolutionPollingInterval.TotalMilliseconds, Timeout.Infinite);

                    // Cleared only after re-arming, so the timer callback can launch the next
                    // pass.
                    _isBackgroundCollectionTaskRunning = false;
                }
                else
                {
                    bool result = _timerSlowCloudWatch.Change((int)_lowResolutionPollingInterval.TotalMilliseconds, Timeout.Infinite);
                    _isForegroundCollectionTaskRunning = false;
                }


                previousCollectionData = _processedInstancesCloudWatchData.FirstOrDefault().Value;
                previousCollectionCpuUtilization = -1777;
                if (previousCollectionData != null)
                    previousCollectionCpuUtilization = previousCollectionData.CPUUtilization;
                logger.DebugFormat("Exit RefreshDataLogic with : {0}, First CPUUtil:{1}", highResolutionEnabled.ToString(), previousCollectionCpuUtilization);

            }

        }

        /// <summary>
        /// Launches a fast pass on a new long-running task unless one is flagged as running, and
        /// returns without waiting for it.
        /// </summary>
        private void BackgroundFastCloudWatchCollectionTaskMethod()
        {
            if (!_isBackgroundCollectionTaskRunning)
            {
                _isBackgroundCollectionTaskRunning = true;
                var t = Task.Factory.StartNew(() => t_DataCollectionLogic(true), TaskCreationOptions.LongRunning);
            }
        }

        /// <summary>
        /// Same launcher for the slow loop, guarded by its own flag.
        /// </summary>
        private void BackgoundSlowCloudWatchCollectionTaskMethod()
        {
            if (!_isForegroundCollectionTaskRunning)
            {
                _isForegroundCollectionTaskRunning = true;
                var t = Task.Factory.StartNew(() => t_DataCollectionLogic(false), TaskCreationOptions.LongRunning);
            }
        }

        /// <summary>
        /// Queries every marked metric and both volume metrics of each volume in parallel, waits
        /// for all, then stores the volume sums on the instance.
        /// </summary>
        private void CollectPropertiesForInstance(CloudWatchUnit instance)
        {
            logger.DebugFormat("Start To Collect for Instance:{0}, HashCode:{1}", instance.InstanceID, instance.GetHashCode());
            List<Task> collectionTasks = new List<Task>();
            foreach (PropertyInfo property in _cloudWatchProperties)
            {
                // Builds the request for this metric the first time; later passes reuse it.
                addOrUpdateMetricStatisticsRequest(instance, property.Name);

                GetMetricStatisticsRequest request;
                bool foundRequest = instance.requests.TryGetValue(property.Name, out request);
                if (foundRequest)
                    collectionTasks.Add(Task.Factory.StartNew(() => GetAverageForCloudWatchProperty(request, (valueToSet) =>
                    {
                        // Written through reflection. A failed or empty query writes -1, which
                        // replaces any earlier reading.
                        property.SetValue(instance, valueToSet);
                    }, instance.MonitoringEnabled)));
            }

            // Sums restart at zero every pass, so a volume that stops reporting drops out of the
            // total.
            double volumeRead = 0.0;

            double volumeWrite = 0.0;

            foreach (var volumeName in instance.Volumes)
            {
                // get volume read ops
                var volumeMetricStatisticsRequestForReadOps = getVolumeMetricStatisticsRequest(volumeName, "VolumeReadOps");

                collectionTasks.Add(Task.Factory.StartNew(() => GetAverageForCloudWatchProperty(volumeMetricStatisticsRequestForReadOps, (valueToSet) =>
                {
                    // These sums run on several tasks at once; a failed volume query (-1) adds
                    // nothing.
                    volumeRead += Math.Max(valueToSet, 0);
                }, instance.MonitoringEnabled)));

                // get volume write ops
                var volumeMetricStatisticsRequestForWriteOps = getVolumeMetricStatisticsRequest(volumeName, "VolumeWriteOps");


                collectionTasks.Add(Task.Factory.StartNew(() => GetAverageForCloudWatchProperty(volumeMetricStatisticsRequestForWriteOps, (valueToSet) =>
                {
                    volumeWrite += Math.Max(valueToSet, 0);
                }, instance.MonitoringEnabled)));

            }

            // The sums are complete only after every task has finished, so they are stored after
            // this wait.
            Task.WaitAll(collectionTasks.ToArray());
            logger.Debug("CPuutils:" + instance.CPUUtilization.ToString());
            // Example: volume v1 returns 12.5 read ops and v2 returns -1, so VolumeReadOps becomes
            // 12.5.
            instance.VolumeWriteOps = volumeWrite;
            instance.VolumeReadOps = volumeRead;
            logger.Debug("Finished Collecting for instance" + instance.InstanceID);
            CloudWatchUnit ccc;
            // The lookup only feeds the log: it reports whether the instance is still cached once
            // its queries finish.
            bool foundInstance = _processedInstancesCloudWatchData.TryGetValue(instance.InstanceID, out ccc);
            if (foundInstance)
            {
                double previousCollectionCpuUtilization = -1777;
                int tempHashCode = 0;
                if (ccc != null)
                {
                    previousCollectionCpuUtilization = ccc.CPUUtilization;
                    tempHashCode = ccc.GetHashCode();
                }
                logger.DebugFormat("After CollectPropertiesForInstance First CPUUtil:{0}, hashcode:{1}", previousCollectionCpuUtilization, tempHashCode);
            }
            else
            {
                logger.DebugFormat("MISSING CollectPropertiesForInstance First hashcode:{0}", instance.GetHashCode());
            }
        }

        /// <summary>
        /// Only adds a missing request and never replaces an existing one, so the dimension and
        /// unit stay as first built; only the time window changes per query.
        /// </summary>
        private void addOrUpdateMetricStatisticsRequest(CloudWatchUnit instance, string MetricName)
        {
            if (instance != null)
            {
                if (instance.requests == null)
                    instance.requests = new Dictionary<string, GetMetricStatisticsRequest>();
                if (!instance.requests.ContainsKey(MetricName))
                    instance.requests.Add(MetricName, getCloudWatchRequest(instance.InstanceID, MetricName));
            }
        }

        /// <summary>
        /// Prepare cloud watch request to get data from EBS namespace
        /// </summary>
        /// <param name="volumeName">name of the volume</param>
        /// <param name="MetricName">name of the metric (for example: reads, writes )</param>
        /// <returns>Prepared request object </returns>
        private GetMetricStatisticsRequest getVolumeMetricStatisticsRequest(string volumeName, string MetricName)
        {
            Dimension dimension = new Dimension
            {
                Name = "VolumeId",
                Value = volumeName
            };

            // The namespace set here is replaced by the EBS namespace below before the request is
            // returned.
            var request = new GetMetricStatisticsRequest
            {
                Dimensions = new List<Dimension> { dimension },
                Namespace = cCloudWatchEC2Namespace,
                Period = cCloudWatchCollectionIntervalSeconds,
                Statistics = new List<string> { "Average" },
                MetricName = MetricName
            };

            request.Unit = StandardUnit.Count;
            request.Namespace = cCloudWatchEBSNamespace;
            return request;
        }

        /// <summary>
        /// Builds an instance-level request for one metric, with an InstanceId dimension and the
        /// Average statistic over 60-second periods.
        /// </summary>
        private GetMetricStatisticsRequest getCloudWatchRequest(string instanceID, string MetricName)
        {
            Dimension dimension = new Dimension
            {
                Name = "InstanceId",
                Value = instanceID
            };

            var request = new GetMetricStatisticsRequest
            {
                Dimensions = new List<Dimension> { dimension },
                Namespace = cCloudWatchEC2Namespace,
                Period = cCloudWatchCollectionIntervalSeconds,
                Statistics = new List<string> { "Average" },
                MetricName = MetricName
            };

            // All seven marked metric names are in the unit map, so Percent applies only to any
            // other name.
            if (_cloudWatchMetricsMeasurementUnits.ContainsKey(MetricName))
                request.Unit = (StandardUnit)_cloudWatchMetricsMeasurementUnits[MetricName].Value;
            else
                request.Unit = StandardUnit.Percent;

            return request;
        }

        /// <summary>
        /// Returns the newest Average in the lookback window, or -1 when there is no datapoint or
        /// the call throws.
        /// </summary>
        private double GetAverageForPropertyLogic(GetMetricStatisticsRequest request, bool highResolutionEnabled)
        {
            // The window is written onto the request itself on every call: now minus 2 minutes for
            // monitored instances, now minus 10 minutes otherwise, up to now, all in UTC.
            request.StartTime = DateTime.Now.ToUniversalTime().Subtract(TimeSpan.FromMinutes(highResolutionEnabled ? cCloudWatchHighResolutionLookupMinutes : cCloudWatchLowResolutionLookupMinutes));
            request.EndTime = DateTime.Now.ToUniversalTime();

            try
            {
                var response = _cloudWatchClient.GetMetricStatistics(request);
                var t = response.Datapoints;
                // Sorted oldest first, so Last is the newest. Example: averages 3.0 at t and 5.0
                // at t+60s return 5.0.
                var datapoints = t.OrderBy(u => u.Timestamp).ToList();
                if ((datapoints != null) && (datapoints.Count() > 0))
                {
                    var lastAverage = datapoints.Last().Average;
                    logger.Debug(String.Format("CloudWatch Metric:{0}, instance:{1}, result:{2}",
                        request.MetricName, request.Dimensions.ToString(), lastAverage));
                    return lastAverage;
                }
                // No datapoints in the window gives -1, the same value a failed call gives.
                return -1;
            }
            catch (Exception)
            {
                // Any exception, such as a network or credentials error, is turned into -1.
                return -1;

            }

        }

        /// <summary>
        /// Hands every result to the callback, including -1.
        /// </summary>
        private void GetAverageForCloudWatchProperty(GetMetricStatisticsRequest request, Action<double> setDataAction, bool highResolutionEnabled)
        {
            setDataAction(GetAverageForPropertyLogic(request, highResolutionEnabled));
        }

        /// <summary>
        /// Keys must match the marked property names exactly, because those names are used as the
        /// lookup keys.
        /// </summary>
        private void InitCloudWatchMetricMeasurementUnits()
        {
            _cloudWatchMetricsMeasurementUnits = new Dictionary<string, StandardUnit>();
            _cloudWatchMetricsMeasurementUnits.Add("CPUUtilization", StandardUnit.Percent);
            _cloudWatchMetricsMeasurementUnits.Add("DiskReadOps", StandardUnit.Count);
            _cloudWatchMetricsMeasurementUnits.Add("DiskWriteOps", StandardUnit.Count);
            _cloudWatchMetricsMeasurementUnits.Add("NetworkIn", StandardUnit.Bytes);
            _cloudWatchMetricsMeasurementUnits.Add("NetworkOut", StandardUnit.Bytes);
            _cloudWatchMetricsMeasurementUnits.Add("CPUCreditBalance", StandardUnit.Count);
            _cloudWatchMetricsMeasurementUnits.Add("CPUCreditUsage", StandardUnit.Count);
        }

        /// <summary>
        /// Runs on a thread-pool thread when the one-shot timer fires.
        /// </summary>
        private void t_TimerFastCloudWatchCallback(object obj)
        {
            BackgroundFastCloudWatchCollectionTaskMethod();
        }

        private void t_TimerSlowCloudWatchCallback(object obj)
        {
            BackgoundSlowCloudWatchCollectionTaskMethod();
        }
    }
}

/*
 * Fans out CloudWatch statistic queries for one instance across the thread pool.
 * ThreadPoolCallback runs the collection and then sets its done event, so a caller can wait on it.
 * Collection queues one MetricCloudCollection for each name in a fixed list of 14 metrics, each
 * with its own event, and blocks until every worker has signaled. The same request object is
 * handed to every worker.
 */
using Amazon.CloudWatch;
using Amazon.CloudWatch.Model;
using AwsCollector.DataUnits;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace AwsCollector
{
    public class PefrMonCollection
    {
       private ManualResetEvent _doneEvent;
       public AwsUnit _instanceData;
       private GetMetricStatisticsRequest _request;
       private Dictionary<string, StandardUnit> _CWPropToUnit;
       private AmazonCloudWatchClient _CWClient;

         public PefrMonCollection(ManualResetEvent doneEvent, AwsUnit instanceData, GetMetricStatisticsRequest request, Dictionary<string, StandardUnit> CWPropToUnit, AmazonCloudWatchClient CWClient)
        {
            _doneEvent = doneEvent;
            _instanceData = instanceData;
            _request = request;
            _CWPropToUnit = CWPropToUnit;
            _CWClient = CWClient;
        }

        // Wrapper method for use with thread pool.
        public void ThreadPoolCallback(Object obj)
        {
            // This runs synchronously, so _doneEvent is set only after collection returns.
            CollectMetricCloudWatch(_instanceData,_request);
            _doneEvent.Set();
        }
        private void CollectMetricCloudWatch(AwsUnit _instanceData, GetMetricStatisticsRequest request)
        {
            // A null request returns at once, and ThreadPoolCallback still sets the done event.
            if (request == null) return;
            string instanceid = _instanceData.InstanceId;
            List<Task> workers = new List<Task>();
            string[] metrics = {"CPUUtilization","DiskReadBytes","DiskWriteBytes","DiskReadOps","DiskWriteOps","NetworkIn",
                "NetworkOut","NetworkPacketsIn","NetworkPacketsOut","StatusCheckFailed","StatusCheckFailed_Instance",
                "StatusCheckFailed_System","CPUCreditBalance","CPUCreditUsage"};
            // manList and collector hold one event and one worker per metric, at the same indexes
            // as metrics.
            ManualResetEvent[] manList = new ManualResetEvent[metrics.Count()];
            MetricCloudCollection[] collector = new MetricCloudCollection[metrics.Count()];
            for (int i = 0; i < metrics.Length; i++ )
            {
                manList[i] = new ManualResetEvent(false);
                var worker = new MetricCloudCollection(_CWPropToUnit,_CWClient,manList[i],request,metrics[i]);
                collector[i] = worker;
                // Each worker runs on a pool thread. The state argument is ignored by
                // CollectMetricCloudWatch.
                ThreadPool.QueueUserWorkItem(worker.CollectMetricCloudWatch);
            }
            // Blocks until all 14 events are set. WaitHandle.WaitAll accepts at most 64 handles,
            // so the metric list must stay within that.
            WaitHandle.WaitAll(manList);
        }

        /// <summary>
        /// A synchronous single-metric query with the same Percent unit default and timestamp sort
        /// as MetricCloudCollection. It returns the latest average as a string, or empty on no data
        /// or error.
        /// </summary>
        private string GetCloudWatchMetric(GetMetricStatisticsRequest request,string metric)
        {
            request.MetricName = metric;
            request.Unit = _CWPropToUnit.ContainsKey(metric) ? _CWPropToUnit[metric] : StandardUnit.Percent;
            request.StartTime = DateTime.Now.ToUniversalTime().Subtract(TimeSpan.FromMinutes(10));
            request.EndTime = DateTime.Now.Subtract(TimeSpan.FromMinutes(5));
            try
            {
                var result = _CWClient.GetMetricStatistics(request).Datapoints;
                var ordered = result.OrderBy(a => a.Timestamp).ToList();
                if (ordered != null && ordered.Count() > 0)
                {
                    return ordered.Last().Average.ToString();
                }
                else return String.Empty;
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }
    }
}

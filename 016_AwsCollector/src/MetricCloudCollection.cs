/*
 * Fetches one CloudWatch metric on a thread-pool thread and reports completion through a
 * ManualResetEvent. CollectMetricCloudWatch fills in the request's metric name, unit and time
 * window, then stores the latest datapoint's average in Result. It signals the event whether or
 * not the call succeeded.
 */
using Amazon.CloudWatch;
using Amazon.CloudWatch.Model;
using Amazon.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace AwsCollector
{
    public class MetricCloudCollection
    {
        private Dictionary<string, StandardUnit> _CWPropToUnit;
        private AmazonCloudWatchClient _CWClient;
        private ManualResetEvent _manualevent;
        private GetMetricStatisticsRequest _request;
        private string _metric;
        public string Result { get; set; }
        public MetricCloudCollection(
            Dictionary<string, StandardUnit> CWPropToUnit,
            AmazonCloudWatchClient CWClient,
            ManualResetEvent manualevent,
            GetMetricStatisticsRequest request,
            string metric)
        {
            _CWPropToUnit = CWPropToUnit;
            _CWClient = CWClient;
            _manualevent = manualevent;
            _request = request;
            _metric = metric;
        }

        public void CollectMetricCloudWatch(object obj)
        {
            // Writes into the request object given to the constructor, so that object's name, unit
            // and times change on every call.
            _request.MetricName = _metric;
            // Metrics missing from the unit map are requested in Percent.
            _request.Unit = _CWPropToUnit.ContainsKey(_metric) ? _CWPropToUnit[_metric] : StandardUnit.Percent;
            // The window runs from 10 to 5 minutes before now, in UTC. At 12:00 it covers 11:50 to
            // 11:55.
            _request.StartTime = DateTime.Now.ToUniversalTime().Subtract(TimeSpan.FromMinutes(10));
            _request.EndTime = DateTime.Now.ToUniversalTime().Subtract(TimeSpan.FromMinutes(5));
            // Any exception leaves Result empty, and the finally block sets the event so a waiting
            // thread is released even after a failure.
            try
            {
                var result = _CWClient.GetMetricStatistics(_request).Datapoints;
                // Sorting by timestamp makes Last the most recent datapoint. Result is empty when
                // no datapoints come back.
                var ordered = result.OrderBy(a => a.Timestamp).ToList();
                if (ordered != null && ordered.Count() > 0)
                {
                    Result = ordered.Last().Average.ToString();
                }
                else Result = String.Empty;
            }
            catch (Exception)
            {
                Result = String.Empty;
            }
            finally { _manualevent.Set(); }
        }
    }
}

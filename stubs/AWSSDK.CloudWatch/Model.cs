// Stands in for the request, response and data types of Amazon.CloudWatch.Model (AWSSDK.CloudWatch)
// that the AWS collector reads and writes.
using System;
using System.Collections.Generic;
using Amazon.Runtime;

namespace Amazon.CloudWatch.Model
{
    public class Dimension
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class Datapoint
    {
        public DateTime Timestamp { get; set; }
        public double Average { get; set; }
    }

    public class GetMetricStatisticsRequest : AmazonWebServiceRequest
    {
        public List<Dimension> Dimensions { get; set; } = new List<Dimension>();
        public string Namespace { get; set; }
        public string MetricName { get; set; }
        public int Period { get; set; }
        public List<string> Statistics { get; set; } = new List<string>();
        public StandardUnit Unit { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }

    public class GetMetricStatisticsResponse : AmazonWebServiceResponse
    {
        public string Label { get; set; }
        public List<Datapoint> Datapoints { get; set; } = new List<Datapoint>();
    }

    public class DescribeAlarmsRequest : AmazonWebServiceRequest
    {
        public string NextToken { get; set; }
    }

    public class DescribeAlarmsResponse : AmazonWebServiceResponse
    {
        public List<MetricAlarm> MetricAlarms { get; set; } = new List<MetricAlarm>();
        public string NextToken { get; set; }
    }

    public class MetricAlarm
    {
        public string AlarmName { get; set; }
        public string MetricName { get; set; }
        public List<Dimension> Dimensions { get; set; } = new List<Dimension>();
        public StateValue StateValue { get; set; }
    }
}

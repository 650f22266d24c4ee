// Stands in for Amazon.CloudWatch.AmazonCloudWatchClient and its config (AWSSDK.CloudWatch): the
// two operations the AWS collector calls, sent as AWS JSON requests to the configured ServiceURL.
using System.Net;
using Amazon.CloudWatch.Model;
using Amazon.Runtime;
using Amazon.Runtime.Endpoints;
using Amazon.Runtime.Internal.StandIn;

namespace Amazon.CloudWatch
{
    public class AmazonCloudWatchConfig : ClientConfig
    {
        public AmazonCloudWatchConfig() : base(StandInConfig.Defaults())
        {
            AuthenticationServiceName = "monitoring";
        }

        public override string RegionEndpointServiceName => "monitoring";

        public override string ServiceVersion => "2010-08-01";

        public override string UserAgent => "aws-sdk-dotnet-cloudwatch";

        public override Endpoint DetermineServiceOperationEndpoint(ServiceOperationEndpointParameters parameters) => new Endpoint(ServiceURL);
    }

    public class AmazonCloudWatchClient : AmazonServiceClient
    {
        private const string Target = "GraniteServiceVersion20100801";

        public AmazonCloudWatchClient(AWSCredentials credentials, AmazonCloudWatchConfig clientConfig) : base(credentials, clientConfig)
        {
        }

        public GetMetricStatisticsResponse GetMetricStatistics(GetMetricStatisticsRequest request)
        {
            return JsonProtocol.Invoke<GetMetricStatisticsResponse>((ClientConfig)Config, ExplicitAWSCredentials, Target, "GetMetricStatistics", request, Error);
        }

        public DescribeAlarmsResponse DescribeAlarms()
        {
            return JsonProtocol.Invoke<DescribeAlarmsResponse>((ClientConfig)Config, ExplicitAWSCredentials, Target, "DescribeAlarms", new DescribeAlarmsRequest(), Error);
        }

        private static System.Exception Error(string message, string code, HttpStatusCode status)
        {
            return new AmazonCloudWatchException(message, ErrorType.Sender, code, null, status);
        }
    }

    public class AmazonCloudWatchException : AmazonServiceException
    {
        public AmazonCloudWatchException(string message, ErrorType errorType, string errorCode, string requestId, HttpStatusCode statusCode)
            : base(message, errorType, errorCode, requestId, statusCode)
        {
        }
    }

    public class StandardUnit : ConstantClass
    {
        public static readonly StandardUnit Bytes = new StandardUnit("Bytes");
        public static readonly StandardUnit Count = new StandardUnit("Count");
        public static readonly StandardUnit Percent = new StandardUnit("Percent");

        public StandardUnit(string value) : base(value)
        {
        }

        public static implicit operator StandardUnit(string value) => FindValue<StandardUnit>(value);
    }

    public class StateValue : ConstantClass
    {
        public static readonly StateValue ALARM = new StateValue("ALARM");
        public static readonly StateValue INSUFFICIENT_DATA = new StateValue("INSUFFICIENT_DATA");
        public static readonly StateValue OK = new StateValue("OK");

        public StateValue(string value) : base(value)
        {
        }

        public static implicit operator StateValue(string value) => FindValue<StateValue>(value);
    }
}

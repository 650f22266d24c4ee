// Stands in for Amazon.DirectoryService.AmazonDirectoryServiceClient and its config
// (AWSSDK.DirectoryService): the operation the WorkSpaces collector calls, sent as an AWS JSON
// request to the configured ServiceURL.
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Amazon.DirectoryService.Model;
using Amazon.Runtime;
using Amazon.Runtime.Endpoints;
using Amazon.Runtime.Internal.StandIn;

namespace Amazon.DirectoryService
{
    public class AmazonDirectoryServiceConfig : ClientConfig
    {
        public AmazonDirectoryServiceConfig() : base(StandInConfig.Defaults())
        {
            AuthenticationServiceName = "ds";
        }

        public override string RegionEndpointServiceName => "ds";

        public override string ServiceVersion => "2015-04-16";

        public override string UserAgent => "aws-sdk-dotnet-directoryservice";

        public override Endpoint DetermineServiceOperationEndpoint(ServiceOperationEndpointParameters parameters) => new Endpoint(ServiceURL);
    }

    public class AmazonDirectoryServiceClient : AmazonServiceClient
    {
        public AmazonDirectoryServiceClient(AWSCredentials credentials, AmazonDirectoryServiceConfig clientConfig) : base(credentials, clientConfig)
        {
        }

        public Task<DescribeDirectoriesResponse> DescribeDirectoriesAsync(DescribeDirectoriesRequest request, CancellationToken cancellationToken = default)
        {
            return JsonProtocol.InvokeAsync<DescribeDirectoriesResponse>((ClientConfig)Config, ExplicitAWSCredentials, "DirectoryService_20150416", "DescribeDirectories", request,
                (message, code, status) => new AmazonDirectoryServiceException(message, ErrorType.Sender, code, null, status));
        }
    }

    public class AmazonDirectoryServiceException : AmazonServiceException
    {
        public AmazonDirectoryServiceException(string message, ErrorType errorType, string errorCode, string requestId, HttpStatusCode statusCode)
            : base(message, errorType, errorCode, requestId, statusCode)
        {
        }
    }
}

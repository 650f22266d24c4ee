// Stands in for Amazon.WorkSpaces.AmazonWorkSpacesClient and its config (AWSSDK.WorkSpaces): the
// operations the WorkSpaces collector calls, sent as AWS JSON requests to the configured ServiceURL.
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Amazon.Runtime;
using Amazon.Runtime.Endpoints;
using Amazon.Runtime.Internal.StandIn;
using Amazon.WorkSpaces.Model;

namespace Amazon.WorkSpaces
{
    public class AmazonWorkSpacesConfig : ClientConfig
    {
        public AmazonWorkSpacesConfig() : base(StandInConfig.Defaults())
        {
            AuthenticationServiceName = "workspaces";
        }

        public override string RegionEndpointServiceName => "workspaces";

        public override string ServiceVersion => "2015-04-08";

        public override string UserAgent => "aws-sdk-dotnet-workspaces";

        public override Endpoint DetermineServiceOperationEndpoint(ServiceOperationEndpointParameters parameters) => new Endpoint(ServiceURL);
    }

    public class AmazonWorkSpacesClient : AmazonServiceClient
    {
        private const string Target = "WorkspacesService";

        public AmazonWorkSpacesClient(AWSCredentials credentials, AmazonWorkSpacesConfig clientConfig) : base(credentials, clientConfig)
        {
        }

        public DescribeWorkspacesResponse DescribeWorkspaces(DescribeWorkspacesRequest request)
        {
            return JsonProtocol.Invoke<DescribeWorkspacesResponse>((ClientConfig)Config, ExplicitAWSCredentials, Target, "DescribeWorkspaces", request, Error);
        }

        public Task<DescribeWorkspacesResponse> DescribeWorkspacesAsync(DescribeWorkspacesRequest request, CancellationToken cancellationToken = default)
        {
            return Send<DescribeWorkspacesResponse>("DescribeWorkspaces", request);
        }

        public Task<DescribeWorkspaceBundlesResponse> DescribeWorkspaceBundlesAsync(DescribeWorkspaceBundlesRequest request, CancellationToken cancellationToken = default)
        {
            return Send<DescribeWorkspaceBundlesResponse>("DescribeWorkspaceBundles", request);
        }

        public Task<DescribeWorkspacesConnectionStatusResponse> DescribeWorkspacesConnectionStatusAsync(DescribeWorkspacesConnectionStatusRequest request, CancellationToken cancellationToken = default)
        {
            return Send<DescribeWorkspacesConnectionStatusResponse>("DescribeWorkspacesConnectionStatus", request);
        }

        public Task<DescribeWorkspaceDirectoriesResponse> DescribeWorkspaceDirectoriesAsync(DescribeWorkspaceDirectoriesRequest request, CancellationToken cancellationToken = default)
        {
            return Send<DescribeWorkspaceDirectoriesResponse>("DescribeWorkspaceDirectories", request);
        }

        public Task<DescribeConnectionAliasesResponse> DescribeConnectionAliasesAsync(DescribeConnectionAliasesRequest request, CancellationToken cancellationToken = default)
        {
            return Send<DescribeConnectionAliasesResponse>("DescribeConnectionAliases", request);
        }

        public Task<DescribeTagsResponse> DescribeTagsAsync(DescribeTagsRequest request, CancellationToken cancellationToken = default)
        {
            return Send<DescribeTagsResponse>("DescribeTags", request);
        }

        private Task<TResponse> Send<TResponse>(string operation, AmazonWebServiceRequest request) where TResponse : AmazonWebServiceResponse
        {
            return JsonProtocol.InvokeAsync<TResponse>((ClientConfig)Config, ExplicitAWSCredentials, Target, operation, request, Error);
        }

        private static System.Exception Error(string message, string code, HttpStatusCode status)
        {
            return new AmazonWorkSpacesException(message, ErrorType.Sender, code, null, status);
        }
    }

    public class AmazonWorkSpacesException : AmazonServiceException
    {
        public AmazonWorkSpacesException(string message, ErrorType errorType, string errorCode, string requestId, HttpStatusCode statusCode)
            : base(message, errorType, errorCode, requestId, statusCode)
        {
        }
    }
}

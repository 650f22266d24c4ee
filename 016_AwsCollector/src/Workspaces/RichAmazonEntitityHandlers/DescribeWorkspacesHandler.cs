/*
 * Lists the WorkSpaces the client can see, one page at a time, with no filters on the request.
 * Like the connection-status handler, it copies each response's NextToken into the request and
 * reports completion when that token is null or empty.
 */
using System;
using System.Threading.Tasks;
using Amazon.WorkSpaces.Model;
using Amazon.WorkSpaces;
using log4net;

namespace AwsCollector.Workspaces.RichAmazonEntitityHandlers
{
    public class DescribeWorkspacesHandler : BaseAsyncAmazonEntityHandler<AmazonWorkSpacesClient, DescribeWorkspacesRequest, DescribeWorkspacesResponse>
    {
        /// <summary>
        /// The static _logger is initialized before any instance constructor runs, so it is already
        /// set when it is passed to the base.
        /// </summary>
        public DescribeWorkspacesHandler(AmazonWorkSpacesClient client) : base(client, _logger)
        {
        }

        private readonly static ILog _logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        protected override DescribeWorkspacesRequest GetRequest()
        {
            return new DescribeWorkspacesRequest();
        }

        protected override Func<DescribeWorkspacesRequest, Task<DescribeWorkspacesResponse>> SendRequestAsync => (request => _client.DescribeWorkspacesAsync(request));

        protected override void SetNextToken(DescribeWorkspacesRequest request, DescribeWorkspacesResponse response)
        {
            request.NextToken = response.NextToken;
        }

        protected override Boolean CheckIfAllEntitiesReceived(DescribeWorkspacesResponse response)
        {
            return String.IsNullOrEmpty(response.NextToken);
        }
    }
}

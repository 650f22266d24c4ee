/*
 * Queries the WorkSpaces connection status for a fixed list of workspace IDs, one page at a time.
 * The four overrides supply the generic base class with its steps: build a request that carries
 * the IDs, send it through the client, copy each response's NextToken onto that request, and treat
 * a null or empty token as the last page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Amazon.WorkSpaces.Model;
using Amazon.WorkSpaces;
using System.Reflection;
using log4net;

namespace AwsCollector.Workspaces.RichAmazonEntitityHandlers
{
    public class DescribeWorkspacesConnectionStatusHandler : BaseAsyncAmazonEntityHandler<AmazonWorkSpacesClient, DescribeWorkspacesConnectionStatusRequest, DescribeWorkspacesConnectionStatusResponse>
    {
        /// <summary>
        /// Stored as given with no null or empty check, and GetRequest hands it to the request
        /// unchanged.
        /// </summary>
        private readonly List<String> _workspaceIds;

        public DescribeWorkspacesConnectionStatusHandler(AmazonWorkSpacesClient client, ILog log, List<String> workspaceIds) : base(client, log)
        {
            this._workspaceIds = workspaceIds;
        }

        private readonly static ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected override DescribeWorkspacesConnectionStatusRequest GetRequest()
        {
            return new DescribeWorkspacesConnectionStatusRequest() { WorkspaceIds = _workspaceIds };
        }

        protected override Func<DescribeWorkspacesConnectionStatusRequest, Task<DescribeWorkspacesConnectionStatusResponse> > SendRequestAsync => request => _client.DescribeWorkspacesConnectionStatusAsync(request);

        protected override void SetNextToken(DescribeWorkspacesConnectionStatusRequest request, DescribeWorkspacesConnectionStatusResponse response)
        {
            request.NextToken = response.NextToken;
        }

        /// <summary>
        /// IsNullOrEmpty is true for both null and an empty string, so either form of a missing
        /// token counts as the last page.
        /// </summary>
        protected override Boolean CheckIfAllEntitiesReceived(DescribeWorkspacesConnectionStatusResponse response)
        {
            return String.IsNullOrEmpty(response.NextToken);
        }
    }
}

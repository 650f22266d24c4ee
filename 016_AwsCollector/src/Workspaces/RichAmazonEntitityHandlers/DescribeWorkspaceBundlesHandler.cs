/*
 * Retrieves WorkSpaces bundle descriptions for a list of bundle ids, walking all result pages with
 * the async paging base.
 */
using Amazon.WorkSpaces;
using Amazon.WorkSpaces.Model;
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;


namespace AwsCollector.Workspaces.RichAmazonEntitityHandlers
{
	public class DescribeWorkspaceBundlesHandler : BaseAsyncAmazonEntityHandler<AmazonWorkSpacesClient, DescribeWorkspaceBundlesRequest, DescribeWorkspaceBundlesResponse>
	{
		private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Assigned to BundleIds when the request is built. The request is built once, so the same
		/// ids apply to every page.
		/// </summary>
		private readonly List<string> _bundleIds;

		public DescribeWorkspaceBundlesHandler(AmazonWorkSpacesClient client, ILog log, List<string> bundleIds) : base(client, log)
		{
			_bundleIds = bundleIds;
		}

		protected override DescribeWorkspaceBundlesRequest GetRequest() => new DescribeWorkspaceBundlesRequest { BundleIds = _bundleIds };
		protected override Func<DescribeWorkspaceBundlesRequest, Task<DescribeWorkspaceBundlesResponse>> SendRequestAsync => request => _client.DescribeWorkspaceBundlesAsync(request);
		/// <summary>
		/// Copies the page cursor onto the request that FetchEntities sends again, so the next
		/// bundle page follows the last one stored.
		/// </summary>
		protected override void SetNextToken(DescribeWorkspaceBundlesRequest request, DescribeWorkspaceBundlesResponse response) => request.NextToken = response.NextToken;
		/// <summary>
		/// An empty or null NextToken signals that no bundle pages remain.
		/// </summary>
		protected override bool CheckIfAllEntitiesReceived(DescribeWorkspaceBundlesResponse response) => String.IsNullOrEmpty(response.NextToken);
	}
}

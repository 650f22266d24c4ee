/*
 * Lists the connection aliases tied to one WorkSpaces resource, page by page, through the async
 * paging base.
 */
using Amazon.WorkSpaces;
using Amazon.WorkSpaces.Model;
using log4net;
using System;
using System.Reflection;
using System.Threading.Tasks;


namespace AwsCollector.Workspaces.RichAmazonEntitityHandlers
{
	public class DescribeConnectionAliasesHandler : BaseAsyncAmazonEntityHandler<AmazonWorkSpacesClient, DescribeConnectionAliasesRequest, DescribeConnectionAliasesResponse>
	{
		private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Copied into ResourceId on every page request, so one handler instance covers exactly one
		/// resource.
		/// </summary>
		private readonly string _resourceId;

		public DescribeConnectionAliasesHandler(AmazonWorkSpacesClient client, ILog log, string resourceId) : base(client, log)
		{
			_resourceId = resourceId;
		}

		protected override DescribeConnectionAliasesRequest GetRequest() => new DescribeConnectionAliasesRequest { ResourceId = _resourceId };
		protected override Func<DescribeConnectionAliasesRequest, Task<DescribeConnectionAliasesResponse>> SendRequestAsync => request => _client.DescribeConnectionAliasesAsync(request);
		/// <summary>
		/// Writes the response cursor into the same request that FetchEntities resends, so the next
		/// call continues after this page.
		/// </summary>
		protected override void SetNextToken(DescribeConnectionAliasesRequest request, DescribeConnectionAliasesResponse response) => request.NextToken = response.NextToken;
		/// <summary>
		/// A null or empty NextToken marks the final page. Any other value sends the loop round
		/// again.
		/// </summary>
		protected override bool CheckIfAllEntitiesReceived(DescribeConnectionAliasesResponse response) => String.IsNullOrEmpty(response.NextToken);
	}
}

/*
 * Collects Directory Service directory descriptions for a set of directory ids, following
 * NextToken across pages via the async paging base.
 */
using Amazon.DirectoryService;
using Amazon.DirectoryService.Model;
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;


namespace AwsCollector.Workspaces.RichAmazonEntitityHandlers
{
	public class DescribeDirectoriesHandler : BaseAsyncAmazonEntityHandler<AmazonDirectoryServiceClient, DescribeDirectoriesRequest, DescribeDirectoriesResponse>
	{
		private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Set as DirectoryIds on the first request. Later pages reuse that request, so every page
		/// filters on the same ids.
		/// </summary>
		private readonly List<string> _directoryIds;

		public DescribeDirectoriesHandler(AmazonDirectoryServiceClient client, ILog log, List<string> directoryIds) : base(client, log)
		{
			_directoryIds = directoryIds;
		}

		protected override DescribeDirectoriesRequest GetRequest() => new DescribeDirectoriesRequest { DirectoryIds = _directoryIds };
		protected override Func<DescribeDirectoriesRequest, Task<DescribeDirectoriesResponse>> SendRequestAsync => request => _client.DescribeDirectoriesAsync(request);
		/// <summary>
		/// Moves the response cursor onto the reused request, letting the next
		/// DescribeDirectoriesAsync call resume after the page already stored.
		/// </summary>
		protected override void SetNextToken(DescribeDirectoriesRequest request, DescribeDirectoriesResponse response) => request.NextToken = response.NextToken;
		/// <summary>
		/// Paging stops once NextToken comes back null or empty.
		/// </summary>
		protected override bool CheckIfAllEntitiesReceived(DescribeDirectoriesResponse response) => String.IsNullOrEmpty(response.NextToken);
	}
}

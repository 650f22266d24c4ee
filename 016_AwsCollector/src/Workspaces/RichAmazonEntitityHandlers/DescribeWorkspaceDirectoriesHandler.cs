/*
 * Fetches WorkSpaces directory registrations for given directory ids. It pages through
 * DescribeWorkspaceDirectories with the async paging base and keeps each raw response.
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
	public class DescribeWorkspaceDirectoriesHandler : BaseAsyncAmazonEntityHandler<AmazonWorkSpacesClient, DescribeWorkspaceDirectoriesRequest, DescribeWorkspaceDirectoriesResponse>
	{
		private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Placed in DirectoryIds on the single request object that FetchEntities reuses for every
		/// page.
		/// </summary>
		private readonly List<string> _directoryIds;

		public DescribeWorkspaceDirectoriesHandler(AmazonWorkSpacesClient client, ILog log, List<string> directoryIds) : base(client, log)
		{
			_directoryIds = directoryIds;
		}

		protected override DescribeWorkspaceDirectoriesRequest GetRequest() => new DescribeWorkspaceDirectoriesRequest { DirectoryIds = _directoryIds };
		protected override Func<DescribeWorkspaceDirectoriesRequest, Task<DescribeWorkspaceDirectoriesResponse>> SendRequestAsync => request => _client.DescribeWorkspaceDirectoriesAsync(request);
		/// <summary>
		/// Copies the cursor from the response into the request. The following
		/// DescribeWorkspaceDirectoriesAsync call then returns the next page instead of repeating
		/// this one.
		/// </summary>
		protected override void SetNextToken(DescribeWorkspaceDirectoriesRequest request, DescribeWorkspaceDirectoriesResponse response) => request.NextToken = response.NextToken;
		/// <summary>
		/// Paging ends when NextToken is null or empty. Any other value makes the base loop request
		/// again.
		/// </summary>
		protected override bool CheckIfAllEntitiesReceived(DescribeWorkspaceDirectoriesResponse response) => String.IsNullOrEmpty(response.NextToken);
	}
}

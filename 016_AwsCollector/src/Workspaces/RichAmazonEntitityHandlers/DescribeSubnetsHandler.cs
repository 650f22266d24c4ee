/*
 * Describes EC2 subnets by id and gathers every page of DescribeSubnets results through the async
 * paging base.
 */
using Amazon.EC2;
using Amazon.EC2.Model;
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;


namespace AwsCollector.Workspaces.RichAmazonEntitityHandlers
{
	public class DescribeSubnetsHandler : BaseAsyncAmazonEntityHandler<AmazonEC2Client, DescribeSubnetsRequest, DescribeSubnetsResponse>
	{
		private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Placed in SubnetIds on the initial request, which is resent unchanged apart from its
		/// cursor.
		/// </summary>
		private readonly List<string> _subnetIds;

		public DescribeSubnetsHandler(AmazonEC2Client client, ILog log, List<string> subnetIds) : base(client, log)
		{
			_subnetIds = subnetIds;
		}

		protected override DescribeSubnetsRequest GetRequest() => new DescribeSubnetsRequest { SubnetIds = _subnetIds };
		protected override Func<DescribeSubnetsRequest, Task<DescribeSubnetsResponse>> SendRequestAsync => request => _client.DescribeSubnetsAsync(request);
		/// <summary>
		/// Carries the returned NextToken into the request so the following call fetches the next
		/// page of subnets.
		/// </summary>
		protected override void SetNextToken(DescribeSubnetsRequest request, DescribeSubnetsResponse response) => request.NextToken = response.NextToken;
		/// <summary>
		/// A null or empty token ends the loop in FetchEntities.
		/// </summary>
		protected override bool CheckIfAllEntitiesReceived(DescribeSubnetsResponse response) => String.IsNullOrEmpty(response.NextToken);
	}
}

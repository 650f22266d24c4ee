/*
 * Async form of the paging base: a subclass exposes SendRequestAsync, and GetAllEntitiesAsync
 * hands it to FetchEntities.
 */
using Amazon.Runtime;
using log4net;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace AwsCollector.Workspaces.RichAmazonEntitityHandlers
{
	public abstract class BaseAsyncAmazonEntityHandler<TClientType, TRequestType, TResponseType> : BaseAmazonEntityHandler<TClientType, TRequestType, TResponseType>
		where TClientType : AmazonServiceClient
		where TRequestType : AmazonWebServiceRequest
		where TResponseType : AmazonWebServiceResponse, new()
	{
		protected abstract Func<TRequestType, Task<TResponseType>> SendRequestAsync { get; }

		public BaseAsyncAmazonEntityHandler(TClientType client, ILog log) : base(client, log) { }

		public async Task<IReadOnlyCollection<TResponseType>> GetAllEntitiesAsync()
		{
			// Pages are awaited one at a time, so requests never overlap and responses keep
			// request order.
			return await FetchEntities(sendRequestAsync: SendRequestAsync);
		}
	}
}

/*
 * Sync form of the paging base: a subclass exposes SendRequest, and GetAllEntities runs
 * FetchEntities with only that delegate.
 */
using Amazon.Runtime;
using log4net;
using System;
using System.Collections.Generic;


namespace AwsCollector.Workspaces.RichAmazonEntitityHandlers
{
	public abstract class BaseSyncAmazonEntityHandler<TClientType, TRequestType, TResponseType> : BaseAmazonEntityHandler<TClientType, TRequestType, TResponseType>
		where TClientType : AmazonServiceClient
		where TRequestType : AmazonWebServiceRequest
		where TResponseType : AmazonWebServiceResponse, new()
	{
		protected abstract Func<TRequestType, TResponseType> SendRequest { get; }

		public BaseSyncAmazonEntityHandler(TClientType client, ILog log) : base(client, log) { }

		public IReadOnlyCollection<TResponseType> GetAllEntities()
		{
			// With no async delegate, FetchEntities never reaches an await, so the returned task
			// is already complete when GetResult reads it.
			return FetchEntities(sendRequest: SendRequest).GetAwaiter().GetResult();
		}
	}
}

/*
 * Pages through an AWS list call until the last page and returns every raw response. Each subclass
 * supplies the first request, a last-page test and a cursor copy step. FetchEntities runs the
 * loop, and the sync and async subclasses choose which send delegate to pass in.
 */
using Amazon.Runtime;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace AwsCollector.Workspaces.RichAmazonEntitityHandlers
{
	public abstract class BaseAmazonEntityHandler<TClientType, TRequestType, TResponseType>
		where TClientType : AmazonServiceClient
		where TRequestType : AmazonWebServiceRequest
		where TResponseType : AmazonWebServiceResponse, new()
	{
		protected readonly ILog _log;
		protected TClientType _client;

		protected abstract TRequestType GetRequest();
		protected abstract void SetNextToken(TRequestType request, TResponseType response);
		protected abstract bool CheckIfAllEntitiesReceived(TResponseType response);

		public BaseAmazonEntityHandler(TClientType client, ILog log)
		{
			_client = client;
			_log = log;
		}

		protected async Task<IReadOnlyCollection<TResponseType>> FetchEntities(
			Func<TRequestType, TResponseType> sendRequest = null,
			Func<TRequestType, Task<TResponseType>> sendRequestAsync = null
		)
		{
			var entities = new List<TResponseType>();

			var request = GetRequest();
			var response = new TResponseType();
			bool allEntitiesReceived = false;

			try
			{
				while (!allEntitiesReceived)
				{
					// The async delegate takes precedence when both are given. If neither is set,
					// the call throws, the catch logs it, and an empty list is returned.
					response = sendRequestAsync != null ? await sendRequestAsync(request) : sendRequest(request);

					entities.Add(response);

					allEntitiesReceived = CheckIfAllEntitiesReceived(response);
					if (!allEntitiesReceived)
					{
						// The same request object is changed and resent, so each pass asks for the
						// page after the one just stored.
						SetNextToken(request, response);
					}
				}
			}
			catch (Exception e)
			{
				// The logged request still holds the cursor of the failing page. Pages fetched
				// before the error are still returned and are not discarded.
				string serializedRequest = JsonConvert.SerializeObject(request);
				string errorMessage = String.Format("Error occurs while getting all records via \"{0}\". ", typeof(TClientType)) +
					String.Format("Request type: {0}. ", typeof(TRequestType)) +
					String.Format("Response type: {0}. ", typeof(TResponseType)) +
					"Request data: " + serializedRequest + ".";
				_log.Error(errorMessage, e);
			}

			return entities;
		}
	}
}

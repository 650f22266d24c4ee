/*
 * Builds a cloud accessor whose HTTP clients share one request counter handler and one request
 * incrementer with the accessor itself. CreateHttpClientFactory registers the auth and API named
 * clients, then inserts the counter handler at the front of the API client's pipeline only, so it
 * sees API traffic but not auth calls.
 */
using App;
using AzureCloud.API.Extensions;
using AzureCloud.API.Http;
using AzureCloud.API.Interfaces;
using AzureCloud.API.Settings;
using System.Net;

namespace AzureCloud.API.Services
{
	public sealed class AzureCloudAccessorFactory : ICloudAccessorFactory
	{
		public ICloudAccessor Create(AzureConnectionSettings connectionSettings, IWebProxy proxy = null)
		{
			var messageHandler = new RequestCounterMessageHandler();
			var increasable = new RequestIncrementer(new CounterSource());

			var httpClientFactory = CreateHttpClientFactory(messageHandler, proxy, increasable);

			var accessor = CloudAccessorBuilder.Build(
				connectionSettings,
				httpClientFactory,
				new PollingIntervalProvider(),
				new PassthroughApiVersionProvider(),
				messageHandler,
				increasable);

			return accessor;
		}

		internal static IHttpClientFactory CreateHttpClientFactory(RequestCounterMessageHandler requestCounterMessageHandler = null, IWebProxy proxy = null, IIncreasable increasable = null)
		{
			// Null arguments get fresh instances, so callers that share no counters still get a
			// working factory.
			if (requestCounterMessageHandler == null)
			{
				requestCounterMessageHandler = new RequestCounterMessageHandler();
			}

			if (increasable == null)
			{
				increasable = new RequestIncrementer(new CounterSource());
			}

			var factory = new HttpClientFactoryBuilder()
				.AddCoreHttpClients(increasable, proxy);

			factory.GetNamedClientBuilder(AzureConstants.AzureApiClientName)
				.InsertDelegatingHandler(0, () => requestCounterMessageHandler);

			return factory.Build();
		}
	}
}

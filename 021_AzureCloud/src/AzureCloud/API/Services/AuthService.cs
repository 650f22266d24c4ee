/*
 * Acquires app-only bearer tokens for Azure through MSAL's confidential client flow. The
 * constructor validates its inputs and builds one confidential client bound to the chosen cloud's
 * authority for the given directory, with MSAL's HTTP traffic routed through the supplied factory.
 * GetAccessToken requests tokens for the stored scopes and wraps each in a Bearer header. On
 * failure it logs and rethrows an AzureAuthenticationException carrying any error body parsed from
 * the service response.
 */
using AzureCloud.API.Exceptions;
using AzureCloud.API.Http;
using AzureCloud.API.Interfaces;
using AzureCloud.API.Settings;
using log4net;
using Microsoft.Identity.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace AzureCloud.API.Services
{
	/// <summary>
	/// Built-in access token provider for Microsoft Azure.
	/// </summary>
	public class AuthService : IAuthService
	{
		private static readonly ILog Logger = LogManager.GetLogger(typeof(AuthService));
		/// <summary>
		/// Settings for parsing token-endpoint error bodies, whose JSON uses snake_case property
		/// names; built once in the static constructor.
		/// </summary>
		private static readonly JsonSerializerSettings Options;

		static AuthService()
		{
			Options = new JsonSerializerSettings
			{
				// The likelyhood of the endpoint switching from snake case
				// in the near future is unlikely, so to reduce the initial
				// inital object intialization time, go ahead and use it for this
				// once-per-application use case. Every other endpoint serializes
				// with camelCase
				ContractResolver = new DefaultContractResolver
				{
					NamingStrategy = new SnakeCaseNamingStrategy()
				}
			};
		}

		private readonly IConfidentialClientApplication _client;
		private readonly string[] _scopes;

		public AuthService(
			AzureCloud.API.Settings.ConnectionType connectionType,
			string[] scopes,
			string directoryId,
			string clientId,
			string secretKey,
			IHttpClientFactory httpClientFactory)
		{
			// Every required argument is checked before MSAL is touched, so bad input fails with
			// an argument exception here rather than later during token acquisition.
			if (httpClientFactory == null)
			{
				throw new ArgumentNullException(nameof(httpClientFactory));
			}

			if (string.IsNullOrEmpty(directoryId))
			{
				throw new ArgumentException("Value cannot be null or empty.", nameof(directoryId));
			}

			if (string.IsNullOrEmpty(clientId))
			{
				throw new ArgumentException("Value cannot be null or empty.", nameof(clientId));
			}

			if (string.IsNullOrEmpty(secretKey))
			{
				throw new ArgumentException("Value cannot be null or empty.", nameof(secretKey));
			}

			if (scopes == null || !scopes.Any())
			{
				throw new ArgumentException("Value cannot be null or empty.", nameof(scopes));
			}

		// The true argument has MSAL validate the authority; an unsupported connection type throws
		// NotSupportedException from GetAzureCloudInstance at this point.
		_client = ConfidentialClientApplicationBuilder
				.Create(clientId)
				.WithAuthority(GetAzureCloudInstance(connectionType), directoryId, true)
				.WithClientSecret(secretKey)
				.WithHttpClientFactory(new MsalHttpClientFactoryAdapter(httpClientFactory))
				.Build();

			_scopes = scopes;
		}

		/// <summary>
		/// Enables the default factory to support creating named
		/// http clients based on the current HttpClient factory
		/// type
		/// </summary>
		private sealed class MsalHttpClientFactoryAdapter : IMsalHttpClientFactory
		{
			private readonly IHttpClientFactory _clientFactory;

			public MsalHttpClientFactoryAdapter(IHttpClientFactory clientFactory)
			{
				_clientFactory = clientFactory;
			}

			/// <summary>
			/// MSAL calls this for its HTTP client, so token requests use whatever client the
			/// factory registers under the auth client name.
			/// </summary>
			public HttpClient GetHttpClient()
			{
				return _clientFactory.Create(AzureConstants.AuthClientName);
			}
		}

		public string ClientId => _client.AppConfig.ClientId;

		private static AzureCloudInstance GetAzureCloudInstance(AzureCloud.API.Settings.ConnectionType connectionType)
		{
			// Only Commercial and UsGovernment map to an MSAL cloud; any other value throws.
			switch (connectionType)
			{
				case AzureCloud.API.Settings.ConnectionType.Commercial:
					return AzureCloudInstance.AzurePublic;
				case AzureCloud.API.Settings.ConnectionType.UsGovernment:
					return AzureCloudInstance.AzureUsGovernment;
				default:
					throw new NotSupportedException($"Connection type is not supported: {connectionType}");
			}
		}

		/// <summary>
		/// Receives an access token from the Azure active directory.
		/// </summary>
		/// <returns>Access token.</returns>
		public async Task<AuthenticationHeaderValue> GetAccessToken(System.Threading.CancellationToken cancellationToken)
		{
			try
			{
				// MSAL may answer from its token cache, so repeated calls need not each reach the
				// service.
				var authResult = await _client.AcquireTokenForClient(_scopes).ExecuteAsync(cancellationToken);
				return new AuthenticationHeaderValue("Bearer", authResult.AccessToken);
			}
			catch (Exception ex)
			{
				Logger.Error("Failed to acquire access token", ex);
				// Only MsalServiceException carries a response body; for other exceptions,
				// cancellation included, the error detail passed on is null.
				throw new AzureAuthenticationException($"Failed to acquire access token: {ex.Message}", ex, GetAuthResponse((ex as MsalServiceException)?.ResponseBody));
			}
		}

		private static AzureAuthenticationError GetAuthResponse(string responseFromMsal)
		{
			// Missing or unparsable bodies give null instead of throwing, so the error wrapping in
			// GetAccessToken cannot itself fail.
			if (string.IsNullOrEmpty(responseFromMsal))
			{
				return null;
			}

			try
			{
				return JsonConvert.DeserializeObject<AzureAuthenticationError>(responseFromMsal, Options);
			}
			catch
			{
				return null;
			}
		}
	}
}

using ZalriVio.SBA.Store.Client;
using ZalriVio.SBA.Store.Contracts.DownloadSba;
using ZalriVio.SBA.Store.Contracts.GetEula;
using ZalriVio.SBA.Store.Contracts.GetSbaActions;
using ZalriVio.SBA.Store.Contracts.GetSbaSummary;
using ZalriVio.SBA.Store.Contracts.GetSbaUpdates.CheckPopularityUpdateStatus;
using ZalriVio.SBA.Store.Contracts.GetSbaUpdates.CheckRepositoryUpdateStatus;
using ZalriVio.SBA.Store.Contracts.GetSbaUpdates.GetPopularityUpdates;
using ZalriVio.SBA.Store.Contracts.GetSbaUpdates.GetRepositoryUpdates;
using log4net;
using CalnoRix.ZalriVio.Store.Services;
using System;
using System.Linq;
using CalnoRix.Configuration.Services;

namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Core
{
	/// <summary>
	/// provide service layer functionality for <see cref="CalnoRix.UMPrivateCloud.Lib.UMPrivateCloudServiceProvider"/>
	/// </summary>
	public class CoreSbaStoreClientWrapper : IStoreServiceProvider
	{
		private readonly IServiceClientFactory<ISbaStoreClient> _clientFactory;

		/// <summary>
		/// ctor
		/// </summary>
		public CoreSbaStoreClientWrapper(IServiceClientFactory<ISbaStoreClient> clientFactory)
		{
			_clientFactory = clientFactory;
		}


		private static readonly ILog _logger = LogManager.GetLogger(nameof(CoreSbaStoreClientWrapper));
		/// <summary>
		/// A client is obtained from the factory on every access, so each call below asks the
		/// factory once; whether that reuses an instance depends on the factory.
		/// </summary>
		private ISbaStoreClient Client => _clientFactory.GetServiceClient();

		/// <summary>
		/// Interface method implementation
		/// </summary>
		/// <param name="request">An instance of <see cref="StoreBaseRequest"/></param>
		/// <returns>A <see cref="StoreStatusResponse"/> instance. Where StatusCode = 200 if we were able to check about SBA updates in the repository.</returns>
		public StoreStatusResponse CheckRepositoryUpdateStatus(StoreBaseRequest request)
		{
			// A fresh correlation id per call is passed to the store and logged with the start
			// entry, so the start and success log lines of one request can be matched.
			var correlationId = Guid.NewGuid();
			_logger.Debug($"Request {nameof(CheckRepositoryUpdateStatus)} request_state=start correlation_id={correlationId}");

			// call SbaStore service
			var response = Client.CheckRepositoryUpdateStatus(
				new CheckRepositoryUpdateStatusRequest
				{
					StoreId = ParseStoreId(request.StoreDescriptor.StoreId),
					RepositorySqn = ValidateRepositorySqn(request.StoreDescriptor.RepositorySQN),

				}, correlationId).GetAwaiter().GetResult();

			// This line reads response.Data.HasUpdates, so a response without Data throws here
			// before mapping. No success line is logged when the store call throws, leaving only
			// the start entry for that correlation id.
			_logger.Debug($"Request {nameof(CheckRepositoryUpdateStatus)} request_state=success status_code={response.StatusCode} correlation_id={response.CorrelationId} has_updates={response.Data.HasUpdates}");

			// convert response to UMPrivateCloud response structure
			return CoreSbaStoreToDtoMappers.FromServiceContract(response.Data);
		}


		/// <summary>
		/// Interface method implementation
		/// </summary>
		/// <param name="request">An instance of <see cref="StoreBaseRequest"/></param>
		/// <returns><see cref="StoreUpdatesResponse"/></returns>
		public StoreUpdatesResponse GetRepositoryUpdates(StoreBaseRequest request)
		{
			var correlationId = Guid.NewGuid();
			_logger.Debug($"Request {nameof(GetRepositoryUpdates)} request_state=start correlation_id={correlationId}");

			// call SbaStore service
			var response = Client.GetRepositoryUpdates(
				new GetRepositoryUpdatesRequest
				{
					StoreId = ParseStoreId(request.StoreDescriptor.StoreId),
					RepositorySqn = ValidateRepositorySqn(request.StoreDescriptor.RepositorySQN)

				}, correlationId).GetAwaiter().GetResult();

			_logger.Debug($"Request {nameof(GetRepositoryUpdates)} request_state=success status_code={response.StatusCode} correlation_id={response.CorrelationId}");

			// convert response to UMPrivateCloud response structure
			return CoreSbaStoreToDtoMappers.FromServiceContract(response.Data);
		}

		/// <summary>
		/// Interface method implementation
		/// </summary>
		/// <param name="request">An instance of <see cref="DownloadSBARequest"/></param>
		/// <returns><see cref="DownloadSBAResponse"/></returns>
		public DownloadSBAResponse DownloadSBA(DownloadSBARequest request)
		{
			var correlationId = Guid.NewGuid();
			_logger.Debug($"Request {nameof(DownloadSBA)} request_state=start correlation_id={correlationId}");

			// Every entry in IdCollection must be a valid Guid string; one bad or null entry
			// throws before any request is sent. An empty collection sends a request with no ids.
			var response = Client.DownloadSba(new DownloadSbaRequest
				{
					SbaIds = request.IdCollection.Select(x => new Guid(x)).ToList(),
					UserName = request.UserName
				}
				, correlationId).GetAwaiter().GetResult();

			_logger.Debug($"Request {nameof(DownloadSBA)} request_state=success status_code={response.StatusCode} correlation_id={response.CorrelationId}");

			// convert response to UMPrivateCloud response structure
			return CoreSbaStoreToDtoMappers.FromServiceContract(response.Data);
		}

		/// <summary>
		/// Interface method implementation
		/// </summary>
		/// <param name="request">An instance of <see cref="DownloadSBARequest"/></param>
		/// <returns><see cref="DownloadSBAResponse"/></returns>
		public DownloadSBAResponse GetSbaSummaryRow(DownloadSBARequest request)
		{
			var correlationId = Guid.NewGuid();
			_logger.Debug($"Request {nameof(GetSbaSummaryRow)} request_state=start correlation_id={correlationId}");

			// The summary request reuses DownloadSBARequest but takes only its ids; the user name
			// is not sent.
			var response = Client.GetSbaSummary(new GetSbaSummaryRequest
				{
					SbaIds = request.IdCollection.Select(x => new Guid(x)).ToList(),
				}
				, correlationId).GetAwaiter().GetResult();

			_logger.Debug($"Request {nameof(GetSbaSummaryRow)} request_state=success status_code={response.StatusCode} correlation_id={response.CorrelationId}");

			// convert response to UMPrivateCloud response structure
			return CoreSbaStoreToDtoMappers.FromServiceContract(response.Data);
		}

		/// <summary>
		/// Interface method implementation
		/// </summary>
		/// <param name="request">An instance of <see cref="StoreBaseRequest"/></param>
		/// <returns><see cref="StoreStatusResponse"/></returns>
		public StoreStatusResponse CheckPoularityUpdateStatus(StoreBaseRequest request)
		{
			var correlationId = Guid.NewGuid();
			_logger.Debug($"Request {nameof(CheckPoularityUpdateStatus)} request_state=start correlation_id={correlationId}");

			// The popularity sequence number goes through the same clamp as the repository one, so
			// values of zero or below are sent as 0.
			var response = Client.CheckPopularityUpdateStatus(new CheckPopularityUpdateStatusRequest
					{
						StoreId = ParseStoreId(request.StoreDescriptor.StoreId),
						PopularitySqn = ValidateRepositorySqn(request.StoreDescriptor.PopularitySQN)
					}
					, correlationId).GetAwaiter().GetResult();

			_logger.Debug($"Request {nameof(CheckPoularityUpdateStatus)} request_state=success status_code={response.StatusCode} correlation_id={response.CorrelationId}");

			// convert response to UMPrivateCloud response structure
			return CoreSbaStoreToDtoMappers.FromServiceContract(response.Data);
		}

		/// <summary>
		/// Interface method implementation
		/// </summary>
		/// <param name="request">An instance of <see cref="GetEULARequest"/></param>
		/// <returns><see cref="GetEULAResponse"/></returns>
		public GetEULAResponse GetEULA(GetEULARequest request)
		{
			var correlationId = Guid.NewGuid();
			_logger.Debug($"Request {nameof(GetEULA)} request_state=start correlation_id={correlationId}");

			// The task is held in a variable and then resolved on the next line; the behaviour is
			// the same as the inline form used by the other methods.
			var responseTask = Client.GetEula(new GetEulaRequest
				{
					EulaVersion = request.EULAId
				}
				,correlationId);

			var response = responseTask.GetAwaiter().GetResult();

			_logger.Debug($"Request {nameof(GetEULA)} request_state=success status_code={response.StatusCode} correlation_id={response.CorrelationId}");

			// convert response to UMPrivateCloud response structure
			return CoreSbaStoreToDtoMappers.FromServiceContract(response.Data);
		}

		/// <summary>
		/// Interface method implementation
		/// </summary>
		/// <param name="request">An instance of <see cref="StoreBaseRequest"/></param>
		/// <returns><see cref="StorePopularityResponse"/></returns>
		public StorePopularityResponse GetPopularityUpdates(StoreBaseRequest request)
		{
			var correlationId = Guid.NewGuid();
			_logger.Debug($"Request {nameof(GetPopularityUpdates)} request_state=start correlation_id={correlationId}");

			var response = Client.GetPopularityUpdates(new GetPopularityUpdatesRequest
				{
					StoreId = ParseStoreId(request.StoreDescriptor.StoreId),
					PopularitySqn = ValidateRepositorySqn(request.StoreDescriptor.PopularitySQN)
				}
				, correlationId).GetAwaiter().GetResult();

			_logger.Debug($"Request {nameof(GetPopularityUpdates)} request_state=success status_code={response.StatusCode} correlation_id={response.CorrelationId}");

			// convert response to UMPrivateCloud response structure
			return CoreSbaStoreToDtoMappers.FromServiceContract(response.Data);
		}

		/// <summary>
		/// Interface method implementation
		/// </summary>
		/// <param name="request">An instance of <see cref="ShareSBARequest"/></param>
		/// <returns><see cref="StoreBaseResponse"/> where StatusCode = 200 if sucessfuly.</returns>
		public StoreBaseResponse ShareSBA(ShareSBARequest request)
		{
			var correlationId = Guid.NewGuid();
			_logger.Debug($"Request {nameof(ShareSBA)} request_state=start correlation_id={correlationId}");

			// The request is mapped to the store contract before the call, and the whole response,
			// not response.Data, is mapped back, since sharing returns only a status.
			var response = Client.ShareSba(DtoToCoreSbaStoreMappers.ToServiceContract(request), correlationId).GetAwaiter().GetResult();

			_logger.Debug($"Request {nameof(ShareSBA)} request_state=success status_code={response.StatusCode} correlation_id={response.CorrelationId}");

			return CoreSbaStoreToDtoMappers.FromServiceContract(response);
		}

		/// <summary>
		/// Validates and returns a valid <see cref="long"/> repository SQN value.
		/// </summary>
		private long ValidateRepositorySqn(long repositorySqn)
		{
			// Clamps negative and zero sequence numbers to 0, so a store that has never synced (or
			// holds a corrupt value) asks for updates from the start. Example: -5 becomes 0, 0
			// stays 0, 42 stays 42. Used for both repository and popularity sequence numbers.
			return repositorySqn <= 0 ? 0 : repositorySqn;
		}

		/// <summary>
		/// Converts a store id to a <see cref="Guid"/>, <see cref="Guid.Empty"/> when no id is given.
		/// </summary>
		private Guid? ParseStoreId(string storeId)
		{
			// A null id maps to Guid.Empty rather than null, so the request always carries a store
			// id. An empty or malformed string is not caught here: the Guid constructor throws
			// FormatException, and ArgumentNullException is avoided only for null.
			return storeId == null ? Guid.Empty : new Guid(storeId);
		}
	}
}

/*
 * Sends a batch of records to the independent sites service as one folder aggregation submission
 * for the current site. The constructor takes three collaborators and rejects null for each.
 * UploadRecordsAsync serializes the records, builds a request with the site id parsed as a Guid
 * and the protobuf format, gets a service client, and awaits the submit under a new correlation
 * id. When the client throws its protobuf client exception, the failure is logged with its status
 * code and correlation id and then rethrown unchanged.
 */
using ZalriVio.IndependentSites.Client;
using ZalriVio.IndependentSites.Contracts;
using ZalriVio.IndependentSites.Contracts.FolderAggregation;
using CalnoRix.ZalriVio.Schema;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace FolderTreeSync {
	internal class AggregationDataSubmitter : IAggregationConfig, IRecordUploader {
		private static readonly ILog Logger = LogManager.GetLogger(nameof(AggregationDataSubmitter));

		private readonly IIndependentSitesHelper _independentSitesHelper;
		private readonly IRecordDataSerializer _aggregationDataSerializer;
		private readonly IIndependentSitesClientManager _independentSitesClientManager;

		public AggregationDataSubmitter(

				IIndependentSitesHelper independentSitesHelper,
				IRecordDataSerializer aggregationDataSerializer,
				IIndependentSitesClientManager independentSitesClientManager) {
			_independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException(nameof(independentSitesHelper));
			_aggregationDataSerializer = aggregationDataSerializer ?? throw new ArgumentNullException(nameof(aggregationDataSerializer));
			_independentSitesClientManager = independentSitesClientManager  ?? throw new ArgumentNullException(nameof(independentSitesClientManager));
		}

		public async Task UploadRecordsAsync(IReadOnlyCollection<ZalriVioRecordData> records, CancellationToken cancellationToken) {
			SubmitFolderAggregationDataRequest submitRequest = new SubmitFolderAggregationDataRequest {
				SiteId = Guid.Parse( _independentSitesHelper.CurrentSiteId ),
				AggregationData = _aggregationDataSerializer.Serialize( records ),
				DataFormat = DataFormat.Protobuf
			};

			IIndependentSitesClient client = _independentSitesClientManager.GetIndependentSitesServiceClient();
			// A new id on each call lets the start, success and failure log lines of one upload be
			// matched.
			Guid correlationId = Guid.NewGuid();

			try {
				Logger.Debug( $"event_name=SubmittingFolderAggregationData correlation_id={correlationId}" );
				await client.SubmitFolderAggregationData( submitRequest, correlationId, cancellationToken );
				Logger.Debug( $"event_name=SubmittedFolderAggregationData correlation_id={correlationId}" );
			} catch ( ZalriVio.Client.Base.BaseProtobufClientException e ) {
				Logger.Error( $"event_name=SubmitFolderAggregationDataFailed status_code={e.StatusCode} correlation_id={correlationId}", e );
				// A bare throw keeps the original stack trace, and other exception types pass
				// through without being logged here.
				throw;
			}
		}
	}
}

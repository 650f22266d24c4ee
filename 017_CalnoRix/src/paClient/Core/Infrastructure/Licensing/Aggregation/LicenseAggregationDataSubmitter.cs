/*
 * Serializes a collection of local license records into one aggregation body and hands it, with a
 * client manager and cancellation token, to a helper that submits it to independent remote sites.
 * The three collaborators come in through the constructor and stay fixed for the object's life, so
 * every submission uses the same serializer, helper and client manager.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;
using CalnoRix.ZalriVio.Schema;

namespace paClient.Core.Infrastructure.Licensing.Aggregation
{
    internal class LicenseAggregationDataSubmitter : ILicenseAggregationDataSubmitter
    {
        private readonly IIndependentSitesHelper _independentSitesHelper;
        private readonly IAggregationDataSerializer _aggregationDataSerializer;
        private readonly IIndependentSitesClientManager _independentSitesClientManager;

        public LicenseAggregationDataSubmitter(IIndependentSitesHelper independentSitesHelper, IAggregationDataSerializer aggregationDataSerializer, IIndependentSitesClientManager independentSitesClientManager)
        {
            // Each dependency is checked here, and a null one throws ArgumentNullException, so
            // SubmitAggregationData can use all three fields without null checks.
            _independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException(nameof(independentSitesHelper));
            _aggregationDataSerializer = aggregationDataSerializer ?? throw new ArgumentNullException(nameof(aggregationDataSerializer));
            _independentSitesClientManager = independentSitesClientManager ?? throw new ArgumentNullException(nameof(independentSitesClientManager));
        }

        private static readonly ILog _logger = LogManager.GetLogger(nameof(LicenseAggregationDataSubmitter));

        public async Task SubmitAggregationData(IReadOnlyCollection<ZalriVioRecordData> localLicenseData, CancellationToken cancellationToken)
        {
            var aggregationBody = _aggregationDataSerializer.Serialize(localLicenseData);
            // Serialization runs first, so the helper receives only the finished body; the client
            // manager and token are passed through unchanged.
            _independentSitesHelper.SubmitDataToIndependentRemoteSites(aggregationBody, _independentSitesClientManager, cancellationToken);
        }
    }
}

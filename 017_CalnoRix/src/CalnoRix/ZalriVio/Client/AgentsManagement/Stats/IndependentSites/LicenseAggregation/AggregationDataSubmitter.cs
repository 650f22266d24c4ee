/*
 * Holds the three collaborators that a submitter of aggregation data needs and checks each of them
 * in the constructor. The class is partial and implements HZV and OYV, so its working members are
 * declared outside this file and use these fields. A null argument throws ArgumentNullException
 * right away, which means the fields are never null after construction.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LicenseAggregation
{
    using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.Events;
    using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LicenseAggregation;
    using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
    using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;
    using CalnoRix.ZalriVio.Schema;
    using System;
    using log4net;

    internal partial class AggregationDataSubmitter : HZV, OYV
    {
        private readonly IIndependentSitesHelper _independentSitesHelper;
        /// <summary>
        /// Typed as GYV; the constructor takes it by that name as an aggregation data serializer.
        /// </summary>
        private readonly GYV _aggregationDataSerializer;
        private readonly IIndependentSitesClientManager _independentSitesClientManager;

        public AggregationDataSubmitter(
            IIndependentSitesHelper independentSitesHelper,
            GYV aggregationDataSerializer,
            IIndependentSitesClientManager independentSitesClientManager)
        {
            _independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException(nameof(independentSitesHelper));
            _aggregationDataSerializer = aggregationDataSerializer ?? throw new ArgumentNullException(nameof(aggregationDataSerializer));
            _independentSitesClientManager = independentSitesClientManager
                ?? throw new ArgumentNullException(nameof(independentSitesClientManager));
        }

        /// <summary>
        /// Static log4net logger shared by all instances, named with the class name as a fixed
        /// string.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger("AggregationDataSubmitter");
    }
}

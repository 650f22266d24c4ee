/*
 * Checks and stores three collaborators for the submitter: a sites helper, an aggregation-data
 * serializer of type RZX, and a sites client manager. The class implements WSX and PZX and writes
 * through a log4net logger named after the class.
 */
using System;
using log4net;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LicenseAggregation;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.TcpHandling;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;
using CalnoRix.ZalriVio.Schema;

namespace A
{
    internal class AggregationDataSubmitter : WSX, PZX
    {
        private static readonly ILog Log = LogManager.GetLogger("AggregationDataSubmitter");
        private readonly IIndependentSitesHelper independentSitesHelper;
        private readonly RZX aggregationDataSerializer;
        private readonly IIndependentSitesClientManager independentSitesClientManager;

        /// <summary>
        /// Every argument is required, and a null throws ArgumentNullException naming that
        /// parameter. An instance therefore always holds all three references.
        /// </summary>
        public AggregationDataSubmitter(IIndependentSitesHelper independentSitesHelper, RZX aggregationDataSerializer, IIndependentSitesClientManager independentSitesClientManager)
        {
            this.independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException(nameof(independentSitesHelper));
            this.aggregationDataSerializer = aggregationDataSerializer ?? throw new ArgumentNullException(nameof(aggregationDataSerializer));
            this.independentSitesClientManager = independentSitesClientManager ?? throw new ArgumentNullException(nameof(independentSitesClientManager));
        }
    }
}

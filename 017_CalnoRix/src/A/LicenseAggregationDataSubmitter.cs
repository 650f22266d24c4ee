/*
 * Checks and stores the same three collaborators as the other submitter: a sites helper, an RZX
 * serializer and a sites client manager. This class implements FSX and PZX instead and logs
 * through its own named log4net logger.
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
    internal class LicenseAggregationDataSubmitter : FSX, PZX
    {
        private static readonly ILog Log = LogManager.GetLogger("LicenseAggregationDataSubmitter");
        private readonly IIndependentSitesHelper independentSitesHelper;
        private readonly RZX aggregationDataSerializer;
        private readonly IIndependentSitesClientManager independentSitesClientManager;

        /// <summary>
        /// Each argument is mandatory, and a null throws ArgumentNullException with the parameter
        /// name. Construction therefore either fails at once or yields an instance holding all
        /// three references.
        /// </summary>
        public LicenseAggregationDataSubmitter(IIndependentSitesHelper independentSitesHelper, RZX aggregationDataSerializer, IIndependentSitesClientManager independentSitesClientManager)
        {
            this.independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException(nameof(independentSitesHelper));
            this.aggregationDataSerializer = aggregationDataSerializer ?? throw new ArgumentNullException(nameof(aggregationDataSerializer));
            this.independentSitesClientManager = independentSitesClientManager ?? throw new ArgumentNullException(nameof(independentSitesClientManager));
        }
    }
}

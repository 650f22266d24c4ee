/*
 * Binds the generic sync loop to public configuration components and the public service client. It
 * supplies its own logger and a background runspace named after the class. Everything else,
 * including polling, failure handling and the connection events, is inherited unchanged.
 */
using ZalriVio.Configuration.Client;
using log4net;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces.Threading;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    public class CorePublicConfigurationSyncLoop : CoreBaseConfigurationSyncLoop<IConfigurationComponent, IConfigurationServiceClient>, ICorePublicConfigurationSyncLoop
    {
        private readonly ICoreRunspace _coreRunspace;
        private readonly ILog _log = LogManager.GetLogger("CalnoRix.ZalriVio.CoreAdapters.CorePublicConfigurationSyncLoop");

        public CorePublicConfigurationSyncLoop(IReadCorePublicConfigurationClient readCoreConfigurationClient,
                                               ICorePublicConfigurationComponentsHelper configurationComponentsHelper,
                                               ICoreRunspaceFactory runspaceFactory,
                                               ICorePublicConfigurationStatsInspector configurationStatsInspector) : base(readCoreConfigurationClient, configurationComponentsHelper, configurationStatsInspector)
        {
            // Created once per instance; every Activate call builds its poll job on this same
            // runspace.
            _coreRunspace = runspaceFactory.CreateBackgroundCoreRunspace(nameof(CorePublicConfigurationSyncLoop));
        }

        #region Overrides of CoreBaseConfigurationSyncLoop<IConfigurationComponent,IConfigurationServiceClient>

        protected override ILog Log => _log;

        /// <summary>
        /// Sealed, so subclasses cannot replace the runspace that the poll job runs on.
        /// </summary>
        protected sealed override ICoreRunspace Runspace => _coreRunspace;

        #endregion
    }
}

/*
 * Connects the public-configuration sync loop to the shared base class, in the same way as the
 * common loop. The constructor passes the read client, the components helper and the stats
 * inspector to the base. It also creates a named logger and a background runspace, and the Log and
 * Runspace overrides expose them.
 */
#nullable enable
using log4net;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces.Threading;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    public partial class CorePublicConfigurationSyncLoop : CoreBaseConfigurationSyncLoop<IConfigurationComponent, global::ZalriVio.Configuration.Client.IConfigurationServiceClient>, ICorePublicConfigurationSyncLoop
    {
        public CorePublicConfigurationSyncLoop(
            IReadCorePublicConfigurationClient readCoreConfigurationClient,
            ICorePublicConfigurationComponentsHelper configurationComponentsHelper,
            ICoreRunspaceFactory runspaceFactory,
            ICorePublicConfigurationStatsInspector configurationStatsInspector
        ) : base(readCoreConfigurationClient, configurationComponentsHelper, configurationStatsInspector)
        {
            _log = LogManager.GetLogger("CalnoRix.ZalriVio.CoreAdapters.CorePublicConfigurationSyncLoop");
            // Each instance gets one background runspace, named after this class, and the sealed
            // Runspace override always returns it.
            _runspace = runspaceFactory.CreateBackgroundCoreRunspace(nameof(CorePublicConfigurationSyncLoop));
        }

        protected override ILog Log => _log;

        protected sealed override ICoreRunspace Runspace => _runspace;
    }
}

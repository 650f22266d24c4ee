/*
 * Connects the common-configuration sync loop to its shared base class. The constructor passes the
 * read client, the components helper and the stats inspector to the base. It then creates a named
 * log4net logger and a background runspace, and exposes them to the base through the Log and
 * Runspace overrides.
 */
#nullable enable
using log4net;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces.Threading;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    public partial class CoreCommonConfigurationSyncLoop : CoreBaseConfigurationSyncLoop<ICommonConfigurationComponent, global::ZalriVio.Configuration.Common.Client.ICommonConfigurationServiceClient>, ICoreCommonConfigurationSyncLoop
    {
        public CoreCommonConfigurationSyncLoop(
            IReadCoreCommonConfigurationClient readCoreConfigurationClient,
            ICoreCommonConfigurationComponentsHelper configurationComponentsHelper,
            ICoreRunspaceFactory runspaceFactory,
            ICoreCommonConfigurationStatsInspector configurationStatsInspector
        ) : base(readCoreConfigurationClient, configurationComponentsHelper, configurationStatsInspector)
        {
            _log = LogManager.GetLogger("CalnoRix.ZalriVio.CoreAdapters.CoreCommonConfigurationSyncLoop");
            // The runspace is created once per loop instance and is named after this class. The
            // sealed override below returns this same runspace every time.
            _runspace = runspaceFactory.CreateBackgroundCoreRunspace(nameof(CoreCommonConfigurationSyncLoop));
        }

        protected override ILog Log => _log;

        protected sealed override ICoreRunspace Runspace => _runspace;
    }
}

/*
 * Channel state for an AWS extension source that ties a catalog provider into the base extension
 * channel. The constructor records the catalog's version and starts the provider. The source
 * handler then gets that same provider, along with the engine's records database, location
 * dispatcher and the extension connection. Connection settings carry the recorded version.
 */
using System.ServiceModel;
using CalnoRix.ZalriVio.Client.CUCatalogService;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.LocationService;
using CalnoRix.ZalriVio.Cloud.AmazonServices;
using CalnoRix.ZalriVio.Client.Extensions;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public class AwsSourceChannelState : ExtensionSourceChannelState
    {
        private ICUCatalogProvider _cuCatalogService;
        /// <summary>
        /// Captured once in the constructor, so connection settings report the version as it was at
        /// construction.
        /// </summary>
        private long? _catalogVersion;
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="record">Extesion connection record.</param>
        /// <param name="engine">information source engine instance</param>
        public AwsSourceChannelState(IExtensionConnectionRecord record, IInformationSourceEngine engine, ICUCatalogProvider catalogService)
            : base(record, engine)
        {
            _catalogVersion = catalogService?.Catalog.Version;
            _cuCatalogService = catalogService;
            _cuCatalogService.StartProvider();
        }

        protected override IExtensionSourceEventHandler CreateSourceHandler()
        {
            // Hands the handler the provider instance that was started in the constructor.
            return new AwsSourceEventHandler(InformationSourceEngine.RecordsDB, _cuCatalogService, InformationSourceEngine, InformationSourceEngine.LocationDispatcher, ExtensionConnection);
        }

        public override CalnoRix.ZalriVio.Hypervisors.VMConnectionSettings CreateConnectionSettings()
        {
            // Base settings are built first, and only the catalog version is set on top of them.
            var connectionSettings = base.CreateConnectionSettings();
            connectionSettings.CatalogVersion = _catalogVersion;
            return connectionSettings;
        }
    }
}

/*
 * Extends the extension source channel state for AWS EC2 sources by capturing a catalog provider
 * and its catalog version at construction. The provider is started at once and passed to each
 * event handler this state creates, and the captured version is stamped onto every connection
 * settings object built here.
 */
using System;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation;
using CalnoRix.ZalriVio.Client.CUCatalogService;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public class AwsEc2SourceChannelState : ExtensionSourceChannelState
    {
        private long? catalogVersion;

        private ICUCatalogProvider catalogProvider;

        public AwsEc2SourceChannelState(IExtensionConnectionRecord record, IInformationSourceEngine engine, ICUCatalogProvider catalogService) : base(record, engine)
        {
            // The version is read once here and stays null when no catalog service is given, so
            // later catalog changes do not reach the connection settings.
            catalogVersion = ((catalogService != null) ? catalogService.Catalog.Version : default(long?));
            catalogProvider = catalogService;
            // Starting the provider in the constructor means it is running before any handler
            // created below receives it; a null provider is skipped.
            catalogProvider?.StartProvider();
        }

        protected override IExtensionSourceEventHandler CreateSourceHandler()
        {
            // The weight calculator uses the "AwsComputer" key, and the weight service manager is
            // looked up from the service directory on each handler creation.
            return new AwsEc2SourceEventHandler(InformationSourceEngine.RecordsDB, catalogProvider, InformationSourceEngine, InformationSourceEngine.LocationDispatcher, ExtensionConnection, new SumWeightCalculator("AwsComputer"), ServiceDirector.GetService<IMonitorWeightServiceManager>());
        }

        public override VMConnectionSettings CreateConnectionSettings()
        {
            VMConnectionSettings vMConnectionSettings = base.CreateConnectionSettings();
            vMConnectionSettings.CatalogVersion = catalogVersion;
            return vMConnectionSettings;
        }
    }
}

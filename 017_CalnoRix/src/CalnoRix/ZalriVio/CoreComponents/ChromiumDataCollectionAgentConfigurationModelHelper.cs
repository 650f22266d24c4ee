/*
 * Builds the default Chromium data collection agent model by copying each field of
 * ChromiumDataCollectionUtils.DefaultChromiumDataCollectionConnectionSettings into a new model.
 */
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using log4net;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Logging;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.ChromiumDataCollection;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class ChromiumDataCollectionAgentConfigurationModelHelper
    {
        public static ChromiumDataCollectionAgentConfigurationModel DefaultModel
        {
            // Each read constructs a new model, so two reads never return the same instance.
            get
            {
                var chromiumDataCollectionDefaults = ChromiumDataCollectionUtils.DefaultChromiumDataCollectionConnectionSettings;

                // The arguments are positional and must follow the constructor's order: last
                // modified, tabs flag, port, URL, collection period, then the Chrome and the Edge
                // extension IDs.
                return new ChromiumDataCollectionAgentConfigurationModel(
                        chromiumDataCollectionDefaults.LastModified,
                        chromiumDataCollectionDefaults.EnableBrowserTabsCollection,
                        chromiumDataCollectionDefaults.ListenerPortNumber,
                        chromiumDataCollectionDefaults.ListenerUrl,
                        chromiumDataCollectionDefaults.TabDataCollectionPeriodInSeconds,
                        chromiumDataCollectionDefaults.ChromeExtensionId,
                        chromiumDataCollectionDefaults.EdgeExtensionId);
            }
        }
    }
}

/*
 * Event payload carrying an updated Chromium data-collection configuration model to subscribers;
 * the constructor rejects null, so handlers can read the property without a null check.
 */
using System;
using ZalriVio.ConfigurationModels.Models.AgentSettings;

namespace CalnoRix.ZalriVio.CoreComponents.Events
{
    public class ChromiumDataCollectionSettingsUpdatedEventArgs : EventArgs
    {
        private readonly ChromiumDataCollectionAgentConfigurationModel _chromiumDataCollectionAgentConfigurationModel;

        public ChromiumDataCollectionSettingsUpdatedEventArgs(
            ChromiumDataCollectionAgentConfigurationModel chromiumDataCollectionAgentConfigurationModel)
        {
            // A null model fails here with ArgumentNullException rather than later inside an event
            // handler.
            _chromiumDataCollectionAgentConfigurationModel =
                chromiumDataCollectionAgentConfigurationModel ??
                throw new ArgumentNullException(nameof(chromiumDataCollectionAgentConfigurationModel));
        }

        public ChromiumDataCollectionAgentConfigurationModel ChromiumDataCollectionAgentConfigurationModel =>
            _chromiumDataCollectionAgentConfigurationModel;

    }
}

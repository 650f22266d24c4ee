/*
 * Holds an AgentSettingsModel and raises events for outbound connection and Chromium data
 * collection setting updates. It submits changed settings asynchronously with an optional
 * AsyncCallback that defaults to null.
 */
using System;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents.Events;
using ZalriVio.ConfigurationModels.Models.AgentSettings;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface IAgentSettingsComponent
    {
        AgentSettingsModel AgentSettings { get; }
        event EventHandler<OutboundConnectionSettingsUpdatedEventArgs> OutboundConnectionSettingsUpdated;
        event EventHandler<ChromiumDataCollectionSettingsUpdatedEventArgs> ChromiumDataCollectionSettingsUpdated;
        Task SubmitChanges(AgentSettingsModel agentSettings, AsyncCallback callback = null);
    }
}

/*
 * Single-object component for AgentEventLogSettingsModel with a change event and a
 * ProceedSecurityEvents method that returns an int.
 */
using System;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface IAgentEventLogSettingsComponent : ISingleObjectComponent<AgentEventLogSettingsModel>
    {
        int ProceedSecurityEvents();
        event EventHandler<AgentEventLogSettingsChangedEventArgs> AgentEventLogSettingsChanged;
    }
}

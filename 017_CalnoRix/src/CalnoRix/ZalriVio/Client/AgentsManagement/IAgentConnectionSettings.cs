/*
 * Read-only view of agent connection settings: connection options, event log configuration,
 * session branch settings and custom fields. Each of the three settings has a matching plain
 * EventHandler event that carries no data, so subscribers re-read the property to get the new
 * value.
 */
using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;
using ZalriVio.ConfigurationModels.Models.BranchMapping;
using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.ZalriVio.Communication.DataContracts;
using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    public interface IAgentConnectionSettings
    {
        AgentConnectionOptions ConnectionOptions { get; }

        AgentEventLogSettingsModel AgentConfiguration { get; }
        BranchMappingItemModel SessionBranchSettings { get; }

        CustomFieldsCollection GetCustomFields();
        event EventHandler ConnectionOptionsChanges;
        event EventHandler AgentConfigurationChanged;
        event EventHandler SessionBranchSettingsChanged;
    }
    
}

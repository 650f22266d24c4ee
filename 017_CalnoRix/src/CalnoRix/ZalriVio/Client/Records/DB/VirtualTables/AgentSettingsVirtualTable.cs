/*
 * Exposes the agent settings held by the agent settings component as a single-row virtual table
 * named "AgentSettings". The component is looked up lazily on the first Discover call, and each
 * Discover returns a one-element list holding that component's AgentSettings model. DefineFields
 * maps each column name to a selector on that model, so every column value comes from that one
 * row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using CalnoRix.ZalriVio.Configuration;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Items;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Services;
namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    public class AgentSettingsVirtualTable : VirtualTableBase
    {
        /// <summary>
        /// Resolved on first Value access and then cached by Lazy, so the service lookup runs at
        /// most once per table instance and construction itself does no lookup.
        /// </summary>
        private readonly Lazy<IAgentSettingsComponent> _agentSettingsCoreComponent;

        public AgentSettingsVirtualTable()
        {
            _agentSettingsCoreComponent = new Lazy<IAgentSettingsComponent>(() => ServiceDirector.TryGetService<IAgentSettingsComponent>(null));
        }

        public override IEnumerable Discover()
        {
            // The table always has exactly one row, the settings object read from the component at
            // the time of this call.
            var rows = new List<AgentSettingsModel>();
            rows.Add(_agentSettingsCoreComponent.Value.AgentSettings);
            return rows;
        }

        public override string Name
        {
            get
            {
                return "AgentSettings";
            }
        }

        protected override void DefineFields(ZalriVioTableBuilder builder)
        {
            // Column names follow the model's property paths, with the nested key Id flattened
            // into an underscore-joined name.
            Define<AgentSettingsModel, String>(builder, "AuthenticationKey_Id", x => x.AuthenticationKey.Id);
            Define<AgentSettingsModel, bool>(builder, "CheckPing", x => x.CheckPing);
            Define<AgentSettingsModel, bool>(builder, "CheckPreRequisites", x => x.CheckPreRequisites);
            Define<AgentSettingsModel, int>(builder, "DefaultPort", x => x.DefaultPort);
            Define<AgentSettingsModel, bool>(builder, "EnableAgentManager", x => x.EnableAgentManager);
            Define<AgentSettingsModel, bool>(builder, "EnableOutboundCommunication", x => x.EnableOutboundCommunication);
            Define<AgentSettingsModel, long>(builder, "EnableOutboundLastChangeSqn", x => x.EnableOutboundLastChangeSqn);
            Define<AgentSettingsModel, bool>(builder, "ExtractLocal", x => x.ExtractLocal);
            Define<AgentSettingsModel, bool>(builder, "ForceEncryption", x => x.ForceEncryption);
            Define<AgentSettingsModel, bool>(builder, "IsAllowUnsupportedLinux", x => x.IsAllowUnsupportedLinux);
            Define<AgentSettingsModel, bool>(builder, "IsAutoDeploy", x => x.IsAutoDeploy);
            Define<AgentSettingsModel, bool>(builder, "IsTemporaryMode", x => x.IsTemporaryMode);
            Define<AgentSettingsModel, bool>(builder, "IsUseChatIcon", x => x.IsUseChatIcon);
            Define<AgentSettingsModel, bool>(builder, "NotInstallRPMs", x => x.NotInstallRPMs);
        }
    }
}

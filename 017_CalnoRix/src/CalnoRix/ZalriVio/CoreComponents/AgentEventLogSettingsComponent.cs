/*
 * Keeps a single agent event-log settings model and raises AgentEventLogSettingsChanged with the
 * custom event logs that were added or removed. The model comes from a default, from the agent
 * config inside the legacy public configuration, or from updates sent by the configuration
 * service. Service updates replace Object and compare the old and new CustomEventLogs
 * dictionaries. Legacy updates rebuild Object from the agent config and gather the changes from
 * the "CustomEventLogs" category updates. FillLegacyConfigurationFromCoreObject writes a model
 * back into that agent config, while ProceedSecurityEvents reads a registry value on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client.Configuration.Extensions;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using ZalriVio.ConfigurationModels.Models.ConfigurationModelCommon;
using System.Threading.Tasks;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class AgentEventLogSettingsComponent : SingleObjectComponent<AgentEventLogSettingsModel>, IAgentEventLogSettingsComponent
    {
        public AgentEventLogSettingsComponent(IPublicConfiguration publicConfiguration,
                                                IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
                                                IWriteCoreConfigurationClient coreConfigurationClient,
                                                IJsonSerializer jsonSerializer)
                    : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
        }

        public override ModelDescriptor ModelDescriptor { get { return _agentEventLogSettingsModelDescriptor; } }

        public override int ConfigurationVersion { get { return AgentEventLogSettingsModel.ConfigurationVersion; } }

        protected override AgentEventLogSettingsModel GetDefaultCoreObject()
        {
            return AgentEventLogSettingsModel.DefaultModel;
        }

        /// <summary>
        /// Opens the subkey under Registry.Users, creating it if it is absent, and reads the
        /// ProceedSecurityEvents value, which falls back to 0 when the value is missing; any
        /// exception, including a value Convert.ToInt32 cannot convert, also returns 0.
        /// </summary>
        public int ProceedSecurityEvents()
        {
            int IsEnabled = 1;
            try
            {
                const string chkSec = "ProceedSecurityEvents";
                string regKeyAgentPath = string.Format(@"HKEY_LOCAL_MACHINE\SOFTWARE\CalnoRix\ZalriVio\Agent");
                int default_value = 0;
                using (var rk = Registry.Users.CreateSubKey(regKeyAgentPath))
                {
                    IsEnabled = Convert.ToInt32(rk.GetValue(chkSec, default_value));
                }

            }
            catch
            {
                IsEnabled = 0;
            }
            return IsEnabled;
        }

        public override Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            // A null model is replaced by the default, so later code can read Object without a
            // null check; the work is synchronous and a completed task is returned.
            Object = Object ?? AgentEventLogSettingsModel.DefaultModel;

            return Task.FromResult(0);
        }

        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<AgentEventLogSettingsModel>> updatedObjects)
        {
            var addedCustomEventLogs = new List<MonitoredEventLogDescriptorModel>();
            var removedCustomEventLogs = new List<MonitoredEventLogDescriptorModel>();

            // Only the first wrapper is used; a null or empty sequence, a null wrapper or a null
            // model leaves Object unchanged and raises no event.
            var updatedModelWrapper = updatedObjects?.FirstOrDefault();
            if (updatedModelWrapper == null)
                return;

            var updatedModel = updatedModelWrapper.Model;
            if (updatedModel == null)
                return;

            // The previous model is kept before Object is overwritten, so the two can be compared.
            var oldModel = Object;

            Object = updatedModel;

            // A missing dictionary counts as empty, so a first update with no previous model
            // reports every new log as added.
            var oldCustomEventLogs = oldModel?.CustomEventLogs ?? new Dictionary<string, MonitoredEventLogDescriptorModel>();
            var newCustomEventLogs = updatedModel.CustomEventLogs ?? new Dictionary<string, MonitoredEventLogDescriptorModel>();

            // Each entry's LogName is looked up among the other dictionary's keys, so a match
            // depends on the keys holding log names; for example, old {A, B} and new {B, C} give
            // added [C] and removed [A].
            addedCustomEventLogs.AddRange(
                newCustomEventLogs
                .Where(i => !oldCustomEventLogs.ContainsKey(i.Value.LogName))
                .Select(x => x.Value));

            removedCustomEventLogs.AddRange(
                oldCustomEventLogs
                .Where(i => !newCustomEventLogs.ContainsKey(i.Value.LogName))
                .Select(x => x.Value));

            // The event is still raised when nothing changed, with this flag false and both lists
            // empty.
            var hasCustomEventLogs = addedCustomEventLogs.Any() || removedCustomEventLogs.Any();

            var args = new AgentEventLogSettingsChangedEventArgs(addedCustomEventLogs, removedCustomEventLogs, hasCustomEventLogs);

            OnAgentEventLogSettingsChanged(args);
        }

        private void OnAgentEventLogSettingsChanged(AgentEventLogSettingsChangedEventArgs e)
        {
            // The delegate is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a null invocation.
            var handler = AgentEventLogSettingsChanged;

            handler?.Invoke(this, e);
        }

        public event EventHandler<AgentEventLogSettingsChangedEventArgs> AgentEventLogSettingsChanged;

        private readonly ModelDescriptor _agentEventLogSettingsModelDescriptor = new ModelDescriptor
        {
            ModelName = "agent-event-log-settings",
            Priority = IndexSequence.MinIndex
        };

        public override long MinSupportedRevision => 4;

        private cuAgentConfig GetcuAgentConfig(PublicConfiguration publicConfig) => publicConfig.oAgentConfig;

        protected override AgentEventLogSettingsModel GetCoreObjectFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            return GetcuAgentConfig(publicConfig).ToCoreModel();
        }

        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            // Object is rebuilt from the legacy agent config on every legacy update, even when the
            // checks below decide to raise no event.
            Object = GetcuAgentConfig(PublicConfiguration).ToCoreModel();

            var removedCustomEventLogs = new List<MonitoredEventLogDescriptor>();
            var addedCustomEventLogs = new List<MonitoredEventLogDescriptor>();

            var hasCustomEventLogs = false;
            var hasAgentConfig = e.HasCategotyUpdates("AgentConfig");

            var customEventLogsUpdates = e.HasCategotyUpdates("CustomEventLogs")
                ? e.GetCategoryUpdates("CustomEventLogs")
                : Enumerable.Empty<ConfigurationElementUpdateEventArgs>();

            foreach (var customEventLog in customEventLogsUpdates)
            {
                // Only collection items that carry a MonitoredEventLogDescriptor count; a Remove
                // update goes to the removed list and every other update type is treated as added.
                if (!customEventLog.IsCollectionItem)
                    continue;

                if (!(customEventLog.ElementObject is MonitoredEventLogDescriptor customEventLogDescriptor))
                    continue;

                // A custom log change raises the event even when the AgentConfig category itself
                // had no updates.
                hasAgentConfig = true;
                hasCustomEventLogs = true;

                if (customEventLog.UpdateType == UpdateRequestType.Remove)
                {
                    removedCustomEventLogs.Add(customEventLogDescriptor);
                    continue;
                }

                addedCustomEventLogs.Add(customEventLogDescriptor);
            }

            // With no relevant updates the refreshed Object stays in place, but subscribers are
            // not told.
            if (!hasAgentConfig)
            {
                return;
            }

            // The legacy descriptors are converted to core models, so the event arguments match
            // those built for service updates.
            var args = new AgentEventLogSettingsChangedEventArgs(
                    addedCustomEventLogs.Select(AgentEventLogSettingsLegacyExtension.ToCoreModel).ToList(),
                    removedCustomEventLogs.Select(AgentEventLogSettingsLegacyExtension.ToCoreModel).ToList(), hasCustomEventLogs);

            OnAgentEventLogSettingsChanged(args);
        }

        protected override void FillLegacyConfigurationFromCoreObject(AgentEventLogSettingsModel obj)
        {
            obj.FillFromModel(GetcuAgentConfig(PublicConfiguration));
        }

        protected override object GetLegacyConfigurationObject(PublicConfiguration publicConfig)
        {
            return publicConfig.oAgentConfig;
        }

        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            // These are the same two category names that ApplyLegacyConfiguration checks.
            return new List<string> {"AgentConfig", "CustomEventLogs"};
        }
    }
}

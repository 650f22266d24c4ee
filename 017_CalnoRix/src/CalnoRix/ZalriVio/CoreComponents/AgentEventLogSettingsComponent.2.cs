/*
 * Keeps the agent's event log settings as one model and reports what changed through the
 * AgentEventLogSettingsChanged event. The model comes either from a configuration service update
 * or from the legacy agent configuration. A service update replaces the held model and is diffed
 * against the previous one by event log name. A legacy update rebuilds the model from the legacy
 * agent object and reports each changed monitored-log item as added or removed. The same legacy
 * agent object is the source for conversion to the core model and the target when the core model
 * is written back into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;
using Common.Logging;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Common.Wrappers;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.TrackingService;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class AgentEventLogSettingsComponent : SingleObjectComponent<AgentEventLogSettingsModel>
    {
        /// <summary>
        /// Legacy update category names; both are returned by GetLegacyConfigurationCategories and
        /// tested in ApplyLegacyConfiguration.
        /// </summary>
        private const string LEGACY_CONFIG_CAT_AGENT = "AgentConfig";
        private const string LEGACY_CONFIG_CAT_MONITORED_EVENTLOGS = "CustomEventLogs";

        /// <summary>
        /// Built once per instance in the constructor and returned unchanged by ModelDescriptor.
        /// </summary>
        private readonly ModelDescriptor MODEL_DESCRIPTOR;

        public AgentEventLogSettingsComponent(
            IPublicConfiguration publicConfiguration,
            IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient coreConfigurationClient,
            IJsonSerializer jsonSerializer)
            : base(publicConfiguration,
                   legacyConfigurationAdapter,
                   coreConfigurationClient,
                   jsonSerializer)
        {
            MODEL_DESCRIPTOR = new ModelDescriptor
            {
                ModelName = "agent-event-log-settings",
                Priority = IndexSequence.MinIndex
            };
        }

        public override ModelDescriptor ModelDescriptor
        {
            get { return MODEL_DESCRIPTOR; }
        }

        public override int ConfigurationVersion
        {
            get { return AgentEventLogSettingsModel.ConfigurationVersion; }
        }

        protected override AgentEventLogSettingsModel GetDefaultCoreObject()
        {
            return AgentEventLogSettingsModel.DefaultModel;
        }


        /// <summary>
        /// Returns the integer stored under the ProceedSecurityEvents value, 0 when that value is
        /// absent, and 0 when opening the key, reading or converting throws; the initial 1 is
        /// overwritten on every path.
        /// </summary>
        public int ProceedSecurityEvents()
        {
            int retVal = 1;
            try
            {
                string valueName = "ProceedSecurityEvents";
                string key = string.Format("HKEY_LOCAL_MACHINE\\SOFTWARE\\CalnoRix\\ZalriVio\\Agent");
                int defaultValue = 0;
                // CreateSubKey opens the key and creates it if missing; the using block disposes
                // the handle.
                using (var regKey = Microsoft.Win32.Registry.Users.CreateSubKey(key))
                {
                    // Convert.ToInt32 throws on a non-numeric string, which lands in the catch and
                    // yields 0.
                    retVal = Convert.ToInt32(regKey.GetValue(valueName, defaultValue));
                }
            }
            catch
            {
                retVal = 0;
            }
            return retVal;
        }


        public override Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            // Only a missing model is replaced with the default; an existing model is left as it
            // is.
            Object = Object ?? AgentEventLogSettingsModel.DefaultModel;
            return Task.FromResult(0);
        }

        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<AgentEventLogSettingsModel>> updatedObjects)
        {
            List<MonitoredEventLogDescriptorModel> AddedMsgIds = new List<MonitoredEventLogDescriptorModel>();
            List<MonitoredEventLogDescriptorModel> RemovedMsgIds = new List<MonitoredEventLogDescriptorModel>();


            // Only the first wrapper is used; a null or empty sequence, or a null model, returns
            // without touching Object or raising the event.
            var updatedObject = updatedObjects?.FirstOrDefault();
            if (updatedObject == null)
                return;

            var newAgentEventLogSettingsModel = updatedObject.Model;
            if (newAgentEventLogSettingsModel == null)
                return;

            // The previous model is captured before replacement so it can be diffed; when it is
            // null the old dictionary is empty, so every new entry is reported as added.
            var oldModel = Object;

            Object = newAgentEventLogSettingsModel;



            var oldDictionary = oldModel?.CustomEventLogs ?? new Dictionary<string,MonitoredEventLogDescriptorModel>();
            var newDictionary = newAgentEventLogSettingsModel.CustomEventLogs ?? new Dictionary<string, MonitoredEventLogDescriptorModel>();

            // Each entry's LogName is looked up among the other dictionary's keys. Example: old
            // keys {"Application"}, new entry with LogName "Security" is added. An entry present
            // in both under the same name is neither added nor removed, even if its other fields
            // changed.
            AddedMsgIds.AddRange(newDictionary
                .Where(kvp => !oldDictionary.ContainsKey(kvp.Value.LogName))
                .Select(kvp => kvp.Value));

            RemovedMsgIds.AddRange(oldDictionary
                .Where(kvp => !newDictionary.ContainsKey(kvp.Value.LogName))
                .Select(kvp => kvp.Value));


            // The event is raised even when both lists are empty, with hasUpdates false.
            var hasUpdates = RemovedMsgIds.Any() || AddedMsgIds.Any();

            AgentEventLogSettingsChangedEventArgs eventArgs = new AgentEventLogSettingsChangedEventArgs(AddedMsgIds, RemovedMsgIds, hasUpdates);
            OnAgentEventLogSettingsChanged(eventArgs);
        }


      

        public event EventHandler<AgentEventLogSettingsChangedEventArgs> AgentEventLogSettingsChanged;

        private void OnAgentEventLogSettingsChanged(AgentEventLogSettingsChangedEventArgs e)
        {
            AgentEventLogSettingsChanged?.Invoke(this, e);
        }


        /// <summary>
        /// Revision threshold reported to the base class for this model.
        /// </summary>
        public override long MinSupportedRevision
        {
            get;
        } = 4; 


        private cuAgentConfig GetLegacyAgentConfigurationObject(PublicConfiguration publicConfig)
        {
            return publicConfig.oAgentConfig;
        }


        protected override AgentEventLogSettingsModel GetCoreObjectFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // The legacy agent object is converted to the core model through ToCoreModel.
            return GetLegacyAgentConfigurationObject(publicConfig).ToCoreModel();
        }

        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            // Object is rebuilt from the legacy agent object before any category is inspected,
            // whichever category changed.
            Object = GetLegacyAgentConfigurationObject(PublicConfiguration).ToCoreModel();

            List<MonitoredEventLogDescriptor> AddedMsgIds = new List<MonitoredEventLogDescriptor>();
            List<MonitoredEventLogDescriptor> RemovedMsgIds = new List<MonitoredEventLogDescriptor>();

            var hasUpdates = false;
            // A change in the agent category alone raises the event with empty lists and
            // hasUpdates false.
            var raiseEvent = e.HasCategotyUpdates(LEGACY_CONFIG_CAT_AGENT);

            if (e.HasCategotyUpdates(LEGACY_CONFIG_CAT_MONITORED_EVENTLOGS))
            {
                foreach (var update in e.GetCategoryUpdates(LEGACY_CONFIG_CAT_MONITORED_EVENTLOGS))
                {
                    // Only collection items whose element is a MonitoredEventLogDescriptor are
                    // counted; other updates in the category are ignored.
                    if (update.IsCollectionItem)
                    {
                        if (update.ElementObject is MonitoredEventLogDescriptor element)
                        {
                            raiseEvent = true;
                            hasUpdates = true;

                            // Only Remove counts as a removal; every other update type is reported
                            // as an addition.
                            if ((update.UpdateType == UpdateRequestType.Remove)) {
                                // A removal is recorded as the legacy descriptor and converted to
                                // the core model only when the event is built.
                                RemovedMsgIds.Add(element);
                            } else
                            {
                                AddedMsgIds.Add(element);
                            }
                        }
                    }
                }
            }
            if (raiseEvent)
            {
                // Both lists are converted from legacy descriptors to core models here, just
                // before the event is raised.
                AgentEventLogSettingsChangedEventArgs eventArgs = new AgentEventLogSettingsChangedEventArgs(AddedMsgIds.Select(update => update.ToCoreModel()).ToList(), RemovedMsgIds.Select(update => update.ToCoreModel()).ToList(),hasUpdates);
                OnAgentEventLogSettingsChanged(eventArgs);
            };
        }


        /// <summary>
        /// Sets the legacy configuration object and fills it with configuration values from the core object
        /// </summary>
        /// <param name="obj">The core object containing the required configuration values</param>
        protected override void FillLegacyConfigurationFromCoreObject(AgentEventLogSettingsModel obj)
        {
            // Copies the core model's values into the shared legacy agent object.
            obj.FillFromModel(GetLegacyAgentConfigurationObject(PublicConfiguration));
        }

        /// <summary>
        /// Get the legacy configuration object
        /// </summary>
        /// <param name="publicConfig">The legacy configuration object containing the configurations of all legacy components</param>
        protected override object GetLegacyConfigurationObject(PublicConfiguration publicConfig)
        {
            return publicConfig.oAgentConfig;
        }

        /// <summary>
        /// Returns list of categories supported in legacy configuration object
        /// </summary>
        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return new List<string> { LEGACY_CONFIG_CAT_AGENT, LEGACY_CONFIG_CAT_MONITORED_EVENTLOGS };
        }
    }

}

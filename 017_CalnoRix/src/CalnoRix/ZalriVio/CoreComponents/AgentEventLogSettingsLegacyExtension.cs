/*
 * Converts agent event-log settings between legacy configuration objects and the core
 * AgentEventLogSettingsModel, in both directions. ToCoreModel reads a cuAgentConfig and builds the
 * core model, converting each custom log and the inclusion-log collection along the way. The two
 * FillFromModel overloads write a core model back onto a legacy object. They copy the flags
 * directly, merge custom logs by key through ChangesetMerger.SyncFromDictionary, and rebuild
 * inclusion logs from scratch. Only the AgentEventLogSettings overload writes the critical and
 * verbose flags and the collection settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FolderTreeSync;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class AgentEventLogSettingsLegacyExtension
    {
        /// <summary>
        /// Critical is always true and verbose always false here, since cuAgentConfig is not read
        /// for them. LastModified is stamped with the current UTC time rather than taken from the
        /// legacy object, and the final constructor argument is passed as null.
        /// </summary>
        public static global::ZalriVio.ConfigurationModels.Models.AgentEventLogSettings.AgentEventLogSettingsModel ToCoreModel(
            this cuAgentConfig legacyConfig)
        {
            var sendWarningEvents    = legacyConfig.bSendWarningEvents;
            var sendErrorEvents      = legacyConfig.bSendErrorEvents;
            var sendAuditFailure     = legacyConfig.bSendAuditFailureEvents;
            var sendCriticalEvents   = true;
            var sendVerboseEvents    = false;
            var lastModified         = DateTime.UtcNow;
            // A null CustomEventLog gives a null dictionary. Otherwise each key is kept and each
            // value is converted by a ToCoreModel overload.
            var customLogs           = legacyConfig.CustomEventLog?.ToDictionary(
                kvp => kvp.Key,
                kvp => kvp.Value.ToCoreModel());
            // Null inclusion logs stay null instead of becoming an empty collection.
            var inclusionLogs        = legacyConfig.InclusionEventLogs?.ToCoreModel();

            return new global::ZalriVio.ConfigurationModels.Models.AgentEventLogSettings.AgentEventLogSettingsModel(
                sendWarningEvents,
                sendErrorEvents,
                sendAuditFailure,
                sendCriticalEvents,
                sendVerboseEvents,
                lastModified,
                customLogs,
                inclusionLogs,
                null
            );
        }

        /// <summary>
        /// The collection's keys are dropped; only the values are converted, in enumeration order,
        /// and wrapped read-only.
        /// </summary>
        private static System.Collections.ObjectModel.ReadOnlyCollection<global::ZalriVio.ConfigurationModels.Models.AgentEventLogSettings.EventLogModel> ToCoreModel(
            this KeyedConfigurationCollection<CuEventLog> legacyConfig)
        {
            var list = legacyConfig.Values.ToList();
            var converted = list.ConvertAll(legacyCfg => new global::ZalriVio.ConfigurationModels.Models.AgentEventLogSettings.EventLogModel(
                legacyCfg.EventId,
                legacyCfg.Source,
                legacyCfg.LogName,
                legacyCfg.Frequency,
                legacyCfg.TimeFrame));
            
            return new System.Collections.ObjectModel.ReadOnlyCollection<global::ZalriVio.ConfigurationModels.Models.AgentEventLogSettings.EventLogModel>(converted);
        }

        /// <summary>
        /// Only LogName is carried into the core descriptor.
        /// </summary>
        public static global::ZalriVio.ConfigurationModels.Models.AgentEventLogSettings.MonitoredEventLogDescriptorModel ToCoreModel(
            this MonitoredEventLogDescriptor legacyConfig)
        {
            return new global::ZalriVio.ConfigurationModels.Models.AgentEventLogSettings.MonitoredEventLogDescriptorModel(
                legacyConfig.LogName);
        }
        
        /// <summary>
        /// Unlike the AgentEventLogSettings overload, this one writes neither the critical and
        /// verbose flags nor collection settings. coreConfig.CustomEventLogs must be non-null,
        /// because ToDictionary is called on it.
        /// </summary>
        public static void FillFromModel(
            this global::ZalriVio.ConfigurationModels.Models.AgentEventLogSettings.AgentEventLogSettingsModel coreConfig,
            cuAgentConfig legacyConfig)
        {
            legacyConfig.bSendWarningEvents   = coreConfig.SendWarningEvents;
            legacyConfig.bSendErrorEvents     = coreConfig.SendErrorEvents;
            legacyConfig.bSendAuditFailureEvents = coreConfig.SendAuditFailureEvents;
            legacyConfig.LastModified       = coreConfig.LastModified;
            // Entries are matched by key. For matched entries the callback copies only LogName
            // from the core value onto the existing legacy entry, so their other fields are left
            // as they were.
            legacyConfig.CustomEventLog = ChangesetMerger.SyncFromDictionary(
                legacyConfig.CustomEventLog,
                coreConfig.CustomEventLogs.ToDictionary(
                    kvp =>kvp.Key,
                    kvp => kvp.Value),
                (agentCustom, key, centralizedCustom) =>
                {
                    // Synchronize the fields we care about:
                    agentCustom.LogName = centralizedCustom.LogName;
                });

            // Inclusion logs are replaced wholesale, and each call creates new keys for every
            // entry.
            legacyConfig.InclusionEventLogs = coreConfig.InclusionEventLogs.ToLegacyModel();
        }

        public static void FillFromModel(
            this global::ZalriVio.ConfigurationModels.Models.AgentEventLogSettings.AgentEventLogSettingsModel coreConfig,
            AgentEventLogSettings agentSettings)
        {
            agentSettings.bSendWarningEvents       = coreConfig.SendWarningEvents;
            agentSettings.bSendErrorEvents         = coreConfig.SendErrorEvents;
            agentSettings.bSendAuditFailureEvents  = coreConfig.SendAuditFailureEvents;
            agentSettings.bSendCriticalEvents      = coreConfig.SendCriticalEvents;
            agentSettings.bSendVerboseEvents       = coreConfig.SendVerboseEvents;
            agentSettings.LastModified = coreConfig.LastModified;
            
            // This is the same key-based merge as in the cuAgentConfig overload, again syncing
            // only LogName.
            agentSettings.CustomEventLog = ChangesetMerger.SyncFromDictionary(
                agentSettings.CustomEventLog,
                coreConfig.CustomEventLogs.ToDictionary(
                    kvp => kvp.Key,
                    kvp => kvp.Value),
                (agentCustom, key, centralizedCustom) =>
                {
                    // Synchronize the fields we care about:
                    agentCustom.LogName = centralizedCustom.LogName;
                });

            agentSettings.InclusionEventLogs  = coreConfig.InclusionEventLogs.ToLegacyModel();
            // A null core CollectionSettings writes null here.
            agentSettings.CollectionSettings = coreConfig.CollectionSettings.ToLegacyModel();
        }

        private static KeyedConfigurationCollection<CuEventLog> ToLegacyModel(
            this IEnumerable<global::ZalriVio.ConfigurationModels.Models.AgentEventLogSettings.EventLogModel> model)
        {
            // A null model yields an empty collection, not null, so callers always get a
            // collection to assign.
            if (model == null)
                return new KeyedConfigurationCollection<CuEventLog>();
            
            var collection = new KeyedConfigurationCollection<CuEventLog>();
            
            // Each entry gets a fresh Guid key. Keys therefore never collide in the ToDictionary
            // below, but they also differ from any keys assigned earlier.
            var newEventLogList = model.ToList()
                                       .ConvertAll(coreEventLog => new CuEventLog()
                                       {
                                           Key = Guid.NewGuid().ToString(),
                                           EventId = coreEventLog.EventId,
                                           LogName = coreEventLog.LogName,
                                           Source  = coreEventLog.Source,
                                           TimeFrame = coreEventLog.TimeFrame,
                                           Frequency = coreEventLog.Frequency,
                                       });
            // The dictionary is keyed by each entry's own Key, which is what the keyed collection
            // is filled with.
            collection.AddMany(newEventLogList.ToDictionary(k => k.Key));
            return collection;
        }

        /// <summary>
        /// Maps the Core model to legacy EventLogCollectionSettings
        /// </summary>
        private static EventLogCollectionSettings ToLegacyModel(
      this global::ZalriVio.ConfigurationModels.Models.AgentEventLogSettings.EventLogCollectionSettingsModel model)
  {
    // A null model maps to null, and the caller assigns that null onto the legacy settings.
    if (model == null)
      return null;

    // Every nested list is copied with ToList, and null sub-collections stay null. Events and
    // ExcludeEvents map the same way: a null filter gives null, and each range keeps its From and
    // To as given.
    return new EventLogCollectionSettings
    {
      SchemaVersion = model.SchemaVersion,
      IsEnabled = model.IsEnabled,
      MaxRulesPerAgent = model.MaxRulesPerAgent,
      Rules = model.Rules?.Select(cmRule => new EventLogCollectionRule
      {
        Id = cmRule.Id,
        Name = cmRule.Name,
        IsEnabled = cmRule.IsEnabled,
        LogName = cmRule.LogName,
        ProviderName = cmRule.ProviderName,
        LogLevels = cmRule.LogLevels?.ToList(),
        Events = cmRule.Events != null ? new EventFilter
        {
          SpecificIds = cmRule.Events.SpecificIds?.ToList(),
          Ranges = cmRule.Events.Ranges?.Select(r => new EventIdRange
          {
            From = r.From,
            To = r.To
          }).ToList()
        } : null,
        ExcludeEvents = cmRule.ExcludeEvents != null ? new EventFilter
        {
          SpecificIds = cmRule.ExcludeEvents.SpecificIds?.ToList(),
          Ranges = cmRule.ExcludeEvents.Ranges?.Select(r => new EventIdRange
          {
            From = r.From,
            To = r.To
          }).ToList()
        } : null,
        Description = cmRule.Description,
        CreatedDate = cmRule.CreatedDate,
        CreatedBy = cmRule.CreatedBy
      }).ToList()
    };
  }
}
}

/*
 * Translates the agent's domain request and settings objects into the gRPC message types that are
 * sent to the service, using one extension method per source type. Public entry points build the
 * top-level message, and private helpers convert nested rules, filters and settings. Protobuf
 * repeated fields are read-only properties, so lists are appended through collection initializers
 * or Add calls rather than assigned; a null source list becomes an empty sequence, which leaves
 * the repeated field empty. Optional nested objects are converted with null-conditional calls, so
 * a missing source part leaves the message field unset. The custom fields of a registration are
 * sent as a serialized XML string.
 */
using ZalriVio.Communication.Grpc.v1;
using Google.Protobuf.Collections;
using CalnoRix.Collections;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.AgentEventsProcessing;
using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using CalnoRix.ZalriVio.ClientMetrics;

namespace FolderTreeSync
{
    /// <summary>
    /// Holds only stateless extension methods, so any mapping can be called on its own and in any
    /// order.
    /// </summary>
    internal static class RequestDataMapper
    {
        public static AgentConnectionOptionsRequestData ToGrpcAgentConnectionOptionsRequest(this AgentConnectionOptionsRequest request)
        {
            // A null ConnectionOptions skips the conversion and leaves the message field unset.
            return new AgentConnectionOptionsRequestData()
            {
                ConnectionOptions = request.ConnectionOptions?.ToAgentConnectionOptionsMessage()
            };
        }

        #region Communication.DataContracts

        /// <summary>
        /// The connection id is not part of the request object, so the caller passes it in
        /// separately and it is copied into the message next to the key data.
        /// </summary>
        public static ExchangeKeyRequestData ToGrpcExchangeKeyRequest(this ExchangeKeyRequest request, string connectionId)
        {
            return new ExchangeKeyRequestData
            {
                ConnectionId = connectionId.ToGrpcString(),
                UserInfo = request.UserInfo.ToGrpcUserInfo(),
                PublicKey = request.PublicKey.ToGrpcString(),
                KeySize = request.KeySize
            };
        }

        public static RegisterRequestData ToGrpcRegisterRequest(this RegisterRequest request)
        {
            // UserInfo is converted only when present. CustomFields is turned into an XML string
            // by the private ToXml helper below instead of being mapped field by field.
            var converted = new RegisterRequestData
            {
                UserInfo = request.UserInfo?.ToGrpcUserInfo(),
                CustomFieldsXml = request.CustomFields.ToXml(),
                ConnectionOptions = request.ConnectionOptions.ToAgentConnectionOptionsMessage(),
                BranchNameVersion = request.BranchNameVerison,
                StartMonitoring = request.StartMonitoring
            };

            // RepeatedField.Add with a sequence appends every element. When UserTokens is null,
            // the empty sequence is added, so the message carries zero tokens instead of failing
            // on a null argument.
            converted.UserTokens.Add(request.UserTokens?.Select(t => new AuthorizedClaimData()
                                         {
                                             Claim = t.Claim.ToGrpcString(),
                                             SessionId = t.SessionId.ToGrpcString(),
                                             OrganizationId = t.OrganizationId.ToGrpcString(),
                                             Thumbprint = t.Thumbprint.ToGrpcString(),
                                             HashAlg = t.HashAlg.ToGrpcString(),
                                             Signature = t.Signature.ToGrpcString(),
                                             TimestampUtc = t.TimetampUTC.ToProtoTimestamp(),
                                             KeyPairHash = t.KeypairHash.ToGrpcString(),
                                             TargetMachine = t.TargetMachine.ToGrpcString()
                                         }) ?? Enumerable.Empty<AuthorizedClaimData>());

            // The tokens are added after construction because the repeated UserTokens field cannot
            // be set in the object initializer's assignment form.
            return converted;
        }

        #endregion

        public static AgentConfigData ToGrpcAgentConfig(this AgentEventLogSettings agentEventLogSettings)
        {
            // The custom event logs come from the Values of CustomEventLog, so its keys are
            // dropped, and each descriptor contributes only its LogName. A null CustomEventLog
            // yields an empty list.
            return new AgentConfigData
                   {
                       SendWarningEvents = agentEventLogSettings.bSendWarningEvents,
                       SendErrorEvents = agentEventLogSettings.bSendErrorEvents,
                       SendAuditFailureEvents = agentEventLogSettings.bSendAuditFailureEvents,
                       CollectionSettings = agentEventLogSettings.CollectionSettings?.ToGrpcEventLogCollectionSettings(),
                       CustomEventLog =
                       {
                           agentEventLogSettings.CustomEventLog?.Values
                                                .Select(monitoredEventLogDescriptor => new MonitoredEventLogDescriptorData()
                                                                                       {
                                                                                           LogName = monitoredEventLogDescriptor.LogName.ToGrpcString()
                                                                                       })
                                                .AsEnumerable() ?? Enumerable.Empty<MonitoredEventLogDescriptorData>()
                       },
                       LastModified = agentEventLogSettings.LastModified.ToProtoTimestamp()
                   };
        }

        /// <summary>
        /// Converts EventLogCollectionSettings to gRPC message
        /// </summary>
        public static EventLogCollectionSettingsData ToGrpcEventLogCollectionSettings(this EventLogCollectionSettings settings)
        {
            // A null settings object returns null, matching the null-conditional call in
            // ToGrpcAgentConfig. A null Rules list gives an empty Rules field, and each rule goes
            // through ToGrpcEventLogCollectionRule.
            return settings == null ? null : new EventLogCollectionSettingsData
            {
                SchemaVersion =
                    settings.SchemaVersion.ToGrpcString(),
                IsEnabled =
                    settings.IsEnabled,
                MaxRulesPerAgent =
                    settings.MaxRulesPerAgent,
                Rules = {  (settings.Rules?.Select(r => r.ToGrpcEventLogCollectionRule()).AsEnumerable()) ?? Enumerable.Empty<EventLogCollectionRuleData>() }
            };
        }

        /// <summary>
        ///  Converts EventLogCollectionRule to gRPC message
        /// </summary>
        public static EventLogCollectionRuleData ToGrpcEventLogCollectionRule(this EventLogCollectionRule rule)
        {
            // The rule itself is not null-checked here; its scalar and string fields are copied
            // first, and the list and nested parts follow.
            var converted = new EventLogCollectionRuleData
                            {
                                Id = rule.Id.ToGrpcString(),
                                Name = rule.Name.ToGrpcString(),
                                IsEnabled = rule.IsEnabled,
                                LogName = rule.LogName.ToGrpcString(),
                                ProviderName = rule.ProviderName.ToGrpcString()
                            };

            // Each log level is sent as its underlying integer value rather than as an enum. A
            // null LogLevels list adds nothing.
            converted.LogLevels.Add((rule.LogLevels?.Select(level => (int)level).AsEnumerable()) ?? Enumerable.Empty<int>());
            // ToGrpcEventFilter returns null for a null filter, so missing include or exclude
            // filters stay unset in the message.
            converted.Events = rule.Events.ToGrpcEventFilter();
            converted.ExcludeEvents = rule.ExcludeEvents.ToGrpcEventFilter();
            converted.Description = rule.Description.ToGrpcString();
            // CreatedDate is nullable; without a date the conversion is skipped and the timestamp
            // field stays unset.
            converted.CreatedDate = rule.CreatedDate?.ToProtoTimestamp();
            converted.CreatedBy = rule.CreatedBy.ToGrpcString();

            return converted;
        }

        /// <summary>
        /// Maps an event filter to its message: the specific ids are copied as they are, and each
        /// range becomes a From/To pair.
        /// </summary>
        private static EventFilterData ToGrpcEventFilter(this EventFilter filter)
        {
            // Returning null here lets callers tell an absent filter apart from a present filter
            // with no ids, which still produces an empty message object.
            if (filter == null)
                return null;

            var converted = new EventFilterData();
            // Each list is checked on its own, so a filter may carry only ids, only ranges, both
            // or neither.
            if (filter.SpecificIds != null)
                converted.SpecificIds.AddRange(filter.SpecificIds);

            if (filter.Ranges != null)
                converted.Ranges.AddRange(filter.Ranges.Select(r => new EventIdRangeData
                                                                    {
                                                                        From = r.From,
                                                                        To = r.To
                                                                    }));

            return converted;
        }

        #region Communication.Data

        public static GetBufferedEventsRequestData ToGrpcGetBufferedEventsRequest(this GetBufferedEventsRequest request)
        {
            // SupportsResponseBytes is set to true on every call, whatever the request holds; only
            // the configuration update marker comes from the request, and only when it is not
            // null.
            var converted = new GetBufferedEventsRequestData()
                            {
                                ConfigurationLatestUpdate = request.ConfigurationLatestUpdate?.ToLatestUpdateModuleData(),
                                SupportsResponseBytes = true
                            };

            return converted;
        }

        public static GetServiceStatusData ToGrpcGetServiceStatusRequest(this GetServiceStatusRequest request)
        {
            return new GetServiceStatusData()
                   {
                       ServiceName = request.ServiceName
                   };
        }

        #endregion

        public static AppLoadTimeMonitoringConfigData ToGrpcAppLoadTimeMonitoringConfig(this AppLoadTimeMonitoringConfig request)
        {
            // The rules, browser URL settings and active window settings are converted only when
            // present. A null rule list becomes an empty Rules field, and a null nested settings
            // object leaves its field unset.
            var converted = new AppLoadTimeMonitoringConfigData()
                            {
                                Timestamp = request.Timestamp.ToProtoTimestamp(),
                                  EnableMeasurement = request.EnableMeasurement,
                                  Rules =
                                  {
                                      request.Rules?.Select(r => r.ToGrpcAppLoadTimeRule()) ?? Enumerable.Empty<AppLoadTimeRuleData>()
                                  },
                                  BrowserUrlSettings = request.BrowserURLSettings?.ToGrpcBrowserUrlSettings(),
                                  ActiveWindowSettings = request.ActiveWindowSettings?.ToGrpcActiveWindowSettings()
                            };

            return converted;
        }

        /// <summary>
        /// Copies the timing and threshold values unchanged, so their units (seconds, milliseconds,
        /// percent) must match on both sides. A null ProcessNames list gives an empty list.
        /// </summary>
        private static AppLoadTimeRuleData ToGrpcAppLoadTimeRule(this AppLoadTimeRule rule)
        {
            return new AppLoadTimeRuleData()
                   {
                       FirstEvaluationTimeSec = rule.FirstEvaluationTimeSec,
                       EvaluationTimeoutSec = rule.EvaluationTimeoutSec,
                       AttenuationThresholdPercentage = rule.AttenuationThresholdPercentage,
                       DiscretizationPeriodMs = rule.DiscretizationPeriodMs,
                       ProcessNames = { rule.ProcessNames?.Select(p => p.ToGrpcString()) ?? Enumerable.Empty<string>() },
                       MonitorIO = rule.MonitorIO
                   };
        }

        private static BrowserUrlSettingsData ToGrpcBrowserUrlSettings(this BrowserURLSettings settings)
        {
            // Only reached through a null-conditional call, so settings is not null here. A null
            // URLRules list gives an empty UrlRules field.
            var converted = new BrowserUrlSettingsData
                            {
                                EnableMonitoring = settings.EnableMonitoring,
                                Threshold = settings.Threshold,
                                UrlRules = { settings.URLRules?.Select(r => r.ToGrpcBrowserUrlRule()) ?? Enumerable.Empty<BrowserUrlRuleData>() }
                            };
            return converted;
        }

        private static BrowserUrlRuleData ToGrpcBrowserUrlRule(this BrowserURLRule request)
        {
            // The rule Type enum is sent as its integer value, and the receiver must map the same
            // numbers back.
            return new BrowserUrlRuleData()
                   {
                       Url = request.URL.ToGrpcString(),
                       Type = (int)request.Type,
                       Value = request.Value
                   };
        }

        private static ActiveWindowSettingsData ToGrpcActiveWindowSettings(this ActiveWindowSettings settings)
        {
            // Reached only for non-null settings; title rules are converted one by one, and a
            // missing list becomes empty.
            var converted = new ActiveWindowSettingsData()
                            {
                                EnableMonitoring = settings.EnableMonitoring,
                                TitleRules = {settings.TitleRules?.Select(r => r.ToGrpcActiveWindowRule()) ?? Enumerable.Empty<ActiveWindowRuleData>()}
                            };

            return converted;
        }

        private static ActiveWindowRuleData ToGrpcActiveWindowRule(this ActiveWindowRule rule)
        {
            // The match Type is sent as its integer value alongside the title text.
            return new ActiveWindowRuleData
                   {
                       Title = rule.Title.ToGrpcString(),
                       Type = (int)rule.Type
                   };
        }

        public static ClientMetricsSettingsData ToGrpcClientMetricsSettings(this ClientMetricsSettings request)
        {
            // The expiration date is converted to a protobuf timestamp through ToProtoTimestamp.
            return new ClientMetricsSettingsData
                   {
                       Enabled = request.Enabled,
                       ExpirationDate = request.ExpirationDate.ToProtoTimestamp()
                   };
        }

        public static NotifyOnNewBranchNameVersionRequestData ToGrpcNotifyOnNewBranchNameVersionRequest(this NotifyOnNewBranchNameVersionRequest request)
        {
            return new NotifyOnNewBranchNameVersionRequestData
            {
                NewBranchVersion = request.NewBranchVersion
            };
        }

        public static SetNewBranchNameVersionRequestData ToGrpcSetNewBranchNameVersionRequest(this SetNewBranchNameVersionRequest request)
        {
            // Each branch entry goes through ToGrpcBranchNameItem, and a null Branches list gives
            // an empty field.
            var converted = new SetNewBranchNameVersionRequestData()
            {
                Branches = { request.Branches?.Select(b => b.ToGrpcBranchNameItem()) ?? Enumerable.Empty<BranchNameItemData>() },
                SettingVersion = request.SettingVersion,
                DefaultValue = request.DefaultValue.ToGrpcString()
            };

            return converted;
        }

        private static BranchNameItemData ToGrpcBranchNameItem(this BranchNameItem branchNameItem)
        {
            // The source property spelled Adresses feeds the message field Addresses; Index is
            // copied unchanged.
            return new BranchNameItemData
            {
                Name = branchNameItem.Name.ToGrpcString(),
                Addresses = branchNameItem.Adresses.ToGrpcString(),
                Index = branchNameItem.Index
            };
        }

        #region Private

        /// <summary>
        /// Serializes the custom fields collection to an XML string with XmlSerializer, writing
        /// through an XmlWriter into an in-memory StringWriter.
        /// </summary>
        private static string ToXml(this CustomFieldsCollection customFields)
        {
            using (var stringWriter = new StringWriter())
            using (var xmlWriter = System.Xml.XmlWriter.Create(stringWriter))
            {
                // A new serializer for CustomFieldsCollection is created on each call.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(CustomFieldsCollection));
                xmlSerializer.Serialize(xmlWriter, customFields);
                // The text is read from the StringWriter while both writers are still open, inside
                // the using blocks. Because the target is a StringWriter, any XML declaration that
                // is written names the UTF-16 encoding.
                return stringWriter.ToString();
            }
        }

        #endregion
    }
}

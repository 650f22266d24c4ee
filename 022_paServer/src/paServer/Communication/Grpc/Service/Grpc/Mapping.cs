/*
 * Turns incoming gRPC request messages into the server's own request and settings objects through
 * a family of stateless Map extension methods. The public overloads cover the top-level messages:
 * key exchange, registration, event log settings, buffered events, app load time monitoring,
 * client metrics, connection options and branch naming. Each hands nested messages to a private
 * Map overload, and C# picks that overload from the argument's type. Strings pass through
 * FromGrpcString, timestamps through FromProtoTimestamp and GUIDs through FromProtoGuid. No state
 * is shared, so the methods can be called in any order and from any thread.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZalriVio.Communication.Grpc.v1;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.ZalriVio.ClientMetrics;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;
using FolderTreeSync;

namespace paServer.Communication.Grpc.Service.Grpc
{
    /// <summary>
    /// All overloads share the name Map, so the compile-time type of the receiver, such as
    /// RegisterRequestData or BranchNameItemData, decides which one runs.
    /// </summary>
    internal static class Mapping
    {
        // -----------------------------
        // Exchange/Register mappings
        // -----------------------------

        public static ExchangeKeyRequest Map(this ExchangeKeyRequestData data)
        {
            // PublicKey is converted from its gRPC string form, and KeySize is copied exactly as
            // sent.
            return new ExchangeKeyRequest
            {
                UserInfo = data.UserInfo.Map(),
                PublicKey = data.PublicKey.FromGrpcString(),
                KeySize = data.KeySize
            };
        }

        public static RegisterRequest Map(this RegisterRequestData data)
        {
            // Custom fields arrive as XML text and are deserialised here. Each token entry becomes
            // one AuthorizedClaim in the same order, and ToList runs the query at once so the
            // request holds a finished list rather than a deferred one.
            return new RegisterRequest
            {
                UserInfo = data.UserInfo.Map(),
                CustomFields = ParseCustomFields(data.CustomFieldsXml),
                ConnectionOptions = data.ConnectionOptions.Map(),
                BranchNameVerison = data.BranchNameVersion,
                StartMonitoring = data.StartMonitoring,
                UserTokens = data.UserTokens
                    .Select(t => new AuthorizedClaim
                    {
                        Claim = t.Claim.FromGrpcString(),
                        SessionId = t.SessionId.FromGrpcString(),
                        OrganizationId = t.OrganizationId.FromGrpcString(),
                        Thumbprint = t.Thumbprint.FromGrpcString(),
                        HashAlg = t.HashAlg.FromGrpcString(),
                        Signature = t.Signature.FromGrpcString(),
                        TimetampUTC = t.TimestampUtc.FromProtoTimestamp(),
                        KeypairHash = t.KeyPairHash.FromGrpcString(),
                        TargetMachine = t.TargetMachine.FromGrpcString()
                    })
                    .ToList()
            };
        }

        /// <summary>
        /// Reverses ToGrpcUserInfo: an empty token string gives null tokens, as null tokens were
        /// sent empty.
        /// </summary>
        private static paUserInfo Map(this UserInfo message)
        {
            // SecureData is copied into a new dictionary, so later changes to the message's map do
            // not reach the returned object; protobuf map keys are unique, so ToDictionary meets
            // no duplicate key. EnvId is rebuilt from its protobuf GUID form.
            return new paUserInfo
            {
                UserName = message.UserName.FromGrpcString(),
                OrgName = message.OrgName.FromGrpcString(),
                UserTokens = message.UserTokens.IsEmpty ? null : message.UserTokens.ToByteArray(),
                OperatorMachine = message.OperatorMachine.FromGrpcString(),
                NTAccountName = message.NtAccountName.FromGrpcString(),
                ProcessId = message.ProcessId,
                EnvId = message.EnvId.FromProtoGuid(),
                SecureData = message.SecureData.ToDictionary(entry => entry.Key, entry => entry.Value)
            };
        }

        private static CustomFieldsCollection ParseCustomFields(string customFieldsXml)
        {
            // A new serializer is built on every call, and it reads the whole string as one
            // CustomFieldsCollection document.
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(CustomFieldsCollection));
            // Passing a null string makes the StringReader constructor throw
            // ArgumentNullException. Empty or malformed XML makes Deserialize throw
            // InvalidOperationException, and that exception aborts the whole RegisterRequest
            // mapping.
            using (var reader = new System.IO.StringReader(customFieldsXml))
            {
                return (CustomFieldsCollection)serializer.Deserialize(reader);
            }
        }

        private static AgentConnectionOptions Map(this AgentConnectionOptionsMessage message)
        {
            // Flags, intervals and limits are copied one to one with no range checks. The message
            // and target names differ only in casing, for example SuggestPod becomes SuggestPOD.
            return new AgentConnectionOptions
            {
                ActiveMode = message.ActiveMode,
                EntityOnDemand = message.EntityOnDemand,
                ProcessDisabled = message.ProcessDisabled,
                Interval = message.Interval,
                LinuxInterval = message.LinuxInterval,
                Concurrency = message.Concurrency,
                SuggestPOD = message.SuggestPod,
                SuggestPODLimit = message.SuggestPodLimit,
                ConnectionsWarning = message.ConnectionsWarning,
                ConnectionsLimit = message.ConnectionsLimit,
                IsMspMode = message.IsMspMode,
                IsMsaMode = message.IsMsaMode,
                IsMonitorMgmtAllowed = message.IsMonitorMgmtAllowed
            };
        }

        // -----------------------------
        // AgentConfigData mappings (event log settings)
        // -----------------------------

        public static AgentEventLogSettings Map(this AgentConfigData message)
        {
            // The null-conditional on CustomEventLog and CollectionSettings lets either be absent
            // and yields null. Each custom log name becomes one descriptor, and ToKeyedCollection
            // then builds the keyed collection from those descriptors.
            return new AgentEventLogSettings
            {
                bSendWarningEvents = message.SendWarningEvents,
                bSendErrorEvents = message.SendErrorEvents,
                bSendAuditFailureEvents = message.SendAuditFailureEvents,
                CustomEventLog = message.CustomEventLog?
                    .Select(l => new MonitoredEventLogDescriptor
                    {
                        LogName = l.LogName.FromGrpcString()
                    })
                    .ToKeyedCollection(),
                LastModified = message.LastModified.FromProtoTimestamp(),
                CollectionSettings = message.CollectionSettings?.Map()
            };
        }

        public static EventLogCollectionSettings Map(this EventLogCollectionSettingsData message)
        {
            // This guard duplicates the ?. used at the call site, so direct callers may also pass
            // null and get null back.
            if (message == null)
            {
                return null;
            }

            return new EventLogCollectionSettings
            {
                SchemaVersion = message.SchemaVersion.FromGrpcString(),
                IsEnabled = message.IsEnabled,
                MaxRulesPerAgent = message.MaxRulesPerAgent,
                Rules = message.Rules?
                    .Select(r => r.Map())
                    .ToList()
            };
        }

        /// <summary>
        /// Each log level number is cast straight to EventLogLevel. C# casts do not validate, so a
        /// number with no named member stays as an unnamed enum value. CreatedDate uses ?. so a
        /// missing timestamp gives null, while the included and excluded event filters go through
        /// the EventFilter overload below.
        /// </summary>
        public static EventLogCollectionRule Map(this EventLogCollectionRuleData message)
        {
            return new EventLogCollectionRule
            {
                Id = message.Id.FromGrpcString(),
                Name = message.Name.FromGrpcString(),
                IsEnabled = message.IsEnabled,
                LogName = message.LogName.FromGrpcString(),
                ProviderName = message.ProviderName.FromGrpcString(),
                LogLevels = message.LogLevels?.Select(l => (ZalriVio.Common.Enums.EventLogLevel)l).ToList(),
                Events = message.Events?.Map(),
                ExcludeEvents = message.ExcludeEvents?.Map(),
                Description = message.Description.FromGrpcString(),
                CreatedDate = message.CreatedDate?.FromProtoTimestamp(),
                CreatedBy = message.CreatedBy.FromGrpcString()
            };
        }

        private static EventFilter Map(this EventFilterData message)
        {
            if (message == null)
            {
                return null;
            }

            // SpecificIds is copied into a new list. Ranges are copied as sent, so a range from
            // 4624 to 4625 arrives as From 4624 and To 4625, and the ordering of From and To is
            // not checked.
            return new EventFilter
            {
                SpecificIds = message.SpecificIds?.ToList(),
                Ranges = message.Ranges?
                    .Select(r => new EventIdRange
                    {
                        From = r.From,
                        To = r.To
                    })
                    .ToList()
            };
        }

        // -----------------------------
        // GetBufferedEventsRequestData mappings
        // -----------------------------

        public static GetBufferedEventsRequest Map(this GetBufferedEventsRequestData message)
        {
            // Only the configuration's latest-update marker is carried over, converted by
            // ToLatestUpdateModule.
            return new GetBufferedEventsRequest
            {
                ConfigurationLatestUpdate = message.ConfigurationLatestUpdate.ToLatestUpdateModule()
            };
        }

        // -----------------------------
        // AppLoadTime mappings
        // -----------------------------

        public static AppLoadTimeMonitoringConfig Map(this AppLoadTimeMonitoringConfigData message)
        {
            // Rules, the browser URL settings and the active window settings are optional and
            // become null when missing. Timestamp is converted without a null check.
            return new AppLoadTimeMonitoringConfig
            {
                Timestamp = message.Timestamp.FromProtoTimestamp(),
                EnableMeasurement = message.EnableMeasurement,
                Rules = message.Rules?.Select(r => r.Map()).ToList(),
                BrowserURLSettings = message.BrowserUrlSettings?.Map(),
                ActiveWindowSettings = message.ActiveWindowSettings?.Map()
            };
        }

        private static AppLoadTimeRule Map(this AppLoadTimeRuleData message)
        {
            // The numeric thresholds and periods are copied without change. Each process name is
            // converted on its own, and the order of the list is kept.
            return new AppLoadTimeRule
            {
                FirstEvaluationTimeSec = message.FirstEvaluationTimeSec,
                EvaluationTimeoutSec = message.EvaluationTimeoutSec,
                AttenuationThresholdPercentage = message.AttenuationThresholdPercentage,
                DiscretizationPeriodMs = message.DiscretizationPeriodMs,
                ProcessNames = message.ProcessNames?.Select(p => p.FromGrpcString()).ToList(),
                MonitorIO = message.MonitorIO
            };
        }

        private static BrowserURLSettings Map(this BrowserUrlSettingsData message)
        {
            return new BrowserURLSettings
            {
                EnableMonitoring = message.EnableMonitoring,
                Threshold = message.Threshold,
                URLRules = message.UrlRules?.Select(r => r.Map()).ToList()
            };
        }

        private static BrowserURLRule Map(this BrowserUrlRuleData message)
        {
            // Type is cast from its wire integer to BrowserURLRuleType with no check that the
            // value is defined, and Value is copied unchanged.
            return new BrowserURLRule
            {
                URL = message.Url.FromGrpcString(),
                Type = (BrowserURLRuleType)message.Type,
                Value = message.Value
            };
        }

        private static ActiveWindowSettings Map(this ActiveWindowSettingsData message)
        {
            // A missing TitleRules list gives null, not an empty list.
            return new ActiveWindowSettings
            {
                EnableMonitoring = message.EnableMonitoring,
                TitleRules = message.TitleRules?.Select(r => r.Map()).ToList()
            };
        }

        private static ActiveWindowRule Map(this ActiveWindowRuleData message)
        {
            // As with browser rules, Type is an unchecked integer-to-enum cast.
            return new ActiveWindowRule
            {
                Title = message.Title.FromGrpcString(),
                Type = (ActiveWindowRuleType)message.Type
            };
        }

        // -----------------------------
        // ClientMetrics
        // -----------------------------

        public static ClientMetricsSettings Map(this ClientMetricsSettingsData message)
        {
            // ExpirationDate is converted without a null check, unlike the optional fields
            // elsewhere in this class.
            return new ClientMetricsSettings
            {
                Enabled = message.Enabled,
                ExpirationDate = message.ExpirationDate.FromProtoTimestamp()
            };
        }

        // -----------------------------
        // AgentConnectionOptionsRequest / notifications
        // -----------------------------

        public static AgentConnectionOptionsRequest Map(this AgentConnectionOptionsRequestData message)
        {
            // When the request carries no options, ConnectionOptions is null rather than a default
            // object.
            return new AgentConnectionOptionsRequest
            {
                ConnectionOptions = message.ConnectionOptions?.Map()
            };
        }

        public static NotifyOnNewBranchNameVersionRequest Map(this NotifyOnNewBranchNameVersionRequestData message)
        {
            return new NotifyOnNewBranchNameVersionRequest
            {
                NewBranchVersion = message.NewBranchVersion
            };
        }

        // -----------------------------
        // Branch naming mapping
        // -----------------------------

        public static SetNewBranchNameVersionRequest Map(this SetNewBranchNameVersionRequestData message)
        {
            // Branches uses ?. so a missing list gives null. Otherwise ToCollection enumerates the
            // lazy Select, mapping each branch in order into a Collection.
            return new SetNewBranchNameVersionRequest
            {
                Branches = message.Branches?.Select(b => b.Map()).ToCollection(),
                SettingVersion = message.SettingVersion,
                DefaultValue = message.DefaultValue.FromGrpcString()
            };
        }

        private static BranchNameItem Map(this BranchNameItemData message)
        {
            // The message's Addresses string is stored in the target's Adresses property as a
            // single converted string, not split into parts.
            return new BranchNameItem
            {
                Name = message.Name.FromGrpcString(),
                Adresses = message.Addresses.FromGrpcString(),
                Index = message.Index
            };
        }

        /// <summary>
        /// Copies items in their order into a new Collection; an empty sequence gives an empty
        /// collection. Null sources never reach this method because its only caller guards them
        /// with ?.
        /// </summary>
        private static Collection<T> ToCollection<T>(this IEnumerable<T> items)
        {
            var collection = new Collection<T>();
            foreach (var item in items)
            {
                collection.Add(item);
            }
            return collection;
        }
    }
}

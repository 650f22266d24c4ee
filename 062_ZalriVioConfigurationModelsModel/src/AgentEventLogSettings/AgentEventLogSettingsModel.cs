using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Abstractions;

namespace ZalriVio.ConfigurationModels.Models.AgentEventLogSettings
{
    /// <summary>
    /// Which event log entries the agents send: the event types, the custom logs monitored by
    /// name, the logs always included and the collection rules.
    /// </summary>
    public class AgentEventLogSettingsModel : IEquatable<AgentEventLogSettingsModel>, ICoreKeyedModel
    {
        public AgentEventLogSettingsModel(
            bool sendWarningEvents,
            bool sendErrorEvents,
            bool sendAuditFailureEvents,
            bool sendCriticalEvents,
            bool sendVerboseEvents,
            DateTime lastModified,
            IReadOnlyDictionary<string, MonitoredEventLogDescriptorModel> customEventLogs,
            IReadOnlyCollection<EventLogModel> inclusionEventLogs,
            EventLogCollectionSettingsModel collectionSettings)
        {
            SendWarningEvents = sendWarningEvents;
            SendErrorEvents = sendErrorEvents;
            SendAuditFailureEvents = sendAuditFailureEvents;
            SendCriticalEvents = sendCriticalEvents;
            SendVerboseEvents = sendVerboseEvents;
            LastModified = lastModified;
            CustomEventLogs = customEventLogs;
            InclusionEventLogs = inclusionEventLogs;
            CollectionSettings = collectionSettings;
        }

        /// <summary>
        /// This is static, so it is not compared in Equals.
        /// </summary>
        public static int ConfigurationVersion => 1;

        /// <summary>
        /// Warnings, errors and critical events are sent; audit failures and verbose events are
        /// not; no custom or included logs and no collection rules.
        /// </summary>
        public static AgentEventLogSettingsModel DefaultModel =>
            new AgentEventLogSettingsModel(true, true, false, true, false, DateTime.MinValue,
                new Dictionary<string, MonitoredEventLogDescriptorModel>(), new List<EventLogModel>(), null);

        public bool SendWarningEvents { get; }

        public bool SendErrorEvents { get; }

        public bool SendAuditFailureEvents { get; }

        public bool SendCriticalEvents { get; }

        public bool SendVerboseEvents { get; }

        public DateTime LastModified { get; }

        /// <summary>
        /// Custom logs by key; may be null.
        /// </summary>
        public IReadOnlyDictionary<string, MonitoredEventLogDescriptorModel> CustomEventLogs { get; }

        /// <summary>
        /// May be null.
        /// </summary>
        public IReadOnlyCollection<EventLogModel> InclusionEventLogs { get; }

        /// <summary>
        /// Null when the collection rules were never configured.
        /// </summary>
        public EventLogCollectionSettingsModel CollectionSettings { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as AgentEventLogSettingsModel);
        }

        /// <summary>
        /// Custom logs are compared by key and log name, included logs in order.
        /// </summary>
        public bool Equals(AgentEventLogSettingsModel other)
        {
            if (other == null) { return false; }
            if (ReferenceEquals(this, other)) { return true; }
            return SendWarningEvents == other.SendWarningEvents &&
                   SendErrorEvents == other.SendErrorEvents &&
                   SendAuditFailureEvents == other.SendAuditFailureEvents &&
                   SendCriticalEvents == other.SendCriticalEvents &&
                   SendVerboseEvents == other.SendVerboseEvents &&
                   LastModified == other.LastModified &&
                   SameCustomLogs(CustomEventLogs, other.CustomEventLogs) &&
                   SameItems(InclusionEventLogs, other.InclusionEventLogs) &&
                   Equals(CollectionSettings, other.CollectionSettings);
        }

        public override int GetHashCode()
        {
            return LastModified.GetHashCode();
        }

        /// <summary>
        /// There is one agent event log settings object, so every instance has the same key.
        /// </summary>
        public string GetKey() => string.Empty;

        private static bool SameCustomLogs(IReadOnlyDictionary<string, MonitoredEventLogDescriptorModel> a, IReadOnlyDictionary<string, MonitoredEventLogDescriptorModel> b)
        {
            if (a == null || b == null) { return a == b; }
            return a.Count == b.Count && a.All(kvp => b.TryGetValue(kvp.Key, out var other) && Equals(kvp.Value, other));
        }

        internal static bool SameItems<T>(IEnumerable<T> a, IEnumerable<T> b)
        {
            if (a == null || b == null) { return a == null && b == null; }
            return a.SequenceEqual(b);
        }
    }
}

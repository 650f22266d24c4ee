using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriVio.ConfigurationModels.Models.AgentEventLogSettings
{
    /// <summary>
    /// The event log collection rules the agents apply, and how many of them an agent takes.
    /// </summary>
    public class EventLogCollectionSettingsModel : IEquatable<EventLogCollectionSettingsModel>
    {
        /// <summary>
        /// A null rule list is kept as an empty one.
        /// </summary>
        public EventLogCollectionSettingsModel(string schemaVersion, bool isEnabled, IEnumerable<EventLogCollectionRuleModel> rules, int maxRulesPerAgent)
        {
            SchemaVersion = schemaVersion;
            IsEnabled = isEnabled;
            Rules = (rules ?? Enumerable.Empty<EventLogCollectionRuleModel>()).ToList().AsReadOnly();
            MaxRulesPerAgent = maxRulesPerAgent;
        }

        public string SchemaVersion { get; }

        public bool IsEnabled { get; }

        public IReadOnlyCollection<EventLogCollectionRuleModel> Rules { get; }

        public int MaxRulesPerAgent { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as EventLogCollectionSettingsModel);
        }

        public bool Equals(EventLogCollectionSettingsModel other)
        {
            return other != null && SchemaVersion == other.SchemaVersion && IsEnabled == other.IsEnabled &&
                   MaxRulesPerAgent == other.MaxRulesPerAgent && Rules.SequenceEqual(other.Rules);
        }

        public override int GetHashCode()
        {
            return Rules.Count;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Abstractions;

namespace ZalriVio.ConfigurationModels.Models.AgentActiveAppSettings
{
    /// <summary>
    /// Active application (window title) monitoring of the agents: whether it is on, and the title
    /// rules, stamped with the time of the last change.
    /// </summary>
    public class AgentActiveAppSettingsModel : ICoreKeyedModel, IEquatable<AgentActiveAppSettingsModel>
    {
        public AgentActiveAppSettingsModel(DateTime timestamp, bool enableMonitoring, IEnumerable<AgentActiveAppRule> titleRules)
        {
            Timestamp = timestamp;
            EnableMonitoring = enableMonitoring;
            TitleRules = (titleRules ?? Enumerable.Empty<AgentActiveAppRule>()).ToList();
        }

        public static int ConfigurationVersion => 1;

        public DateTime Timestamp { get; }

        public bool EnableMonitoring { get; }

        public IReadOnlyList<AgentActiveAppRule> TitleRules { get; }

        public override bool Equals(object obj) => Equals(obj as AgentActiveAppSettingsModel);

        public bool Equals(AgentActiveAppSettingsModel other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return Timestamp == other.Timestamp && EnableMonitoring == other.EnableMonitoring && TitleRules.SequenceEqual(other.TitleRules);
        }

        public override int GetHashCode() => Timestamp.GetHashCode() ^ EnableMonitoring.GetHashCode();

        /// <summary>There is one such settings object, so every instance has the same key.</summary>
        public string GetKey() => string.Empty;
    }

    /// <summary>A window title rule: the title (a wildcard or a regular expression) and its type.</summary>
    public class AgentActiveAppRule : IEquatable<AgentActiveAppRule>
    {
        public AgentActiveAppRule(string title, AgentActiveAppRuleType type)
        {
            Title = title;
            Type = type;
        }

        public string Title { get; }

        public AgentActiveAppRuleType Type { get; }

        public override bool Equals(object obj) => Equals(obj as AgentActiveAppRule);

        public bool Equals(AgentActiveAppRule other) => other != null && Title == other.Title && Type == other.Type;

        public override int GetHashCode() => (Title?.GetHashCode() ?? 0) ^ Type.GetHashCode();
    }

    public enum AgentActiveAppRuleType
    {
        Wildcard,
        Regex
    }
}

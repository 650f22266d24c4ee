using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Abstractions;

namespace ZalriVio.ConfigurationModels.Models.AgentBrowserUrlsSettings
{
    /// <summary>
    /// Browser URL monitoring of the agents: whether it is on, its threshold and the URL rules,
    /// stamped with the time of the last change.
    /// </summary>
    public class AgentBrowserUrlsSettingsModel : ICoreKeyedModel, IEquatable<AgentBrowserUrlsSettingsModel>
    {
        public AgentBrowserUrlsSettingsModel(DateTime timestamp, bool enableMonitoring, int threshold, IEnumerable<AgentBrowserUrlsRule> urlRules)
        {
            Timestamp = timestamp;
            EnableMonitoring = enableMonitoring;
            Threshold = threshold;
            UrlRules = (urlRules ?? Enumerable.Empty<AgentBrowserUrlsRule>()).ToList();
        }

        public static int ConfigurationVersion => 1;

        public DateTime Timestamp { get; }

        public bool EnableMonitoring { get; }

        public int Threshold { get; }

        public IReadOnlyList<AgentBrowserUrlsRule> UrlRules { get; }

        public override bool Equals(object obj) => Equals(obj as AgentBrowserUrlsSettingsModel);

        public bool Equals(AgentBrowserUrlsSettingsModel other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return Timestamp == other.Timestamp && EnableMonitoring == other.EnableMonitoring && Threshold == other.Threshold && UrlRules.SequenceEqual(other.UrlRules);
        }

        public override int GetHashCode() => Timestamp.GetHashCode() ^ Threshold;

        /// <summary>There is one such settings object, so every instance has the same key.</summary>
        public string GetKey() => string.Empty;
    }

    /// <summary>A URL rule: the URL, how its value is taken and the value.</summary>
    public class AgentBrowserUrlsRule : IEquatable<AgentBrowserUrlsRule>
    {
        public AgentBrowserUrlsRule(string url, AgentBrowserUrlsRuleType type, int value)
        {
            Url = url;
            Type = type;
            Value = value;
        }

        public string Url { get; }

        public AgentBrowserUrlsRuleType Type { get; }

        public int Value { get; }

        public override bool Equals(object obj) => Equals(obj as AgentBrowserUrlsRule);

        public bool Equals(AgentBrowserUrlsRule other) => other != null && Url == other.Url && Type == other.Type && Value == other.Value;

        public override int GetHashCode() => (Url?.GetHashCode() ?? 0) ^ Value;
    }

    public enum AgentBrowserUrlsRuleType
    {
        None,
        DataField,
        DataPattern,
        Range,
        Regex
    }
}

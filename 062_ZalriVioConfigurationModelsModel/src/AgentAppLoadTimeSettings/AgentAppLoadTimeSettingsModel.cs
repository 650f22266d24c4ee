using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Abstractions;

namespace ZalriVio.ConfigurationModels.Models.AgentAppLoadTimeSettings
{
    /// <summary>
    /// Application load time measurement of the agents: whether the feature is disabled (and must
    /// be turned on again by the user), whether measuring is on, and the per-process rules,
    /// stamped with the time of the last change.
    /// </summary>
    public class AgentAppLoadTimeSettingsModel : ICoreKeyedModel, IEquatable<AgentAppLoadTimeSettingsModel>
    {
        public AgentAppLoadTimeSettingsModel(bool featureDisabled, bool requireUserReenable, DateTime timestamp, bool enableMeasurement, IEnumerable<AgentAppLoadTimeRule> rules)
        {
            FeatureDisabled = featureDisabled;
            RequireUserReenable = requireUserReenable;
            Timestamp = timestamp;
            EnableMeasurement = enableMeasurement;
            Rules = (rules ?? Enumerable.Empty<AgentAppLoadTimeRule>()).ToList();
        }

        public static int ConfigurationVersion => 1;

        public bool FeatureDisabled { get; }

        public bool RequireUserReenable { get; }

        public DateTime Timestamp { get; }

        public bool EnableMeasurement { get; }

        public IReadOnlyList<AgentAppLoadTimeRule> Rules { get; }

        public override bool Equals(object obj) => Equals(obj as AgentAppLoadTimeSettingsModel);

        public bool Equals(AgentAppLoadTimeSettingsModel other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return FeatureDisabled == other.FeatureDisabled && RequireUserReenable == other.RequireUserReenable &&
                   Timestamp == other.Timestamp && EnableMeasurement == other.EnableMeasurement && Rules.SequenceEqual(other.Rules);
        }

        public override int GetHashCode() => Timestamp.GetHashCode() ^ EnableMeasurement.GetHashCode();

        /// <summary>There is one such settings object, so every instance has the same key.</summary>
        public string GetKey() => string.Empty;
    }

    /// <summary>How the load time of the named processes is measured.</summary>
    public class AgentAppLoadTimeRule : IEquatable<AgentAppLoadTimeRule>
    {
        public AgentAppLoadTimeRule(int firstEvaluationTimeSec, int evaluationTimeoutSec, int attenuationThresholdPercentage, int discretizationPeriodMs, bool monitorIo, IEnumerable<string> processNames)
        {
            FirstEvaluationTimeSec = firstEvaluationTimeSec;
            EvaluationTimeoutSec = evaluationTimeoutSec;
            AttenuationThresholdPercentage = attenuationThresholdPercentage;
            DiscretizationPeriodMs = discretizationPeriodMs;
            MonitorIo = monitorIo;
            ProcessNames = (processNames ?? Enumerable.Empty<string>()).ToList();
        }

        public int FirstEvaluationTimeSec { get; }

        public int EvaluationTimeoutSec { get; }

        public int AttenuationThresholdPercentage { get; }

        public int DiscretizationPeriodMs { get; }

        public bool MonitorIo { get; }

        public IReadOnlyList<string> ProcessNames { get; }

        public override bool Equals(object obj) => Equals(obj as AgentAppLoadTimeRule);

        public bool Equals(AgentAppLoadTimeRule other) =>
            other != null && FirstEvaluationTimeSec == other.FirstEvaluationTimeSec && EvaluationTimeoutSec == other.EvaluationTimeoutSec &&
            AttenuationThresholdPercentage == other.AttenuationThresholdPercentage && DiscretizationPeriodMs == other.DiscretizationPeriodMs &&
            MonitorIo == other.MonitorIo && ProcessNames.SequenceEqual(other.ProcessNames);

        public override int GetHashCode() => FirstEvaluationTimeSec ^ EvaluationTimeoutSec ^ DiscretizationPeriodMs;
    }
}

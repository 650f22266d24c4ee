using System;

namespace ZalriVio.ConfigurationModels.Models.AgentEventLogSettings
{
    /// <summary>
    /// A custom event log that the agents monitor, named by its log name.
    /// </summary>
    public class MonitoredEventLogDescriptorModel : IEquatable<MonitoredEventLogDescriptorModel>
    {
        public MonitoredEventLogDescriptorModel(string logName)
        {
            LogName = logName;
        }

        public string LogName { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as MonitoredEventLogDescriptorModel);
        }

        public bool Equals(MonitoredEventLogDescriptorModel other)
        {
            return other != null && LogName == other.LogName;
        }

        public override int GetHashCode()
        {
            return LogName?.GetHashCode() ?? 0;
        }
    }
}

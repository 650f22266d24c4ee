using System;
using System.Collections.Generic;
using ZalriVio.Common.Enums;

namespace ZalriVio.ConfigurationModels.Models.AgentEventLogSettings
{
    /// <summary>
    /// One collection rule: the entries of a log (and provider) at the given levels, with the
    /// events it takes and those it leaves out. No levels means every level.
    /// </summary>
    public class EventLogCollectionRuleModel : IEquatable<EventLogCollectionRuleModel>
    {
        public EventLogCollectionRuleModel(
            string id,
            string name,
            bool isEnabled,
            string logName,
            string providerName,
            IReadOnlyCollection<EventLogLevel> logLevels,
            EventFilterModel events,
            EventFilterModel excludeEvents,
            string description,
            DateTime? createdDate,
            string createdBy,
            DateTime? modifiedDate)
        {
            Id = id;
            Name = name;
            IsEnabled = isEnabled;
            LogName = logName;
            ProviderName = providerName;
            LogLevels = logLevels;
            Events = events;
            ExcludeEvents = excludeEvents;
            Description = description;
            CreatedDate = createdDate;
            CreatedBy = createdBy;
            ModifiedDate = modifiedDate;
        }

        public string Id { get; }

        public string Name { get; }

        public bool IsEnabled { get; }

        public string LogName { get; }

        public string ProviderName { get; }

        public IReadOnlyCollection<EventLogLevel> LogLevels { get; }

        public EventFilterModel Events { get; }

        public EventFilterModel ExcludeEvents { get; }

        public string Description { get; }

        public DateTime? CreatedDate { get; }

        public string CreatedBy { get; }

        public DateTime? ModifiedDate { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as EventLogCollectionRuleModel);
        }

        public bool Equals(EventLogCollectionRuleModel other)
        {
            return other != null && Id == other.Id && Name == other.Name && IsEnabled == other.IsEnabled &&
                   LogName == other.LogName && ProviderName == other.ProviderName &&
                   AgentEventLogSettingsModel.SameItems(LogLevels, other.LogLevels) &&
                   Equals(Events, other.Events) && Equals(ExcludeEvents, other.ExcludeEvents) &&
                   Description == other.Description && CreatedDate == other.CreatedDate &&
                   CreatedBy == other.CreatedBy && ModifiedDate == other.ModifiedDate;
        }

        public override int GetHashCode()
        {
            return Id?.GetHashCode() ?? 0;
        }
    }
}

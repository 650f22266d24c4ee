using System;
using System.Collections.Generic;

namespace ZalriVio.ConfigurationModels.Models.AgentEventLogSettings
{
    /// <summary>
    /// Event ids given one by one and as ranges.
    /// </summary>
    public class EventFilterModel : IEquatable<EventFilterModel>
    {
        public EventFilterModel(IReadOnlyCollection<int> specificIds, IReadOnlyCollection<EventIdRangeModel> ranges)
        {
            SpecificIds = specificIds;
            Ranges = ranges;
        }

        public IReadOnlyCollection<int> SpecificIds { get; }

        public IReadOnlyCollection<EventIdRangeModel> Ranges { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as EventFilterModel);
        }

        public bool Equals(EventFilterModel other)
        {
            return other != null && AgentEventLogSettingsModel.SameItems(SpecificIds, other.SpecificIds) &&
                   AgentEventLogSettingsModel.SameItems(Ranges, other.Ranges);
        }

        public override int GetHashCode()
        {
            return SpecificIds?.Count ?? 0;
        }
    }
}

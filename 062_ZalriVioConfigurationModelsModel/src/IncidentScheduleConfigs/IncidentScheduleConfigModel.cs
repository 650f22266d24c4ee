using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Abstractions;

namespace ZalriVio.ConfigurationModels.Models.IncidentScheduleConfigs
{
    /// <summary>
    /// An incident schedule: the hours of each day in which its triggers raise incidents, keyed by
    /// its id.
    /// </summary>
    public class IncidentScheduleConfigModel : ICoreKeyedModel, IEquatable<IncidentScheduleConfigModel>
    {
        public IncidentScheduleConfigModel(string id, string friendlyName, IReadOnlyDictionary<DayOfWeek, IncidentScheduleItemModel> incidentSchedules)
        {
            Id = id;
            FriendlyName = friendlyName;
            IncidentSchedules = incidentSchedules;
        }

        /// <summary>
        /// This version relates to the loaded version in case this model is missing changes, all we need to do is to increase this version and set the default
        /// </summary>
        public static int ConfigurationVersion { get; } = 1;

        public string Id { get; }

        public string FriendlyName { get; }

        public IReadOnlyDictionary<DayOfWeek, IncidentScheduleItemModel> IncidentSchedules { get; }

        public string GetKey() => Id;

        /// <summary>Equal when id, name and every day's hours are equal.</summary>
        public bool Equals(IncidentScheduleConfigModel other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return Id == other.Id && FriendlyName == other.FriendlyName &&
                   (IncidentSchedules ?? Empty).Count == (other.IncidentSchedules ?? Empty).Count &&
                   (IncidentSchedules ?? Empty).All(p => other.IncidentSchedules.TryGetValue(p.Key, out var item) && p.Value.Equals(item));
        }

        public override bool Equals(object obj) => Equals(obj as IncidentScheduleConfigModel);

        public override int GetHashCode() => Id != null ? Id.GetHashCode() : 0;

        private static readonly IReadOnlyDictionary<DayOfWeek, IncidentScheduleItemModel> Empty = new Dictionary<DayOfWeek, IncidentScheduleItemModel>();
    }
}

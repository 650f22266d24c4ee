/*
 * Immutable wrapper for one schedule identifier, compared through the typed Equals by ordinal
 * string equality of ScheduleId.
 */
using System;

namespace ZalriVio.ConfigurationModels.Models.UploaderSettings
{
    public class UploaderScheduleSettingsModel : IEquatable<UploaderScheduleSettingsModel>
    {
        private readonly string _scheduleId;
        public UploaderScheduleSettingsModel(string scheduleId)
        {
            _scheduleId = scheduleId;
        }

        public string ScheduleId => _scheduleId;

        public bool Equals(UploaderScheduleSettingsModel other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;

            // Two instances whose ScheduleId is null compare equal, since string == treats two
            // nulls as equal.
            return ScheduleId == other.ScheduleId;
        }
    }
}

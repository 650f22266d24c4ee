/*
 * Wraps one day of the week for trigger scheduling, with equality and hashing based only on that
 * day.
 */
using System;


namespace ZalriVio.ConfigurationModels.Models.Triggers
{
    public class ScheduledDayModel : IEquatable<ScheduledDayModel>
    {
        public ScheduledDayModel(DayOfWeek day)
        {
            Day = day;
        }

        public DayOfWeek Day { get; set; }

        public override bool Equals(object obj)
        {
            if (obj is ScheduledDayModel model)
            {
                return Day == model.Day;
            }

            return false;
        }

        /// <summary>
        /// Delegates to the object overload, so a null argument yields false.
        /// </summary>
        public bool Equals(ScheduledDayModel other)
        {
            return Equals((object)other);
        }

        public override int GetHashCode()
        {
            return 1561898021 + Day.GetHashCode();
        }
    }
}

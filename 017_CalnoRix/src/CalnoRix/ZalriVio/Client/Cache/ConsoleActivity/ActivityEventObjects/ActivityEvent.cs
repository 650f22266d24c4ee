using System;

namespace CalnoRix.ZalriVio.Client.Cache.ConsoleActivity.ActivityEventObjects
{
    /// <summary>An activity event of the console's activity index, known by its id.</summary>
    public class ActivityEvent
    {
        public ActivityEvent(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }

        /// <summary>When the action happened; the index lists events up to a given time by it.</summary>
        public DateTime EventTime { get; set; }
    }
}

using System;

namespace CalnoRix.ZalriVio.Client.Cache.ConsoleActivity.ActivityEventObjects
{
    /// <summary>The activity events that relate to one record, in the order they came.</summary>
    public class EventRelation
    {
        public EventRelation(Guid recordId)
        {
            RecordId = recordId;
            EventsQueue = new ActivityEventsQueue();
        }

        public Guid RecordId { get; }

        public ActivityEventsQueue EventsQueue { get; }
    }
}

using System;

namespace ZalriVio.ConfigurationModels.Models.AgentEventLogSettings
{
    /// <summary>
    /// An event (by id, source and log) that the agents send whatever its type, at most Frequency
    /// times in TimeFrame.
    /// </summary>
    public class EventLogModel : IEquatable<EventLogModel>
    {
        public EventLogModel(int eventId, string source, string logName, int frequency, int timeFrame)
        {
            EventId = eventId;
            Source = source;
            LogName = logName;
            Frequency = frequency;
            TimeFrame = timeFrame;
        }

        public int EventId { get; }

        public string Source { get; }

        public string LogName { get; }

        public int Frequency { get; }

        public int TimeFrame { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as EventLogModel);
        }

        public bool Equals(EventLogModel other)
        {
            return other != null && EventId == other.EventId && Source == other.Source && LogName == other.LogName &&
                   Frequency == other.Frequency && TimeFrame == other.TimeFrame;
        }

        public override int GetHashCode()
        {
            return EventId;
        }
    }
}

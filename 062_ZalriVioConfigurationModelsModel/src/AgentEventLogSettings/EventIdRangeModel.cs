using System;

namespace ZalriVio.ConfigurationModels.Models.AgentEventLogSettings
{
    /// <summary>
    /// The event ids from From to To, both included.
    /// </summary>
    public class EventIdRangeModel : IEquatable<EventIdRangeModel>
    {
        public EventIdRangeModel(int from, int to)
        {
            From = from;
            To = to;
        }

        public int From { get; }

        public int To { get; }

        public string DisplayName => From + "-" + To;

        public override bool Equals(object obj)
        {
            return Equals(obj as EventIdRangeModel);
        }

        public bool Equals(EventIdRangeModel other)
        {
            return other != null && From == other.From && To == other.To;
        }

        public override int GetHashCode()
        {
            return From ^ (To << 16);
        }
    }
}

using System;

namespace CalnoRix.ZalriVio.Incidents
{
    /// <summary>
    /// A machine's uptime as the incidents viewer shows and sorts it.
    /// </summary>
    public class UptimeObject : IComparable
    {
        public UptimeObject(TimeSpan uptime)
        {
            Uptime = uptime;
        }

        public TimeSpan Uptime { get; private set; }

        /// <summary>
        /// Whole days and the time of day: 90061 seconds give "1 Days 01:01:01".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} Days {1:00}:{2:00}:{3:00}", Uptime.Days, Uptime.Hours, Uptime.Minutes, Uptime.Seconds);
        }

        /// <summary>
        /// A null or another type compares as smaller.
        /// </summary>
        public int CompareTo(object obj)
        {
            UptimeObject other = obj as UptimeObject;
            return other == null ? 1 : Uptime.CompareTo(other.Uptime);
        }

        public override bool Equals(object obj)
        {
            UptimeObject other = obj as UptimeObject;
            return other != null && Uptime == other.Uptime;
        }

        public override int GetHashCode()
        {
            return Uptime.GetHashCode();
        }
    }
}

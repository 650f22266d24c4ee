using System;

namespace CalnoRix.Core.CalnoRix.CloudLogger
{
    /// <summary>
    /// One usage event for the cloud logger: its category and id, when it started and ended, and
    /// one number and one text that go with it.
    /// </summary>
    public class CloudEventEntry
    {
        public int CategoryId { get; set; }

        public int EventId { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public int NumAttribute1 { get; set; }

        public string TextAttribute1 { get; set; }
    }
}

using System;

namespace ZalriVioEvents.Lib
{
    /// <summary>
    /// One usage event as the cloud logger sends it: the console session and process it came
    /// from, its category and id, when it started and ended, and one number and one text.
    /// </summary>
    public class ZalriVioEvent
    {
        public string SessionId { get; set; }

        public string ProcessId { get; set; }

        public int CategoryId { get; set; }

        public int EventId { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public int NumAttribute { get; set; }

        public string TextAttribute { get; set; }
    }
}

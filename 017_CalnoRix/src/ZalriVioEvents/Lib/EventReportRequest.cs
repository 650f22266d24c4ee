using System.Collections.Generic;

namespace ZalriVioEvents.Lib
{
    /// <summary>
    /// The batch of usage events sent to the events reporter's ReportEvents call, with the
    /// version of the application that sends it.
    /// </summary>
    public class EventReportRequest
    {
        public List<ZalriVioEvent> ZalriVioEvents { get; set; }

        public string AppVersion { get; set; }
    }
}

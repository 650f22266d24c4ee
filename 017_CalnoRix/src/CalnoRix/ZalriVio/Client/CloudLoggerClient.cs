/*
 * Sends a batch of events to the remote ReportEvents operation through the inherited Invoke call.
 */
using System.ComponentModel;
using System.Diagnostics;
using ZalriVioEvents.Lib;
using CalnoRix.Core.WebServices;

namespace CalnoRix.ZalriVio.Client
{
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    internal class CloudLoggerClient : StubbornWebClient
    {
        public EventReportResponse ReportEvents(EventReportRequest request)
        {
            // The request is passed as the only argument, and the first returned value is cast to
            // EventReportResponse.
            return (EventReportResponse)Invoke("ReportEvents", new object[] { request })[0];
        }
    }
}

/*
 * Builds the identifier string for a browser URL record from its process ID, tab ID and start
 * time; the base lazy identifier class obtains it by calling GenerateId.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.BrowserURL;
namespace CalnoRix.ZalriVio.Client.Records
{
    public partial class BrowserURLRecordIdentifier : LazyRecordIdentifier<paBrowserURLRecord>
    {
        public BrowserURLRecordIdentifier(paBrowserURLRecord record) : 
            base(record)
        {
            P = new Object();
        }

        override protected string GenerateId(paBrowserURLRecord browserURL)
        {
            var processId = browserURL.oData.iPID.ToString();
            var tabId = browserURL.oData.TabId;
            var startTime = browserURL.oData.StartTime;
            // The start time is converted to UTC before formatting; for process 1234 and tab 7 the
            // result is "P1234T7" followed by 14 timestamp digits.
            string id = string.Format("P{0}T{1}{2:yyyyMMddHHmmss}", processId, tabId, startTime.ToUniversalTime());
            return id;
        }
    }
}

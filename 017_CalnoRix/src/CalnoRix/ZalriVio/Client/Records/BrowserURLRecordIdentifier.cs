/*
 * Builds a browser URL record's ID from its process ID, tab ID and start time, supplied to the
 * LazyRecordIdentifier base through the GenerateId override.
 */
using paClient.Core;
using System;
using System.Collections.Concurrent;

namespace CalnoRix.ZalriVio.Client.Records
{
    public partial class BrowserURLRecordIdentifier : LazyRecordIdentifier<BrowserURL.paBrowserURLRecord>
    {
        private readonly object lockObject = new object();
        public BrowserURLRecordIdentifier(BrowserURL.paBrowserURLRecord record) : base(record)
        {
        }

        protected override string GenerateId(BrowserURL.paBrowserURLRecord browserURL)
        {
            string PID = browserURL.oData.iPID.ToString();
            string tabId = browserURL.oData.TabId;
            DateTime startTime = browserURL.oData.StartTime;
            // Start time goes to UTC at whole-second precision; PID 42 and tab 7 give P42T7
            // followed by fourteen time digits.
            return $"P{PID}T{tabId}{startTime.ToUniversalTime():yyyyMMddHHmmss}";
        }
    }
}

/*
 * Gives a typed read-only view of a record's property bag, converting the ProcessID, TabId, URL
 * and StartTime entries; the keys match those paBrowserURLRecord.Identity reads.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Views.GridView.Table;
using System;

namespace CalnoRix.ZalriVio.Client.Records.BrowserURL
{
    public class paBrowserURLRecordData : RecordData
    {
        public paBrowserURLRecordData(
            paRecord record
            )
          : base(record)
        {
        }

        public int iPID
        {
            get { return GetPropertyValue<int>("ProcessID"); }
        }

        public string TabId
        {
            get { return GetPropertyValue<string>("TabId"); }
        }


        public String URL
        {
            get { return GetPropertyValue<String>("URL"); }
        }

        public DateTime StartTime
        {
            get { return GetPropertyValue<DateTime>("StartTime"); }
        }
    }
}

/*
 * Exposes a process group's Name and Version, reading each stored property anew on every access.
 */
namespace CalnoRix.ZalriVio.Client.Records
{
    public class paProcessGroupRecordData : paProcessAggregationRecordData
    {
        public paProcessGroupRecordData(paRecord record) : base(record) { }

        public string sName { get { return GetStringProperty("Name"); } }
        public string sVersion { get { return GetStringProperty("Version"); } }
    }
}

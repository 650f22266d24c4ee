/*
 * Account data: a settable account SID and a read-only name taken from the "Account" string
 * property.
 */
namespace CalnoRix.ZalriVio.Client.Records
{
    public class paAccountRecordData : paProcessAggregationRecordData
    {
        public paAccountRecordData(paRecord record)
            : base(record)
        { }

        public string sAccountSid { get; set; }
        public string sName { get { return GetStringProperty("Account"); } }
    }
}

/*
 * Wraps a paRecord as RecordData by passing it to the base constructor.
 */
namespace CalnoRix.ZalriVio.Client.Records
{
    public class paProcessAggregationRecordData : RecordData
    {
        #region ctor
        public paProcessAggregationRecordData(paRecord record)
            : base(record)
        {
        }
        #endregion
    }
}

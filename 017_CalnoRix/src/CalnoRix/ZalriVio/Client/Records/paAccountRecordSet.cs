/*
 * Record set of account records that adds nothing to its generic base.
 */
namespace CalnoRix.ZalriVio.Client.Records
{
    public class paAccountRecordSet : paProcessAggregationRecordSet<paAccountRecord>
    {
    }
}

/*
 * Declares a record set of process group records with no added members.
 */
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class paProcessGroupRecordSet : paProcessAggregationRecordSet<paProcessGroupRecord>
    {
    }
}

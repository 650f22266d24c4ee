/*
 * A record set of process group records with only a parameterless constructor.
 */
namespace CalnoRix.ZalriVio.Client.Records
{
    public class paProcessGroupRecordSet : paProcessAggregationRecordSet<paProcessGroupRecord>
    {
        public paProcessGroupRecordSet() : base() { }
    }
}

/*
 * Takes a records database and returns record data after aligning partition weights.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using System.Collections.Generic;

namespace ZalriVio.ClusterMonitor
{
    public interface IUsageAligner
    {
        List<ZalriVioRecordData> AlignPartitionsWeight(IRecordsDB db);
    }
}

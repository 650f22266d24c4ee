/*
 * A record set of machine records whose LoadRange appends the given machines through the base
 * class's AddRange.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class paMachineRecordSet : paRecordSet<paMachineRecord>
    {
        public paMachineRecordSet() 
            : base()
        {
        }

        public void LoadRange(IEnumerable<paMachineRecord> computers)
        {
            AddRange(computers);
        }
    }

}

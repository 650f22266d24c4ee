/*
 * Event arguments for a record addition, passing the record to the base class.
 */
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.Observables.DBEvents
{
    public partial class AddRecordEventArgs : RecordEventArgsBase
    {
        public AddRecordEventArgs(paRecord record) : base(record)
        {
        }
    }
}

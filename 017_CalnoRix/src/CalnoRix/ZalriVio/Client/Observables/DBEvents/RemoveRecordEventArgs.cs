/*
 * Event arguments for a record removal, passing the record to the base class.
 */
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.Observables.DBEvents
{
    public partial class RemoveRecordEventArgs : RecordEventArgsBase
    {
        public RemoveRecordEventArgs(paRecord record) : base(record)
        {
        }
    }
}

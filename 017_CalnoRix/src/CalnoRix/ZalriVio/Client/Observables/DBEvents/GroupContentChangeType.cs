/*
 * Two kinds of group content change; RecordAdded is the default value 0.
 */
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.Observables.DBEvents
{
    public enum GroupContentChangeType
    {
        RecordAdded,
        RecordRemoved
    }
}

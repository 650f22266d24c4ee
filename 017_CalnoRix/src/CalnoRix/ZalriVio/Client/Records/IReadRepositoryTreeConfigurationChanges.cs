/*
 * A read-only batch of tree configuration changes: added and removed items, moves, renames, and
 * repository records whose RDP properties or description changed.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records
{
    public interface IReadRepositoryTreeConfigurationChanges
    {
        IEnumerable<cuTreeItem> AddedItems { get; }
        IEnumerable<cuTreeItem> RemovedItems { get; }
        IEnumerable<MoveRecordsRequest> MoveRecords { get; }
        IEnumerable<RecordRenameEventArgs> RenameEvents { get; }
        IEnumerable<paRepositoryRecord> RdpPropertiesChanged { get; }
        IEnumerable<paRepositoryRecord> DescriptionChanged { get; }
    }
}

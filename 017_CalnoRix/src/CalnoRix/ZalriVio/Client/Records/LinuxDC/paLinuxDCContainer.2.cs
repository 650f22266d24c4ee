/*
 * Folder record for the LinuxDC entity type that is fixed in place and lists its children.
 */
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Records.LinuxDC;

public class paLinuxDCContainer : paFolderRecord, IChildrenProvider
{
    public paLinuxDCContainer(FolderRecordCreationParams param) : base(param)
    {
        IsMovable = false;
    }

    public override eEntityType EntityType => eEntityType.LinuxDC;

    public override ICollection<paRecord> GetChildrens()
    {
        // Builds a new list on every call, so callers can change it without altering Children.
        return Children.Values.Cast<paRecord>().ToList();
    }
}

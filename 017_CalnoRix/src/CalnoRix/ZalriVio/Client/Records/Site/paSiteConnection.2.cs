/*
 * Folder record that reports SmartZoneConnection as its entity type and exposes its children as a
 * newly built list.
 */
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Records.Site;

public class paSiteConnection : paFolderRecord, IChildrenProvider
{
    public paSiteConnection(FolderRecordCreationParams param) : base(param)
    {
    }

    public override ICollection<paRecord> GetChildrens()
    {
        return Children.Values.Cast<paRecord>().ToList();
    }
    public override eEntityType EntityType => eEntityType.SmartZoneConnection;
    /// <summary>
    /// Overrides the folder type to match EntityType, so both report SmartZoneConnection.
    /// </summary>
    protected override eFolderType GetFolderType()
    {
        return eFolderType.SmartZoneConnection;
    }
}

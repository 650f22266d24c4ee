/*
 * A repository record whose entity type is read from its EntityType property rather than fixed by
 * the class.
 */
namespace FolderTreeSync
{
  internal class DefaultRepositoryRecord : CalnoRix.ZalriVio.Client.Records.paRepositoryRecord
  {
    public DefaultRepositoryRecord(CalnoRix.ZalriVio.Client.cuTreeItem f_parent, CalnoRix.ZalriVio.Client.Records.paFolderTree f_repository, CalnoRix.ZalriVio.Client.Records.DB.RecordCreationParams f_CreationParams) : base(f_parent, f_repository, f_CreationParams)
    {
    }

    public override CalnoRix.ZalriVio.eEntityType EntityType
    {
      get
      {
        // A missing or non-ulong value becomes null, so GetValueOrDefault yields 0 and the cast
        // returns the enum value numbered 0.
        return (CalnoRix.ZalriVio.eEntityType) (Properties.GetPropertyValue("EntityType") as ulong?).GetValueOrDefault();
      }
    }
  }
}

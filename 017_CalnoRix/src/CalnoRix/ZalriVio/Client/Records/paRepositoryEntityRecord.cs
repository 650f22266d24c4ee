/*
 * Generic repository record that reads its entity type from its own EntityType property instead of
 * a fixed value.
 */
namespace CalnoRix.ZalriVio.Client.Records
{
    class paRepositoryEntityRecord : paRepositoryRecord
    {

        public paRepositoryEntityRecord(CalnoRix.ZalriVio.Client.cuTreeItem treeItem, paFolderTree folderTree, CalnoRix.ZalriVio.Client.Records.DB.RecordCreationParams creationParams) : base(treeItem, folderTree, creationParams) { }

        public override CalnoRix.ZalriVio.eEntityType EntityType
        {
            get
            {
                // The as-cast gives null when the value is missing or not a boxed ulong, and
                // GetValueOrDefault then yields 0, which is cast to eEntityType.
                return (eEntityType)(Properties.GetPropertyValue("EntityType") as ulong?).GetValueOrDefault();
            }
        }
    }

}

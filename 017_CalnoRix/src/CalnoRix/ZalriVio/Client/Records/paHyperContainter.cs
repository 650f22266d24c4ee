using System.Linq;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// A hypervisor folder of the console's own tree (the hypervisors root and the folders under
    /// it) or of a hypervisor's inventory.
    /// </summary>
    public class paHyperContainter : paHypervisorHostContainter
    {
        public paHyperContainter(FolderRecordCreationParams p) : base(p)
        {
        }

        public override eEntityType EntityType => eEntityType.HFolder;

        protected override eFolderType GetFolderType()
        {
            return eFolderType.HFolder;
        }

        /// <summary>
        /// The folder whose path the container's datastores carry: its datastore root folder when
        /// it has one among its direct children, and otherwise the container itself.
        /// </summary>
        public paFolderRecord GetDatastoreContainer()
        {
            var datastoreRoot = Children.Values.OfType<paHypervisorFolder>()
                .FirstOrDefault(folder => folder.FolderType == HFolderType.DatastoreRoot);
            return (paFolderRecord)datastoreRoot ?? this;
        }
    }
}

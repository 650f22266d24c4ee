/*
 * Folder for NetScaler connections and other NetScaler folders. It lists its children as records
 * and decides whether a proposed move into it is allowed.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Records.NetScaler
{
    public class paNetScalerContainer : paFolderRecord, IChildrenProvider
    {
        #region Constructor
        public paNetScalerContainer(FolderRecordCreationParams param) : base(param) { }
        #endregion

        #region Overrides
        public override eEntityType EntityType => eEntityType.eEntityNetScalerContainer;
        protected override eFolderType GetFolderType()
        {
            return eFolderType.NetScalerFolder;
        }

        public override ICollection<paRecord> GetChildrens()
        {
            // Builds a new list from Children.Values, so the caller gets a snapshot.
            return Children.Values.Cast<paRecord>().ToList();
        }

        public override bool CanContainChildren(IEnumerable<paRepositoryRecord> children)
        {

            // Only the exact paNetScalerContainer type accepts children, and any subclass refuses
            // every move.
            if (GetType() != typeof(paNetScalerContainer))
            {
                return false;
            }

            foreach (var child in children)
            {
                // A child that is null, has no parent, or is already in this folder rejects the
                // whole batch.
                if (child?.Parent == null || child.Parent == this)
                {
                    return false;
                }

                if (!(child is paNetScalerConnection || child is paNetScalerContainer))
                {
                    return false;
                }
            }

            // Runs only after every child has passed. With an empty sequence, the result depends
            // only on IsContainterIsASubChild.
            return !IsContainterIsASubChild(this, children);
        }
        #endregion
    }
}

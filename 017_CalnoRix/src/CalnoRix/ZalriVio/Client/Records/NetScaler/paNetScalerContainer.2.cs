/*
 * Represents a NetScaler folder that lists its children from its Children map and accepts only
 * NetScaler connections or nested NetScaler containers when records are moved into it.
 */
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records.NetScaler
{
    public class paNetScalerContainer : paFolderRecord, IChildrenProvider
    {
        public paNetScalerContainer(FolderRecordCreationParams param) : base(param)
        {
            
        }

        public override eEntityType EntityType
        {
            get
            {
                return eEntityType.NetScalerFolder;
            }
        }

        protected override eFolderType GetFolderType()
        {
            return eFolderType.NetScalerContainer;
        }

        public override ICollection<paRecord> GetChildrens()
        {
            // ToList copies the values into a new list, so later changes to Children do not alter
            // the returned collection.
            return Children.Values.Cast<paRecord>().ToList();
        }

        public override bool CanContainChildren(IEnumerable<paRepositoryRecord> children)
        {
            // An exact type check, so any subclass refuses all children.
            if (GetType() != typeof(paNetScalerContainer))
            {
                return false;
            }

            foreach (var child in children)
            {
                // A child with no parent, or one already under this folder, rejects the whole
                // batch.
                if (child?.Parent == null || child.Parent == this) return false;
                if (!(child is paNetScalerConnection) && !(child is paNetScalerContainer))
                {
                    return false;
                }
            }

            // An empty batch skips the loop, so the result then rests on this check alone.
            return !IsContainterIsASubChild(this, children);
        }
    }
}

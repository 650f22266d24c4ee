/*
 * Represents an AWS container as a folder record that cannot be moved, reports itself as a virtual
 * folder of the AWS container folder type, and returns its children as records.
 */
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Records.AWS
{
    public class paAwsContainer : paFolderRecord, IChildrenProvider
    {
        public paAwsContainer(FolderRecordCreationParams param) : base(param)
        {
            IsMovable = false;
        }

        public override CalnoRix.ZalriVio.eEntityType EntityType
        {
            get { return eEntityType.VirtualFolder; }
        }

        protected override CalnoRix.ZalriVio.eFolderType GetFolderType()
        {
            return eFolderType.AWSContainer;
        }
        public override ICollection<paRecord> GetChildrens()
        {
            // Builds a new list on every call, so callers can change the result without touching
            // Children; any child that is not a paRecord makes Cast throw.
            return Children.Values.Cast<paRecord>().ToList();
        }
    }
}

/*
 * Folder record that holds Linux DC content; it cannot be moved, and it hands out its children as
 * a new list built from the values of Children.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Records.LinuxDC
{
    public class paLinuxDCContainer : paFolderRecord, IChildrenProvider
    {
        public paLinuxDCContainer(FolderRecordCreationParams param) : base(param)
        {
            IsMovable = false;
        }

        public override eEntityType EntityType => eEntityType.LinuxDCFolder;

        public override ICollection<paRecord> GetChildrens() =>
            Children.Values.Cast<paRecord>().ToList();
    }
}

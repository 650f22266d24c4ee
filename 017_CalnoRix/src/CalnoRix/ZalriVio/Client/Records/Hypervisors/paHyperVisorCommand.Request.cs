/*
 * Gives a hypervisor control command a record of its own, with no properties, that takes its name
 * and object id from a folder and uses that folder for security checks.
 */
using System;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records.Hypervisors
{
    public partial class HypervisorCommand  : IAsyncResult
    {
        private class paHyperVisorCommand : paRecord
        {
            private paFolderRecord Folder;

            public paHyperVisorCommand(paFolderRecord Folder)
                : base(Folder.EntityName)
            {
                this.Folder = Folder;

                // The command shares the folder's object id, so anything keyed by that id finds
                // the folder.
                _iObjectId = Folder.ObjectId;
            }

            protected override RecordPropertyCollection CreateProperties()
            {
                return new RecordPropertyCollection();
            }

            public override eEntityType EntityType
            {
                get { return (eEntityType)((ulong)eEntityType.HypervisorControlCommand); }
            }

            public override ISecurableRecord SecurableRecord
            {
                // Permission checks on the command are made against the folder.
                get { return Folder; }
            }

            public override string Identity
            {
                // Every instance has this same identity, whichever folder it was built from.
                get { return "Hypervisor Control Command"; }
            }
        }
    }
}

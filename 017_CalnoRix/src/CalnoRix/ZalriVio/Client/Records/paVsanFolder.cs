/*
 * A hypervisor folder that reports its entity type as vSan and is marked non-movable as soon as it
 * is created.
 */
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Vcenter;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class paVsanFolder : paHypervisorFolder
    {
        public paVsanFolder(FolderRecordCreationParams p) : base(p)
        {
            IsMovable = false;
        }

        public override eEntityType EntityType => eEntityType.vSan;
    }
}

using System;
using System.Collections.Generic;
using CalnoRix.NTFSPermissions;
using Dashboards.Shared;

namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// A migration of permissions (ACLs) over several machines, followed by its id: when it starts,
    /// the permission set and the machines; when it completes, each machine's results.
    /// </summary>
    public class FileSystemMigrateAclEventArgs : EventArgs
    {
        public int Id { get; set; }

        public NTFSPermissionSet Permission { get; set; }

        public ProviderDescriptor[] Instances { get; set; }

        public Dictionary<ProviderDescriptor, ResultsMultiMigrate> ResultMulti { get; set; }
    }
}

/*
 * Standby workspace link with its replication mode and recovery snapshot time.
 */
using System;

namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceStandbyWorkspacesProperties
    {
        public string DataReplication { get; set; }
        public DateTime? RecoverySnapshotTime { get; set; }
        public string StandbyWorkspaceId { get; set; }
    }
}

/*
 * Replication mode and recovery snapshot time of a workspace; the whole object is null when
 * absent.
 */
using System;

namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceDataReplicationSettings
    {
        public string DataReplication { get; set; }
        public DateTime? RecoverySnapshotTime { get; set; }
    }
}

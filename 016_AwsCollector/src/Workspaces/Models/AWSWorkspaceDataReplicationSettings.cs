/*
 * Holds a workspace's data replication setting, as text, and its recovery snapshot time.
 */
using System;

namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceDataReplicationSettings
    {
        public string DataReplication { get; set; }
        public DateTime RecoverySnapshotTime { get; set; }
    }
}

/*
 * Records a standby workspace's ID with its recovery snapshot time and replication setting as an
 * SDK type.
 */
using Amazon.WorkSpaces;
using System;

namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceStandbyWorkspacesProperties
    {
        public DataReplication DataReplication { get; set; }
        public DateTime RecoverySnapshotTime { get; set; }
        public string StandbyWorkspaceId { get; set; }
    }
}

/*
 * Connection state of one workspace, with its last check time and last user connection time,
 * copied flat from the SDK.
 */
using System;

namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceConnectionStatus
    {
        public string ConnectionState { get; set; }
        public DateTime? ConnectionStateCheckTimestamp { get; set; }
        public DateTime? LastKnownUserConnectionTimestamp { get; set; }
        public string WorkspaceId { get; set; }
    }
}

/*
 * Holds a workspace's connection state string, two timestamps and its WorkspaceId.
 */
using System;

namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceConnectionStatus
    {
        public string ConnectionState { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime ConnectionStateCheckTimestamp { get; set; }
        public DateTime LastKnownUserConnectionTimestamp { get; set; }
        public string WorkspaceId { get; set; }
    }
}

/*
 * Describes a related workspace by its ID, region, state and relationship type, using WorkSpaces
 * SDK types.
 */
using Amazon.WorkSpaces;

namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceRelatedWorkspaceProperties
    {
        public string WorkspaceId { get; set; }
        public string Region { get; set; }
        public WorkspaceState State { get; set; }
        public StandbyWorkspaceRelationshipType Type { get; set; }
    }
}

/*
 * Another workspace linked to this one, with its id, region, state and type.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceRelatedWorkspaceProperties
    {
        public string WorkspaceId { get; set; }
        public string Region { get; set; }
        public string State { get; set; }
        public string Type { get; set; }
    }
}

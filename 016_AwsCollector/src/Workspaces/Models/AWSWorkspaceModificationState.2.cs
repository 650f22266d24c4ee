/*
 * One pending change on a workspace: the resource affected and its state.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceModificationState
    {
        public string Resource { get; set; }
        public string State { get; set; }
    }
}

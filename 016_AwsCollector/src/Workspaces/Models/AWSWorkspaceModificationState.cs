/*
 * Pairs a modified resource with its modification state, both as WorkSpaces SDK enum types.
 */
using Amazon.WorkSpaces;

namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceModificationState
    {
        public ModificationResourceEnum Resource { get; set; }
        public ModificationStateEnum State { get; set; }
    }
}

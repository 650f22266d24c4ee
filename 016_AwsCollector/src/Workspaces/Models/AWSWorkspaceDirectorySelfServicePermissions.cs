/*
 * Each permission is a plain string, not a boolean, so no value set is enforced; all start null.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceDirectorySelfServicePermissions
    {
        public string ChangeComputeType { get; set; }
        public string IncreaseVolumeSize { get; set; }
        public string RebuildWorkspace { get; set; }
        public string RestartWorkspace { get; set; }
        public string SwitchRunningMode { get; set; }
    }
}

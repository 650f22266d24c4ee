/*
 * Self-service permission settings of a directory, each held as the string value of an SDK
 * constant rather than as a bool.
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

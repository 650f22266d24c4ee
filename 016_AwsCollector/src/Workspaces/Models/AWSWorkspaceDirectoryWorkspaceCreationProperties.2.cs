/*
 * Defaults for workspaces created in a directory; the flags are copied directly, without the
 * GetValueOrDefault flattening used for subnets.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceDirectoryWorkspaceCreationProperties
    {
        public string CustomSecurityGroupId { get; set; }
        public string DefaultOu { get; set; }
        public bool? EnableInternetAccess { get; set; }
        public bool? EnableMaintenanceMode { get; set; }
        public bool? UserEnabledAsLocalAdministrator { get; set; }
        public bool? EnableWorkDocs { get; set; }
        public string InstanceIamRoleArn { get; set; }
    }
}

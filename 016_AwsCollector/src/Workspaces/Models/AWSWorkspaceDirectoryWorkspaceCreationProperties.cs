/*
 * Holds creation settings: identifiers and the role as strings, on/off options as bools.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceDirectoryWorkspaceCreationProperties
    {
        public string CustomSecurityGroupId { get; set; }

        public string DefaultOu { get; set; }

        /// <summary>
        /// Non-nullable, so an unset flag reads as false; the other bools here behave the same.
        /// </summary>
        public bool EnableInternetAccess { get; set; }

        public bool EnableMaintenanceMode { get; set; }

        public bool EnableWorkDocs { get; set; }

        public string InstanceIamRoleArn { get; set; }

        public bool UserEnabledAsLocalAdministrator { get; set; }
    }
}

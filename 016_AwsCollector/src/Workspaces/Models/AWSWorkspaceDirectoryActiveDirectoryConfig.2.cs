/*
 * Domain name and service account secret ARN of a WorkSpaces directory.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceDirectoryActiveDirectoryConfig
    {
        public string DomainName { get; set; }
        public string ServiceAccountSecretArn { get; set; }
    }
}

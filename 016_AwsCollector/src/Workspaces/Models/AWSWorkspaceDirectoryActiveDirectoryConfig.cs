/*
 * Pairs a domain name with a secret ARN; both start null.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceDirectoryActiveDirectoryConfig
    {
        public string DomainName { get; set; }
        public string ServiceAccountSecretArn { get; set; }
    }
}

/*
 * Pairs a certificate authority ARN with a free-text status string.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceDirectoryCertificateBasedAuthProperties
    {
        public string CertificateAuthorityArn { get; set; }
        public string Status { get; set; }
    }
}

/*
 * Certificate-based authentication status and the certificate authority ARN of a directory.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceDirectoryCertificateBasedAuthProperties
    {
        public string CertificateAuthorityArn { get; set; }
        public string Status { get; set; }
    }
}

/*
 * SAML settings of a WorkSpaces directory; null on the directory when the source has none.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceDirectorySamlProperties
    {
        public string RelayStateParameterName { get; set; }
        public string Status { get; set; }
        public string UserAccessUrl { get; set; }
    }
}

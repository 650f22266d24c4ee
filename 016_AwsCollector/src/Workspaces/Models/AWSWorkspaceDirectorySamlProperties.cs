/*
 * Bundles the SAML relay-state parameter name, status text and user access URL; all start null.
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

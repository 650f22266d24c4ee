/*
 * One account or resource link of a connection alias, copied field for field from the SDK.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceDirectoryConnectionAliasAssociation
    {
        public string AssociatedAccountId { get; set; }
        public string AssociationStatus { get; set; }
        public string ConnectionIdentifier { get; set; }
        public string ResourceId { get; set; }
    }
}

/*
 * Records one alias association: account, status, resource and connection identifier, all strings
 * that default to null.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceDirectoryConnectionAliasAssociation
    {
        public string AssociatedAccountId { get; set; }
        public string AssociationStatus { get; set; }
        public string ResourceId { get; set; }
        public string ConnectionIdentifier { get; set; }
    }
}

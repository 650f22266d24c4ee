/*
 * Connection alias of a WorkSpaces directory with its string fields and associations.
 */
using System.Collections.Generic;

namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceDirectoryConnectionAlias
    {
        public string AliasId { get; set; }
        /// <summary>
        /// Never null when built by ToAWSWorkspaceDirectoryConnectionAlias; a missing association
        /// list becomes empty.
        /// </summary>
        public ICollection<AWSWorkspaceDirectoryConnectionAliasAssociation> Associations { get; set; }
        public string ConnectionString { get; set; }
        public string OwnerAccountId { get; set; }
        public string State { get; set; }
    }
}

/*
 * Holds one connection alias: an identifier, a connection string, an owner account id, a state and
 * a collection of association objects. Every property simply reads or writes its private field.
 * Nothing is validated, and none of the values depends on another, so the State string is not
 * checked against the associations.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceDirectoryConnectionAlias
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string aliasId;

        /// <summary>
        /// The associations collection is stored by reference and stays null until assigned. An
        /// alias with no associations may therefore hold null or an empty collection, and readers
        /// should handle both.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Collections.Generic.ICollection<AWSWorkspaceDirectoryConnectionAliasAssociation> associations;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string connectionString;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string ownerAccountId;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string state;

        public string AliasId
        {
            get => this.aliasId;
            set => this.aliasId = value;
        }

        public System.Collections.Generic.ICollection<AWSWorkspaceDirectoryConnectionAliasAssociation> Associations
        {
            get => this.associations;
            set => this.associations = value;
        }

        /// <summary>
        /// The connection string is kept verbatim and is not parsed or checked here.
        /// </summary>
        public string ConnectionString
        {
            get => this.connectionString;
            set => this.connectionString = value;
        }

        public string OwnerAccountId
        {
            get => this.ownerAccountId;
            set => this.ownerAccountId = value;
        }

        public string State
        {
            get => this.state;
            set => this.state = value;
        }
    }
}

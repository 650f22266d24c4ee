/*
 * Holds four strings, an association identifier, an IPv6 block, a state and a status message, each
 * behind a pass-through property. Nothing checks format or links the values, so any combination,
 * nulls included, is accepted. AWSSubnet holds a collection of these objects.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSSubnetIpv6CidrBlockAssociation
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string associationId;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string ipv6CidrBlock;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string state;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string statusMessage;

        public string AssociationId
        {
            get => this.associationId;
            set => this.associationId = value;
        }

        /// <summary>
        /// The block text is stored exactly as assigned, without parsing or normalising.
        /// </summary>
        public string Ipv6CidrBlock
        {
            get => this.ipv6CidrBlock;
            set => this.ipv6CidrBlock = value;
        }

        public string State
        {
            get => this.state;
            set => this.state = value;
        }

        public string StatusMessage
        {
            get => this.statusMessage;
            set => this.statusMessage = value;
        }
    }
}

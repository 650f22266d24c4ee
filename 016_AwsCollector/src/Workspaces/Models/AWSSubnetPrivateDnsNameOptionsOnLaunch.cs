/*
 * Holds two DNS record flags and a hostname type string for AWSSubnet. Each is exposed through a
 * pass-through property with no validation, so the string may be null or any text.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSSubnetPrivateDnsNameOptionsOnLaunch
    {
        /// <summary>
        /// Both flags default to false. An instance that was created but never populated reports
        /// both record types as disabled.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool enableResourceNameDnsAAAARecord;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool enableResourceNameDnsARecord;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string hostnameType;

        public bool EnableResourceNameDnsAAAARecord
        {
            get => this.enableResourceNameDnsAAAARecord;
            set => this.enableResourceNameDnsAAAARecord = value;
        }

        public bool EnableResourceNameDnsARecord
        {
            get => this.enableResourceNameDnsARecord;
            set => this.enableResourceNameDnsARecord = value;
        }

        public string HostnameType
        {
            get => this.hostnameType;
            set => this.hostnameType = value;
        }
    }
}

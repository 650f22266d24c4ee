/*
 * Groups two string identifiers and two string collections into one object. Each value sits behind
 * a property that reads or writes its private field with no checks. The DebuggerBrowsable Never
 * attribute keeps the fields out of debugger views, so each value shows only once, under its
 * property.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSDirectoryDescriptionVpcSettings
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Collections.Generic.ICollection<string> availabilityZones;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string securityGroupId;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Collections.Generic.ICollection<string> subnetIds;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string vpcId;

        /// <summary>
        /// The setter stores the caller's collection reference, not a copy, so changes made through
        /// that reference appear here. The value stays null until assigned.
        /// </summary>
        public System.Collections.Generic.ICollection<string> AvailabilityZones
        {
            get => this.availabilityZones;
            set => this.availabilityZones = value;
        }

        public string SecurityGroupId
        {
            get => this.securityGroupId;
            set => this.securityGroupId = value;
        }

        public System.Collections.Generic.ICollection<string> SubnetIds
        {
            get => this.subnetIds;
            set => this.subnetIds = value;
        }

        public string VpcId
        {
            get => this.vpcId;
            set => this.vpcId = value;
        }
    }
}

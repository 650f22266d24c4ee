/*
 * Holds one subnet record as flat strings, booleans and integers, plus three nested parts: a
 * collection of AWSSubnetIpv6CidrBlockAssociation objects, one
 * AWSSubnetPrivateDnsNameOptionsOnLaunch object and a collection of AWSTag entries. Every property
 * passes straight through to its private field with no validation, conversion or change
 * notification, so a getter returns exactly what was last assigned. Reference members start as
 * null, and value members start at false or 0 until something sets them.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSSubnet
    {
        /// <summary>
        /// Hiding the field from the debugger leaves only the property visible in watch windows.
        /// The same attribute is repeated on every field below for that reason.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string subnetId;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string vpcId;

        /// <summary>
        /// A bool field defaults to false, so a record that was never filled in reads false. That
        /// cannot be told apart from an explicit false.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool assignIpv6AddressOnCreation;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string availabilityZone;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string availabilityZoneId;

        /// <summary>
        /// An int field defaults to 0. A subnet whose count was never assigned reads 0, the same as
        /// one that really reports zero.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int availableIpAddressCount;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string cidrBlock;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string customerOwnedIpv4Pool;

        /// <summary>
        /// Like every bool here, this flag is false until set, so an unassigned record reads false
        /// rather than "unknown".
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool defaultForAz;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool enableDns64;

        /// <summary>
        /// This field is also 0 when never assigned, so 0 does not show whether a value was ever
        /// supplied.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int enableLniAtDeviceIndex;

        /// <summary>
        /// The collection fields hold whatever reference the setter receives, including null. Code
        /// that enumerates Ipv6CidrBlockAssociationSet or TagSet should check for null first.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Collections.Generic.ICollection<AWSSubnetIpv6CidrBlockAssociation> ipv6CidrBlockAssociationSet;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool ipv6Native;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool mapCustomerOwnedIpOnLaunch;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool mapPublicIpOnLaunch;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string outpostArn;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string ownerId;

        /// <summary>
        /// The nested options object is kept by reference. Assigning one instance to several
        /// subnets makes them share it, so a change made through one subnet shows in all of them.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private AWSSubnetPrivateDnsNameOptionsOnLaunch privateDnsNameOptionsOnLaunch;

        /// <summary>
        /// State is free text: no allowed set of values is enforced, and any string, empty or null,
        /// is stored as given.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string state;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string subnetArn;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Collections.Generic.ICollection<AWSTag> tagSet;

        public string SubnetId
        {
            get => this.subnetId;
            set => this.subnetId = value;
        }

        public string VpcId
        {
            get => this.vpcId;
            set => this.vpcId = value;
        }

        public bool AssignIpv6AddressOnCreation
        {
            get => this.assignIpv6AddressOnCreation;
            set => this.assignIpv6AddressOnCreation = value;
        }

        public string AvailabilityZone
        {
            get => this.availabilityZone;
            set => this.availabilityZone = value;
        }

        public string AvailabilityZoneId
        {
            get => this.availabilityZoneId;
            set => this.availabilityZoneId = value;
        }

        public int AvailableIpAddressCount
        {
            get => this.availableIpAddressCount;
            set => this.availableIpAddressCount = value;
        }

        /// <summary>
        /// The block is kept as a string and never parsed, so a malformed value is stored and
        /// returned unchanged.
        /// </summary>
        public string CidrBlock
        {
            get => this.cidrBlock;
            set => this.cidrBlock = value;
        }

        public string CustomerOwnedIpv4Pool
        {
            get => this.customerOwnedIpv4Pool;
            set => this.customerOwnedIpv4Pool = value;
        }

        public bool DefaultForAz
        {
            get => this.defaultForAz;
            set => this.defaultForAz = value;
        }

        public bool EnableDns64
        {
            get => this.enableDns64;
            set => this.enableDns64 = value;
        }

        public int EnableLniAtDeviceIndex
        {
            get => this.enableLniAtDeviceIndex;
            set => this.enableLniAtDeviceIndex = value;
        }

        /// <summary>
        /// The getter returns the stored collection itself. Adding to or removing from the returned
        /// collection changes this subnet's contents directly.
        /// </summary>
        public System.Collections.Generic.ICollection<AWSSubnetIpv6CidrBlockAssociation> Ipv6CidrBlockAssociationSet
        {
            get => this.ipv6CidrBlockAssociationSet;
            set => this.ipv6CidrBlockAssociationSet = value;
        }

        public bool Ipv6Native
        {
            get => this.ipv6Native;
            set => this.ipv6Native = value;
        }

        public bool MapCustomerOwnedIpOnLaunch
        {
            get => this.mapCustomerOwnedIpOnLaunch;
            set => this.mapCustomerOwnedIpOnLaunch = value;
        }

        public bool MapPublicIpOnLaunch
        {
            get => this.mapPublicIpOnLaunch;
            set => this.mapPublicIpOnLaunch = value;
        }

        public string OutpostArn
        {
            get => this.outpostArn;
            set => this.outpostArn = value;
        }

        public string OwnerId
        {
            get => this.ownerId;
            set => this.ownerId = value;
        }

        /// <summary>
        /// Returns null until a caller assigns an options object. Reading a member through it
        /// without checking fails on a record that has none.
        /// </summary>
        public AWSSubnetPrivateDnsNameOptionsOnLaunch PrivateDnsNameOptionsOnLaunch
        {
            get => this.privateDnsNameOptionsOnLaunch;
            set => this.privateDnsNameOptionsOnLaunch = value;
        }

        public string State
        {
            get => this.state;
            set => this.state = value;
        }

        public string SubnetArn
        {
            get => this.subnetArn;
            set => this.subnetArn = value;
        }

        /// <summary>
        /// Tags are held in the assigned collection without copying, deduplication or ordering.
        /// Duplicate entries stay as given.
        /// </summary>
        public System.Collections.Generic.ICollection<AWSTag> TagSet
        {
            get => this.tagSet;
            set => this.tagSet = value;
        }
    }
}

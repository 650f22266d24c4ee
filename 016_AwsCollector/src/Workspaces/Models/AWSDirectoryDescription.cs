/*
 * Holds one directory's description as plain settable properties, with no logic or validation. The
 * owner, RADIUS and region details, plus a subnet list, are nested in their own types. Nothing is
 * computed here, so whichever code builds an instance must fill each property it needs.
 */
using System;
using System.Collections.Generic;

namespace AwsCollector.Workspaces.Models
{
    
    public class AWSDirectoryDescription
    {
        /// <summary>
        /// The empty constructor leaves every string and collection null, the int at zero, the
        /// booleans false and both DateTime values at DateTime.MinValue, so readers must check
        /// before use.
        /// </summary>
        public AWSDirectoryDescription() { }

        // Properties
        public string AccessUrl { get; set; }
        public string Alias { get; set; }
        public AWSDirectoryDescriptionConnectionSettings ConnectionSettings { get; set; }
        public string Description { get; set; }
        public int DesiredNumberOfControllers { get; set; }
        public string DirectoryId { get; set; }
        public ICollection<string> DnsIpAddrs { get; set; }
        public string Edition { get; set; }
        public DateTime LaunchTime { get; set; }
        public string Name { get; set; }
        public string OsVersion { get; set; }
        public AWSDirectoryDescriptionOwnerDirectoryDescription OwnerDirectoryDescription { get; set; }
        public AWSDirectoryDescriptionRadiusSettings RadiusSettings { get; set; }
        public string RadiusStatus { get; set; }
        public AWSDirectoryDescriptionRegionsInfo RegionsInfo { get; set; }
        public string ShareMethod { get; set; }
        public string ShareNotes { get; set; }
        public string ShareStatus { get; set; }
        public string ShortName { get; set; }
        public string Size { get; set; }
        public bool SsoEnabled { get; set; }
        public string Stage { get; set; }
        public DateTime StageLastUpdatedDateTime { get; set; }
        public string StageReason { get; set; }
        public string Type { get; set; }
        public AWSDirectoryDescriptionVpcSettings VpcSettings { get; set; }
        /// <summary>
        /// Subnets is a list kept separate from VpcSettings, and nothing in this class keeps the
        /// two in step.
        /// </summary>
        public ICollection<AWSSubnet> Subnets { get; set; }
    }
}

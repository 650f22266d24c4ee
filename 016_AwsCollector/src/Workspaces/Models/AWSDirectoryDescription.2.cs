/*
 * Mutable holder that ToAWSDirectoryDescription fills from a Directory Service description; nested
 * settings objects stay null when the source lacks them.
 */
using System;
using System.Collections.Generic;

namespace AwsCollector.Workspaces.Models
{
    public class AWSDirectoryDescription
    {
        public string AccessUrl { get; set; }
        public string Alias { get; set; }
        /// <summary>
        /// Filled from the SDK's ConnectSettings; null when the source has none.
        /// </summary>
        public AWSDirectoryDescriptionConnectionSettings ConnectionSettings { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Copied from DesiredNumberOfDomainControllers; null when unset.
        /// </summary>
        public int? DesiredNumberOfControllers { get; set; }
        public string DirectoryId { get; set; }
        public ICollection<string> DnsIpAddrs { get; set; }
        public string Edition { get; set; }
        public DateTime? LaunchTime { get; set; }
        public string Name { get; set; }
        public string OsVersion { get; set; }
        /// <summary>
        /// Its RadiusSettings and VpcSettings are mapped separately from the top-level ones but use
        /// the same model types.
        /// </summary>
        public AWSDirectoryDescriptionOwnerDirectoryDescription OwnerDirectoryDescription { get; set; }
        public AWSDirectoryDescriptionRadiusSettings RadiusSettings { get; set; }
        public string RadiusStatus { get; set; }
        public AWSDirectoryDescriptionRegionsInfo RegionsInfo { get; set; }
        public string ShareMethod { get; set; }
        public string ShareNotes { get; set; }
        public string ShareStatus { get; set; }
        public string ShortName { get; set; }
        public string Size { get; set; }
        public bool? SsoEnabled { get; set; }
        public string Stage { get; set; }
        public DateTime? StageLastUpdatedDateTime { get; set; }
        public string StageReason { get; set; }
        public string Type { get; set; }
        public AWSDirectoryDescriptionVpcSettings VpcSettings { get; set; }
    }
}

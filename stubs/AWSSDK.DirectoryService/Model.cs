// Stands in for the request, response and data types of Amazon.DirectoryService.Model
// (AWSSDK.DirectoryService) that the WorkSpaces collector reads.
using System;
using System.Collections.Generic;
using Amazon.Runtime;

namespace Amazon.DirectoryService.Model
{
    public class DescribeDirectoriesRequest : AmazonWebServiceRequest
    {
        public List<string> DirectoryIds { get; set; }
        public string NextToken { get; set; }
    }

    public class DescribeDirectoriesResponse : AmazonWebServiceResponse
    {
        public List<DirectoryDescription> DirectoryDescriptions { get; set; } = new List<DirectoryDescription>();
        public string NextToken { get; set; }
    }

    public class DirectoryDescription
    {
        public string AccessUrl { get; set; }
        public string Alias { get; set; }
        public DirectoryConnectSettingsDescription ConnectSettings { get; set; }
        public string Description { get; set; }
        public int DesiredNumberOfDomainControllers { get; set; }
        public string DirectoryId { get; set; }
        public List<string> DnsIpAddrs { get; set; }
        public string Edition { get; set; }
        public DateTime LaunchTime { get; set; }
        public string Name { get; set; }
        public string OsVersion { get; set; }
        public OwnerDirectoryDescription OwnerDirectoryDescription { get; set; }
        public RadiusSettings RadiusSettings { get; set; }
        public string RadiusStatus { get; set; }
        public RegionsInfo RegionsInfo { get; set; }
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
        public DirectoryVpcSettingsDescription VpcSettings { get; set; }
    }

    public class DirectoryConnectSettingsDescription
    {
        public List<string> AvailabilityZones { get; set; }
        public List<string> ConnectIps { get; set; }
        public string CustomerUserName { get; set; }
        public string SecurityGroupId { get; set; }
        public List<string> SubnetIds { get; set; }
        public string VpcId { get; set; }
    }

    public class DirectoryVpcSettingsDescription
    {
        public List<string> AvailabilityZones { get; set; }
        public string SecurityGroupId { get; set; }
        public List<string> SubnetIds { get; set; }
        public string VpcId { get; set; }
    }

    public class OwnerDirectoryDescription
    {
        public string AccountId { get; set; }
        public string DirectoryId { get; set; }
        public List<string> DnsIpAddrs { get; set; }
        public RadiusSettings RadiusSettings { get; set; }
        public string RadiusStatus { get; set; }
        public DirectoryVpcSettingsDescription VpcSettings { get; set; }
    }

    public class RadiusSettings
    {
        public string AuthenticationProtocol { get; set; }
        public string DisplayLabel { get; set; }
        public int RadiusPort { get; set; }
        public int RadiusRetries { get; set; }
        public List<string> RadiusServers { get; set; }
        public int RadiusTimeout { get; set; }
        public string SharedSecret { get; set; }
        public bool UseSameUsername { get; set; }
    }

    public class RegionsInfo
    {
        public List<string> AdditionalRegions { get; set; }
        public string PrimaryRegion { get; set; }
    }
}

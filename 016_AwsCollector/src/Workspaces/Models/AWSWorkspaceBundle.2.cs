/*
 * Bundle record from ToAWSWorkspaceBundle, with SDK constant types such as type and state stored
 * as strings.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceBundle
    {
        public string BundleId { get; set; }
        public string BundleType { get; set; }
        public string ComputeType { get; set; }
        public System.DateTime? CreationTime { get; set; }
        public string Description { get; set; }
        public string ImageId { get; set; }
        public System.DateTime? LastUpdatedTime { get; set; }
        public string Name { get; set; }
        public string Owner { get; set; }
        /// <summary>
        /// Only the capacity string of the root storage; null when the bundle has no root storage.
        /// </summary>
        public string RootStorageCapacity { get; set; }
        public string State { get; set; }
        public string UserStorageCapacity { get; set; }
    }
}

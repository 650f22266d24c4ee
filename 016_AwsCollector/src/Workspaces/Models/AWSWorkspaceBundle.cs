/*
 * Plain data holder for a WorkSpaces bundle: its identifiers, compute type, image, owner, state,
 * storage capacities and creation and update times.
 */
using System;

namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceBundle
    {
        public string BundleId { get; set; }
        public string BundleType { get; set; }
        public string ComputeType { get; set; }
        public DateTime CreationTime { get; set; }
        public string Description { get; set; }
        public string ImageId { get; set; }
        public DateTime LastUpdatedTime { get; set; }
        public string Name { get; set; }
        public string Owner { get; set; }
        /// <summary>
        /// Both storage capacities are kept as text, not numbers.
        /// </summary>
        public string RootStorageCapacity { get; set; }
        public string State { get; set; }
        public string UserStorageCapacity { get; set; }
    }
}

using System;

namespace AzureCloud.API.Sku
{
    /// <summary>
    /// Names one SKU of a location: its name (the machine size), resource type and location,
    /// each compared without regard to case.
    /// </summary>
    public sealed class SkuKey : IEquatable<SkuKey>
    {
        public SkuKey(string name, string resourceType, string location)
        {
            Name = name;
            ResourceType = resourceType;
            Location = location;
        }

        public string Name { get; }

        public string ResourceType { get; }

        public string Location { get; }

        public bool Equals(SkuKey other) =>
            other != null &&
            string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase) &&
            string.Equals(ResourceType, other.ResourceType, StringComparison.OrdinalIgnoreCase) &&
            string.Equals(Location, other.Location, StringComparison.OrdinalIgnoreCase);

        public override bool Equals(object obj) => Equals(obj as SkuKey);

        public override int GetHashCode() =>
            ((Name ?? string.Empty).ToLowerInvariant(), (ResourceType ?? string.Empty).ToLowerInvariant(), (Location ?? string.Empty).ToLowerInvariant()).GetHashCode();
    }
}

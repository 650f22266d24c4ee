using System;

namespace CalnoRix.Configuration
{
    /// <summary>
    /// Marks the root type of a product's configuration: the product it belongs to, the name of
    /// its root element and the version of its structure.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class ConfigurationRootAttribute : Attribute
    {
        public ConfigurationRootAttribute(string productId)
        {
            ProductId = productId;
        }

        public string ProductId { get; }

        public string Name { get; set; }

        public int StructureVersion { get; set; }
    }
}

/*
 * Describes one configuration property as a record that XmlSerializer can write and read back. The
 * parameterless constructor is needed for deserialization. The other constructor copies the
 * property's type name and name, plus the flags and settings from its ConfigAttributeAttribute.
 */
using System.Reflection;
using System.Xml.Serialization;

namespace CalnoRix.Configuration
{
    public class AttributeDescriptor
    {
        public AttributeDescriptor() { }

        public AttributeDescriptor(PropertyInfo prop, ConfigAttributeAttribute attrib)
        {
            // Only the short type name is kept, without the namespace, so same-named types from
            // different namespaces look alike.
            this.TypeName = prop.PropertyType.Name;
            this.Name = prop.Name;
            this.NotNull = attrib.NotNull;
            this.Key = attrib.IsCollectionKey;
            this.Category = attrib.Category;
            this.AuditSettings = attrib.AuditSettings;
        }

        [XmlAttribute]
        public string Name { get; set; }       

        [XmlAttribute]
        public string TypeName { get; set; }

        [XmlAttribute]
        public bool NotNull { get; set; }

        [XmlAttribute]
        public bool Key { get; set; }

        [XmlAttribute]
        public string Category { get; set; }

        /// <summary>
        /// The copying constructor leaves this false.
        /// </summary>
        [XmlAttribute]
        public bool InderitedCategory { get; set; }

        [XmlAttribute]
        public AuditSettings AuditSettings { get; set; }
    }
}

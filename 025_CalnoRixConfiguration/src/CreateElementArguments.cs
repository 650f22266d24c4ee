/*
 * Carries the inputs for creating one configuration element: a version, and optionally the
 * parent's info, the ConfigElementAttribute of the property that holds it, and a name. The
 * constructors chain, so each longer form sets its extra fields after the shorter one runs. The
 * remaining properties are set only by assignment after construction.
 */
using System;

namespace CalnoRix.Configuration
{
    public class CreateElementArguments
    {
        public CreateElementArguments(long version)
        {
            Version = version;
        }

        public CreateElementArguments(long version, string name)
        {
            Version = version;
            Name = name;
        }

        /// <summary>
        /// Chains to the version-only constructor, so Name stays null here.
        /// </summary>
        public CreateElementArguments(ConfigurationElementInfo parentInfo, long version) : this(version)
        {
            this.ParentInfo = parentInfo;
        }

        public CreateElementArguments(ConfigurationElementInfo parentInfo, ConfigElementAttribute attrib, long version) : this(parentInfo, version)
        {
            this.PropertyAttribute = attrib;
        }

        /// <summary>
        /// The chain sets the parent info, attribute and version, so only the name is new here.
        /// </summary>
        public CreateElementArguments(ConfigurationElementInfo parentInfo, ConfigElementAttribute attrib, string name, long version) : this(parentInfo, attrib, version)
        {
            this.PropertyAttribute = attrib;
            this.Name = name;
        }

        public ConfigurationElementInfo ParentInfo { get; set; }
        public ConfigurationElementInfo ElementInfo { get; set; }
        public ConfigElementAttribute PropertyAttribute { get; set; }
        public ConfigurationMap PsuedoKeyLookup { get; set; }

        public bool IsSubTreeRoot { get; set; }
        public bool IsCollectionItem { get; set; }
        public string Name { get; set; }
        public bool IsPsuadoKey { get; set; }
        public long Version { get; set; }
    }
}

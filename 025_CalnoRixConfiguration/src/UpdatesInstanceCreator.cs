/*
 * Creates child configuration instances for updates and keeps one ConfigurationMap that gathers
 * every element built so far, keyed by path. Each creation builds into a fresh map and merges it
 * into the shared one only when the child's own path was produced, so a build that yields no
 * element for that path leaves the shared map untouched.
 */
using System;
using System.Reflection;
using System.IO;


namespace CalnoRix.Configuration
{
    public class UpdatesInstanceCreator
    {
        private ConfigurationMap configMap = null;
        private int revision = 0;

        public UpdatesInstanceCreator(int revision = 0)
        {
            this.configMap = new ConfigurationMap();
            this.revision = revision;
        }

        public ConfigurationElementInfo CreateChildInstance(ConfigurationElementInfo parent, PropertyInfo oProp, ConfigurationElement child)
        {
            // A child that was already built is reused, and only its parent link is refreshed.
            ConfigurationElementInfo info = configMap.FindElementByPath(child.Path);
            if (info != null)
            {
                info.ParentElement = parent;

                return info;
            }

            var map = new ConfigurationMap();

            object obj = ConfigManager.CreateChildInstance(parent, oProp, child, map);

            info = map.FindElementByPath(child.Path);
            if (info != null)
            {
                this.configMap.Merge(map);
            }

            return info;
        }

        public bool TryCreateChildInstance(ConfigurationElementInfo parent, ConfigurationElement child, out ConfigurationElementInfo info, out object oldValue)
        {
            info = null;
            oldValue = null;

            Type parentType = ConfigManager.GetTypeFromName(parent.Element.TypeName);
            if (parentType == null)
                return false;

            var parentAccesor = ModelSerializer.GetTypeAccessor(parentType);
            if (parentAccesor == null)
                return false;
            
            var prop = parentAccesor.GetProperty(child.Name);
            // The revision given to the constructor hides properties extracted at or before it.
            // Any failed lookup returns false with info and oldValue left null.
            if (prop == null || !prop.IncludeInLDSModel(this.revision))
                return false;

            // The current value is captured before the new instance replaces it.
            oldValue = prop.GetPropertyValue(parent.Instance);

            var serializer = new ModelSerializer();
            var val = serializer.CreateChildInstance(parent, prop, child);

            info = serializer.map.FindElementByPath(child.Path);
            if (info != null)
            {
                this.configMap.Merge(serializer.map);

                if (val != null)
                {
                    prop.SetPropertyValue(parent.Instance, val);
                }
            }

            // True means the property was found, even when no info was produced and nothing was
            // set.
            return true;
        }
    }
}

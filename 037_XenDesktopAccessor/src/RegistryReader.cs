using System;
using System.Reflection;
using Microsoft.Win32;

namespace XenDesktopAccessor
{
    /// <summary>
    /// Reads a registry key into an object of the given type: each public property takes the
    /// value of the same name under the key. A key that does not exist reads as null; a value
    /// that is missing leaves its property unset.
    /// </summary>
    public class RegistryReader
    {
        private const string LocalMachine = @"HKEY_LOCAL_MACHINE\";
        private readonly Type type;
        private PropertyInfo[] properties;

        public RegistryReader(Type type)
        {
            this.type = type;
        }

        public void Init()
        {
            properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
        }

        /// <summary>
        /// The path names its hive, e.g. HKEY_LOCAL_MACHINE\SOFTWARE\...\; only that hive is read.
        /// </summary>
        public object Read(string path)
        {
            if (!path.StartsWith(LocalMachine, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Only HKEY_LOCAL_MACHINE keys are read: " + path, nameof(path));
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(path.Substring(LocalMachine.Length).TrimEnd('\\')))
            {
                if (key == null)
                    return null;
                object content = Activator.CreateInstance(type);
                foreach (PropertyInfo property in properties)
                {
                    object value = key.GetValue(property.Name);
                    if (value != null && property.CanWrite)
                        property.SetValue(content, property.PropertyType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, property.PropertyType));
                }
                return content;
            }
        }
    }
}

using System;

namespace CalnoRix.Configuration
{
    /// <summary>
    /// Names the property that keys instances of a settings type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class ConfigElementKeyAttribute : Attribute
    {
        public ConfigElementKeyAttribute(string keyPropertyName)
        {
            KeyPropertyName = keyPropertyName;
        }

        public string KeyPropertyName { get; }
    }
}

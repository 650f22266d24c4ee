using System;
using System.Reflection;

namespace CalnoRix.Configuration
{
    /// <summary>
    /// Untyped access to one configuration property of a settings type and to its markers.
    /// </summary>
    public interface IPropertyAccessor
    {
        string Name { get; }

        bool IsAttribute { get; set; }

        bool IsElement { get; set; }

        bool NotNull { get; set; }

        object GetPropertyValue(object instance);

        void SetPropertyValue(object instance, object value);

        bool Init(PropertyInfo item);

        ConfigAttributeAttribute GetAttributeInfo();

        ConfigElementAttribute GetElementInfo();

        bool IncludeInLDSModel(int revision);

        string[] GetRestrictionMembersNames();

        Type GetPropertyType();
    }
}

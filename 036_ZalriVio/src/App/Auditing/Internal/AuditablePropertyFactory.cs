/*
 * Builds default audit descriptors by reflection: each public instance property of the given type
 * whose type is primitive or string becomes one descriptor, named and pathed by the property name
 * and flagged to be audited only on change and added by default.
 */
using System.Collections.Generic;
using System.Reflection;
using ZalriVio.Auditing.Models;

namespace App.Auditing.Internal;

internal class AuditablePropertyFactory
{
    public static IEnumerable<AuditablePropertyDescriptor<TModel>> CreateAuditableProperties<TModel>(
        System.Type type)
    {
        var result = new System.Collections.Generic.List<AuditablePropertyDescriptor<TModel>>();

        foreach (PropertyInfo? prop in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (IsSimpleType(prop))
            {
                var idProp = new AuditablePropertyDescriptor<TModel>
                {
                    Title = prop.Name,
                    PropertyName = prop.Name,
                    Path = new List<string>
                    {
                        prop.Name
                    },
                    AuditOnlyIfChanged = true,
                    IsAddedByDefault = true
                };

                result.Add(idProp);
            }
        }

        return result;
    }

    private static bool IsSimpleType(PropertyInfo property)
    {
        // IsPrimitive is false for decimal, DateTime, enums and Nullable<T>, so such properties
        // are skipped, as are all class-typed properties other than string.
        return property.PropertyType.IsPrimitive || typeof(string) == property.PropertyType;
    }
}

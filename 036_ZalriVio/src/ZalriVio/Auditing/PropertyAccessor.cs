/*
 * Reads values along property paths on audited models. The constructor walks every configured
 * auditable path plus the folder, guid, name and type paths once, caching a PropertyInfo under
 * each dotted prefix (for example "Folder" and "Folder.Name"). GetPropertyValue later walks the
 * same segments and looks each prefix up in that cache, so reads work only for paths registered at
 * construction. During the build a per-type property list is shared so each type is reflected
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ZalriVio.Auditing.Interfaces;
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Abstractions;

namespace ZalriVio.Auditing;

public class PropertyAccessor<TModel> : IPropertyAccessor<TModel> where TModel : class, ICoreKeyedModel
{
    private readonly AuditDetailsBuilderConfig<TModel> _auditDetailsBuilderConfig;
    private readonly IDictionary<string, PropertyInfo> _objectTypesExpectedProperties;

    /// <summary>
    /// The cache must exist before BuildPropertyAccessorDictionaryAsync runs, because that method
    /// fills it; the method runs synchronously inside the constructor.
    /// </summary>
    public PropertyAccessor(AuditDetailsBuilderConfig<TModel> auditDetailsBuilderConfig)
    {
        _objectTypesExpectedProperties =
            new Dictionary<string, PropertyInfo>();
        _auditDetailsBuilderConfig = auditDetailsBuilderConfig;
        BuildPropertyAccessorDictionaryAsync();
    }

    public object GetPropertyValue(TModel model, string propertyPath)
    {
        if (model == null || propertyPath == null)
        {
            return null;
        }

        // The single string is treated as one segment and is not split on dots.
        var result = GetPropertyValue(model, new List<string>() { propertyPath });
        return result;
    }

    public object GetPropertyValue(TModel model, IEnumerable<string> pathToLeaf)
    {
        return GetValue(model, string.Empty, pathToLeaf);
    }

    private object GetValue(object model, string parentPath, IEnumerable<string> pathToLeaf)
    {
        // A null intermediate value, such as a null Folder, ends the walk with null instead of
        // failing.
        if (model == null)
        {
            return null;
        }

        // Each step prefixes the segment with the path walked so far, so ["Folder","Name"] looks
        // up "Folder" and then "Folder.Name"; a key not registered at construction makes the
        // dictionary indexer throw KeyNotFoundException.
        var current = pathToLeaf.First();
        if (!string.IsNullOrEmpty(parentPath))
        {
            current = parentPath + "." + current;
        }

        var value = _objectTypesExpectedProperties[current].GetValue(model);
        if (pathToLeaf.Count() > 1)
        {
            return GetValue(value, current, pathToLeaf.Skip(1));
        }

        return value;
    }

    private void BuildPropertyAccessorDictionaryAsync()
    {
        var explorer = new Dictionary<Type, IEnumerable<PropertyInfo>>();
        foreach (var auditableProperty in _auditDetailsBuilderConfig.AuditableProperties)
        {
            // A descriptor limited to a different model type is reflected on that type rather than
            // TModel, so its paths resolve against that type's properties.
            if (auditableProperty.SpecificModelType != null && (typeof(TModel) != auditableProperty.SpecificModelType))
            {
                PropertyFiller(auditableProperty.SpecificModelType, string.Empty, auditableProperty.Path, explorer);
            }
            else
            {
                PropertyFiller(typeof(TModel), string.Empty, auditableProperty.Path, explorer);
            }
        }

        // The four object-identifying paths are optional: the path-only overload returns early
        // when the config entry is null or its path is empty.
        PropertyFiller(typeof(TModel), _auditDetailsBuilderConfig.ObjectFolderPathPropertyName?.Path, explorer);
        PropertyFiller(typeof(TModel), _auditDetailsBuilderConfig.ObjectGuidPropertyName?.Path, explorer);
        PropertyFiller(typeof(TModel), _auditDetailsBuilderConfig.ObjectNamePropertyName?.Path, explorer);
        PropertyFiller(typeof(TModel), _auditDetailsBuilderConfig.ObjectTypePropertyName?.Path, explorer);
    }

    private void PropertyFiller(Type type,
        IEnumerable<string>? path,
        Dictionary<Type, IEnumerable<PropertyInfo>> properties)
    {
        if (path == null)
        {
            return;
        }

        if (!path.Any())
        {
            return;
        }

        PropertyFiller(type, string.Empty, path, properties);
    }

    private void PropertyFiller(Type type,
        string parentPath,
        IEnumerable<string> path,
        Dictionary<Type, IEnumerable<PropertyInfo>> properties)
    {
        var pathToLeaf = path;

        // Caches each type's public instance properties, so repeated paths through the same type
        // reflect it only once.
        if (!properties.TryGetValue(type,
                out var curentTypeProperties))
        {
            curentTypeProperties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            properties.Add(type,
                curentTypeProperties);
        }

        if (!curentTypeProperties.Any())
        {
            return;
        }

        if (!pathToLeaf.Any())
        {
            return;
        }

        // Single throws when no public property has the segment's name, so a misconfigured path
        // fails at construction.
        var keyProp = curentTypeProperties.Single(propertyInfo => propertyInfo.Name == pathToLeaf.First());

        var current = pathToLeaf.First();
        if (!string.IsNullOrEmpty(parentPath))
        {
            current = parentPath + "." + current;
        }

        // Different descriptors share prefixes such as "Folder"; the first PropertyInfo stored for
        // a key is kept.
        if (!_objectTypesExpectedProperties.ContainsKey(current))
        {
            _objectTypesExpectedProperties.Add(current, keyProp);
        }

        if (pathToLeaf.Count() > 1)
        {
            // Recurses into the property's declared type with the extended prefix, so nested
            // segments are looked up on the declared type, not the runtime type.
            PropertyFiller(keyProp.PropertyType, current, pathToLeaf.Skip(1), properties);
        }
    }
}

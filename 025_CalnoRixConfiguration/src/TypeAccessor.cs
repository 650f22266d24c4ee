/*
 * Builds, for a type T, a reflection-based catalogue of its serializable properties, keyed by name
 * without regard to case. It also gathers the type-level unique restrictions, the key property and
 * the not-null checks. The constructor does all the reflection once: it creates a PropertyAccessor
 * for each public property and keeps those whose Init accepts them. The other members only read
 * the results.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace CalnoRix.Configuration
{
    public interface ITypeAccessor
    {
        object CreateInstance();

        Type GetGenericParamType();

        IPropertyAccessor GetProperty(string name);
        IEnumerable<IPropertyAccessor> Properties { get; }

        IPropertyAccessor GetKeyProperty();
        bool HasKeyProperty { get; }
        List<UniqueRestrictionAttribute> GetUniqueRestrictions();

        bool HasMissingProperties(object ret);
        bool HasNotNullRestrictions { get; }

        Type GetTargetType();
    }

    public class TypeAccessor<T> : ITypeAccessor
    {
        public TypeAccessor()
        {
            this.Properties = new Dictionary<string, IPropertyAccessor>(StringComparer.InvariantCultureIgnoreCase);

            _notNullProperties = new List<IPropertyAccessor>();

            _type = typeof(T);

            PropertyInfo[] props = _type.GetProperties();
            foreach (PropertyInfo item in props)
            {
                // The closed generic PropertyAccessor<T, PropertyType> is built at run time
                // because the property type is known only from reflection.
                var prop = (IPropertyAccessor)Activator.CreateInstance(typeof(PropertyAccessor<,>).MakeGenericType(_type, item.PropertyType));
                if (prop.Init(item))
                {
                    if (prop.NotNull)
                    {
                        _notNullProperties.Add(prop);
                        this.HasNotNullRestrictions = true;
                    }

                    // Indexer assignment, unlike Add, lets a later property with the same
                    // case-insensitive name replace an earlier one instead of throwing.
                    this.Properties[prop.Name] = prop;
                }
            }

            _restrictions = new List<UniqueRestrictionAttribute>();
            var customAttributes = _type.GetCustomAttributes(true);
            foreach (var item in customAttributes)
            {
                if (item is UniqueRestrictionAttribute)
                {
                    _restrictions.Add((UniqueRestrictionAttribute)item);
                }
                else if (item is ConfigElementKeyAttribute)
                {
                    string keyPropName = ((ConfigElementKeyAttribute)item).KeyPropertyName;
                    IPropertyAccessor prop;
                    // The key name must match a property kept above; the name of an untracked or
                    // unknown property is ignored, and HasKeyProperty then stays false.
                    if (this.Properties.TryGetValue(keyPropName, out prop))
                    {
                        _keyProperty = prop;
                        this.HasKeyProperty = true;
                    }
                }
            }

            _genericParamType = GetGenericType(_type);
        }

        public Dictionary<string, IPropertyAccessor> Properties { get; private set; }

        public bool HasKeyProperty { get; set; }

        public bool HasNotNullRestrictions { get; set; }

        /// <summary>
        /// Picks the item type of a container. For an array it is the element type; otherwise it is
        /// the last generic argument of the first generic type on the base chain; failing both it
        /// is object. Examples: Foo[] gives Foo, Dictionary&lt;string, Bar&gt; gives Bar, and a
        /// class deriving from List&lt;Baz&gt; gives Baz.
        /// </summary>
        private static Type GetGenericType(Type type)
        {
            if (type.IsArray)
                return type.GetElementType();

            Type t = type;
            while (t != typeof(object))
            {
                if (t.IsGenericType)
                {
                    Type[] paramTypes = t.GetGenericArguments();
                    if (paramTypes == null || paramTypes.Length == 0)
                        break;

                    return paramTypes[paramTypes.Length - 1];
                }

                t = t.BaseType;
            }

            return typeof(object);
        }

        public object CreateInstance()
        {
            // Requires T to have a public parameterless constructor.
            var ret = Activator.CreateInstance<T>();

            return ret;
        }

        public Type GetGenericParamType()
        {
            return _genericParamType;
        }

        public IPropertyAccessor GetKeyProperty()
        {
            return _keyProperty;
        }

        public IPropertyAccessor GetProperty(string name)
        {
            IPropertyAccessor ret;
            this.Properties.TryGetValue(name, out ret);
            return ret;
        }

        public Type GetTargetType()
        {
            return _type;
        }

        public List<UniqueRestrictionAttribute> GetUniqueRestrictions()
        {
            return _restrictions;
        }

        /// <summary>
        /// Returns true as soon as one not-null property reads as null. Value-type properties box
        /// to non-null values and so never count as missing.
        /// </summary>
        public bool HasMissingProperties(object ret)
        {
            foreach (var item in _notNullProperties)
            {
                if (item.GetPropertyValue(ret) == null)
                    return true;
            }

            return false;
        }

        IEnumerable<IPropertyAccessor> ITypeAccessor.Properties
        {
            get { return this.Properties.Values; }
        }

        IPropertyAccessor _keyProperty;
        Type _genericParamType;
        Type _type;
        List<UniqueRestrictionAttribute> _restrictions;
        List<IPropertyAccessor> _notNullProperties;
    }
}

/*
 * Holds two Json.NET contract resolvers. Both serialize any type deriving from
 * KeyedConfigurationCollection<> as a JSON array instead of whatever contract the default resolver
 * would choose. The triggers export resolver further limits each object's output to the properties
 * marked with IncludeIntoTriggersExportAttribute.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using ZalriVio.Configuration.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.Security.Cryptography;
using CalnoRix.Configuration;
namespace A
{
    internal class KeyedCollectionContractResolver : DefaultContractResolver
    {
        protected override JsonContract CreateContract(Type objectType)
        {
            if (IsKeyedConfigurationCollection(objectType))
            {
                // An array contract makes the collection read and write as a plain list of its
                // items.
                return CreateArrayContract(objectType);
            }

            return base.CreateContract(objectType);
        }

        private static bool IsKeyedConfigurationCollection(Type type)
        {
           // Checks the type and every base type, so subclasses of a closed
           // KeyedConfigurationCollection<T> also match.
           for (;type != null; type = type.BaseType)
           {
               if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyedConfigurationCollection<>))
               {
                   return true;
               }
           }

           return false;
        }
    }

    internal class TriggersExportContractResolver : DefaultContractResolver
    {
        public TriggersExportContractResolver() 
        {
        }

        protected override JsonContract CreateContract(Type objectType)
        {
            if (IsKeyedConfigurationCollection(objectType))
            {
                return CreateArrayContract(objectType);
            }

            return base.CreateContract(objectType);
        }


        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            // Properties are first built by the default resolver, then each one is switched on or
            // off by the attribute.
            var baseProperties = base.CreateProperties(type, memberSerialization);
            foreach (var property in baseProperties)
            {
                // Members not found as public properties by this name, such as fields, keep their
                // default settings.
                var propertyInfo = type.GetProperty(property.UnderlyingName);
                if (propertyInfo != null)
                {
                    var include = propertyInfo.GetCustomAttribute<IncludeIntoTriggersExportAttribute>() != null;
                    // Both ShouldSerialize and Ignored are set, so an excluded property is skipped
                    // when writing and also when reading.
                    property.ShouldSerialize = _ => include;
                    property.Ignored = !include;
                }
            }

            return baseProperties;
        }

        private static bool IsKeyedConfigurationCollection(Type type)
        {
            for (; type != null; type = type.BaseType)
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyedConfigurationCollection<>))
                {
                    return true;
                }
            }

            return false;
        }
    }

}

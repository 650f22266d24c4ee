/*
 * A Json.NET contract resolver used for triggers export. Like KeyedCollectionContractResolver, it
 * gives KeyedConfigurationCollection derivatives an array contract. It also limits object
 * properties to those marked with IncludeIntoTriggersExportAttribute, so any other property is
 * skipped both when writing and when reading.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Incidents;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace FolderTreeSync
{
    internal class TriggersExportContractResolver : DefaultContractResolver
    {
        protected override JsonContract CreateContract(Type objectType)
        {
            if (IsCustomKeyedCollectionDerivative(objectType))
            {
                // will serialize it as array, which is simpler for consumers
                return base.CreateArrayContract(objectType);
            }
            return base.CreateContract(objectType);
        }

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            var projectProperites = base.CreateProperties(type, memberSerialization);
            foreach (var propertyToSerialize in projectProperites)
            {
                // Json.NET can also list fields and non-public members. For those, this public
                // property lookup gives null, so they keep their default handling.
                var property = type.GetProperty(propertyToSerialize.UnderlyingName);
                if (property != null)
                {
                    // The attribute is checked once per property, when the contract is built, and
                    // the result is captured by the lambda below.
                    var shouldSerialize = property.GetCustomAttribute<IncludeIntoTriggersExportAttribute>() != null;
                    propertyToSerialize.ShouldSerialize = x => shouldSerialize;
                    // ShouldSerialize only controls writing, so setting Ignored as well keeps
                    // unmarked properties from being read.
                    propertyToSerialize.Ignored = !shouldSerialize;
                }
            }

            return projectProperites;
        }

        /// <summary>
        /// Uses the same base-type walk as KeyedCollectionContractResolver.
        /// </summary>
        private static bool IsCustomKeyedCollectionDerivative(Type type)
        {
            while (type != null)
            {
                if (type.IsGenericType)
                {
                    if (type.GetGenericTypeDefinition() == typeof(KeyedConfigurationCollection<>))
                    {
                        return true;
                    }
                }

                type = type.BaseType;
            }

            return false;
        }
    }
}

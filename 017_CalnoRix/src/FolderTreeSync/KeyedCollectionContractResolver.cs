/*
 * A Json.NET contract resolver that gives any type deriving from the generic
 * KeyedConfigurationCollection an array contract, so it reads and writes as a JSON array; every
 * other type gets the default contract.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using CalnoRix.Configuration;
using System;

namespace FolderTreeSync
{
    internal class KeyedCollectionContractResolver : DefaultContractResolver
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

        /// <summary>
        /// Walks up the base types because a derived collection may not be generic itself; for
        /// example, a class deriving from KeyedConfigurationCollection of Bar matches at its base
        /// type. The loop ends after object, when BaseType gives null.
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

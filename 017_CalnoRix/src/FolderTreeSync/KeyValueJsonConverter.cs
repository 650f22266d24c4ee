/*
 * Lets Json.NET write a KeyValuePair whose key is a string and whose value implements IKeyedItem
 * as just the value object, and read it back by rebuilding the pair from the value's own key.
 * CanConvert and ReadJson both use GetKeyedItemContainer to find that pair shape and its value
 * type.
 */
using Castle.DynamicProxy.Internal;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace FolderTreeSync
{
    /// <summary>
    /// A value converter for serializing a KeyValuePair where value is a type that implements IKeyedItem
    /// </summary>
    internal class KeyValueJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The key is not written; for example, the pair ("a", item) becomes only item's JSON,
            // and reading later takes the key from item.GetKey().
            JToken.FromObject(GetValue(value), serializer)
                .WriteTo(writer);
        }

        /// <summary>
        /// helper method to get the Value of the KeyValuePair
        /// </summary>
        private static object GetValue(object graph)
        {
            // The Value property is found by name through reflection, so this works for any pair
            // type that CanConvert accepted.
            return graph.GetType().GetProperty("Value").GetValue(graph);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The converter refuses to fill in a value that already exists and always creates a
            // new pair.
            if (existingValue != null)
            {
                throw new InvalidOperationException("Can not handle existing value of KeyValuePair");
            }

            // get the IKeyedItem data type instead
            var valueType = GetKeyedItemContainer(objectType);
            // JObject.Load requires the current token to be a JSON object; the value is read as
            // the IKeyedItem type, not as the pair type.
            var value = (IKeyedItem)JObject.Load(reader).ToObject(valueType, serializer);
            // Activator calls the pair's (key, value) constructor, so the key always equals what
            // GetKey returns.
            return Activator.CreateInstance(objectType, value.GetKey(), value);
        }

        public override bool CanConvert(Type objectType)
        {
            return GetKeyedItemContainer(objectType) != null;
        }

        private static Type GetKeyedItemContainer(Type type)
        {
            while (type != null)
            {
                if (type.IsGenericType)
                {
                    if (type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
                    {
                        var types = type.GenericTypeArguments;
                        // Returns null unless the key type is string and the value type implements
                        // IKeyedItem; for example, a KeyValuePair of string and int gives null and
                        // is not converted.
                        return types.Length != 2 || types[0] != typeof(string) || !types[1].GetAllInterfaces().Contains(typeof(IKeyedItem)) 
                            ? null 
                            : types[1];
                    }
                }

                // Walks up the base types until it reaches null, after object.
                type = type.BaseType;
            }

            return null;
        }
    }
}

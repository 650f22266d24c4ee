/*
 * Serializes KeyValuePair<string, T> pairs, where T implements IKeyedItem, as the item object
 * alone, and rebuilds the pair on read by taking the key from the item itself. CanConvert relies
 * on GetKeyedItemType to recognise such pairs, and ReadJson uses the same lookup to know which
 * item type to deserialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Castle.DynamicProxy.Internal;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using CalnoRix.Configuration;
namespace A
{

    internal class KeyedItemPairConverter : JsonConverter
    {


        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Only the pair's Value is written, so the string key never appears in the JSON and
            // must be recoverable through IKeyedItem.GetKey.
            JObject jsonObject = JObject.FromObject(GetPairValue(value), serializer);
            jsonObject.WriteTo(writer);
        }

        private static object GetPairValue(object pair)
        {
            return pair.GetType().GetProperty("Value").GetValue(pair);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Pairs are always rebuilt from scratch, so populating an existing value is refused.
            if (existingValue != null)
            {
                throw new InvalidOperationException("Can not handle existing value of KeyValuePair");
            }

            Type type = GetKeyedItemType(objectType);

            var data = (IKeyedItem)JObject.Load(reader).ToObject(type, serializer);

            // The key comes from the item: an item whose GetKey returns "a" yields the pair ("a",
            // item).
            return Activator.CreateInstance(objectType, data.GetKey(), data);
        }

        public override bool CanConvert(Type objectType)
        {
            return IsKeyedItemPair(objectType);
        }

        private static bool IsKeyedItemPair(Type type)
        {
            return GetKeyedItemType(type) != null;
        }

        private static Type GetKeyedItemType(Type type)
        {
            // Walks up base types to the first KeyValuePair<,>; it returns null if that pair's key
            // is not string or its value does not implement IKeyedItem.
            for (; type != null; type = type.BaseType)
            {
                if (!type.IsGenericType || type.GetGenericTypeDefinition() != typeof(KeyValuePair<,>))
                {
                    continue;
                }

                Type[] genericArguments = type.GenericTypeArguments;

                if (genericArguments.Length == 2 && genericArguments[0] == typeof(string) && TypeUtil.GetAllInterfaces(genericArguments[1]).Contains(typeof(IKeyedItem)))
                {
                    return genericArguments[1];
                }

                return null;
            }

            return null;
        }
    }

}

namespace ZalriVio.Client.Base.Extensions;
using Newtonsoft.Json;

internal static class JsonExtensions
 {
     /// <summary>
     /// The value as JSON text with the serializer's default settings, so a null value gives
     /// "null".
     /// </summary>
     public static string ToJsonString(this object value) => JsonConvert.SerializeObject(value);
 }

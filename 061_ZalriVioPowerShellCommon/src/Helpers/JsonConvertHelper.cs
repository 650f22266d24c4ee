/*
 * Renders any object as indented JSON through Newtonsoft.Json, with StringEnumConverter writing
 * enum names such as "InstallAgent" instead of their numbers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ZalriVio.PowerShell.Common.Helpers
{
    public static class JsonConvertHelper
    {
        public static string SerializeObject(object instance)
        {
            return JsonConvert.SerializeObject(instance, Formatting.Indented, new StringEnumConverter());
        }
    }
}
